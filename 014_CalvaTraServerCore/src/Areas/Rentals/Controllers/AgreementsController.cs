/*
 * An ASP.NET Core MVC controller in the "rentals" area serves JSON endpoints for rental
 * agreements: line items, customer and billing addresses, rental length, notes, SMS to the
 * customer, item service logs and photos attached to item logs. Most actions pass the route's
 * rentalId to RentalsService or RentalSurchargesService and serialize what comes back. The rest
 * query CompanyDbContext directly. Phone numbers are stripped of parentheses and dashes before
 * they are used for SMS. Uploaded photos are stored as raw bytes and returned as base64 JPEGs that
 * the static Resize helper rescales, to 15% for a list and 80% for a single image.
 */
using CalvaTra.DataModels;
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using CalvaTra.Server.Core.Areas.SMS.Services;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.EntityFrameworkCore;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaTra.Server.Core.Areas.Rentals.Controllers;

[Area("rentals")]
[Route("api/[area]/[controller]")]
public class AgreementsController : Controller
{
    /// <summary>
    /// The constructor fills these four fields from dependency injection. Every action reads them
    /// and none reassigns them.
    /// </summary>
    public RentalsService rentalsService;
    public RentalSurchargesService surchargesService;
    public SMSService smsService;
    public CompanyDbContext context;

    public AgreementsController(RentalsService rentalsService, SMSService smsService, CompanyDbContext context,
        RentalSurchargesService surchargesService)
    {
        this.rentalsService = rentalsService;
        this.smsService = smsService;
        this.context = context;
        this.surchargesService = surchargesService;
    }

    //api/rentals/Agreements/{id}/items
    [HttpGet("{rentalId}/items")]
    public async Task<JsonResult> RentalItems(string rentalId)
    {
        var details = await rentalsService.RentalDetailsAsync(rentalId);
        // The rows are the same as the details endpoint returns, minus any with TaxMode "X" or an
        // ItemId starting with "DE". For example, "DE100" is dropped but "XDE1" is kept.
        var result = details.Where(d => d.TaxMode != "X" && !d.ItemId.StartsWith("DE")).ToList();

        return Json(result);
    }

    [HttpGet("types")]
    public async Task<JsonResult> GetTypesAsync()
    {
        // Every RentalTypeTemplate row is returned, with no filtering.
        List<RentalTypeTemplate> result = await context.RentalTypeTemplates.ToListAsync();

        return Json(result);
    }
    #region Details
    //api/rentals/Agreements/{id}/details
    [HttpGet("{rentalId}/details")]
    public async Task<JsonResult> RentalDetails(string rentalId)
    {
        // Unlike RentalItems, the service's result is returned unfiltered.
        var details = await rentalsService.RentalDetailsAsync(rentalId);

        return Json(details);
    }

    [HttpPut("{rentalId}/details")]
    public async Task<JsonResult> RentalDetailsUpdate(string rentalId, [FromBody] RentalDetailDTO item)
    {
        // The route id overwrites any RentalId in the body, so the update always targets the
        // rental named in the URL.
        item.RentalId = rentalId;

        var response = await rentalsService.UpdateDetailAsync(item);

        return Json(response);
    }

    [HttpPost("{rentalId}/details")]
    public async Task<JsonResult> RentalDetailsAdd(string rentalId, [FromBody] RentalDetailDTO item)
    {
        var response = await rentalsService.AddRentalDetailByIdAsync(rentalId, item);

        return Json(response);
    }

    [HttpDelete("{rentalId}/details")]
    public async Task<JsonResult> RentalDetailsDelete(string rentalId, [FromBody] RentalDetailDTO item)
    {
        // Only item.Id is read from the body. The rental is then reloaded so the client gets its
        // state after the delete.
        await rentalsService.DeleteByItemAsync(rentalId, item.Id);

        var update = await rentalsService.GetByIdAsync(rentalId);

        return Json(update);
    }

    #endregion
    #region Info/Customer/Address


    [HttpPost("{rentalId}/changecustomer")]
    public async Task<JsonResult> ChangeCustomer(string rentalId, string customerId = null)
    {
        // With a customerId this action reassigns the customer. Without one it only returns the
        // rental's Delivery address. ChangeName follows the same pattern for the Billing address.
        if (!string.IsNullOrEmpty(customerId))
        {
            var result = await rentalsService.ChangeCustomerAsync(rentalId, customerId);

            return new JsonResult(result);
        }
        else
        {

            var address = await rentalsService.GetAddressByRentalIdAsync(rentalId, CustomerAddressType.Delivery);

            return Json(address);
        }
    }

    [HttpPost("{rentalId}/changeHours")]
    public async Task<JsonResult> ChangeHoursAsync(string rentalId, int hours)
    {
        var result = await rentalsService.ChangeHoursAsync(rentalId, hours);

        return new JsonResult(result);
    }

    [HttpPost("{rentalId}/changeDays")]
    public async Task<JsonResult> ChangeDaysAsync(string rentalId, int days)
    {
        var result = await rentalsService.ChangeDaysAsync(rentalId, days);

        return new JsonResult(result);
    }

    [HttpPost("{rentalId}/changename")]
    public async Task<JsonResult> ChangeName(string rentalId, string customerId = null)
    {
        if (!string.IsNullOrEmpty(customerId))
        {
            var result = await rentalsService.ChangeNameAsync(rentalId, customerId);

            return new JsonResult(result);
        } else
        {
            var address = await rentalsService.GetAddressByRentalIdAsync(rentalId, CustomerAddressType.Billing);

            return Json(address);
        }
    }


    [HttpGet("{rentalId}/addresses/{type}")]
    public async Task<JsonResult> Address(string rentalId, string type)
    {
        // Parsing ignores case, so "delivery" and "Billing" both match. A name that is not in
        // CustomerAddressType makes Enum.Parse throw ArgumentException.
        var result = await rentalsService.GetAddressByRentalIdAsync(rentalId, (CustomerAddressType)Enum.Parse(typeof(CustomerAddressType), type, true));

        return Json(result);
    }


    [HttpPost("{rentalId}/notes")]
    public async Task<JsonResult> Notes(string rentalId, [FromBody] RentalNotesDTO notes)
    {
        // The type is compared case-sensitively. "Delivery", null or any other value falls through
        // to NoteTypes.Other.
        if (notes.Type == "delivery")
        {
            var rental = await rentalsService.UpdateNotes(rentalId, NoteTypes.Delivery, notes.Notes);

            return Json(rental);
        }
        else if (notes.Type == "pickup")
        {
            var rental = await rentalsService.UpdateNotes(rentalId, NoteTypes.Pickup, notes.Notes);

            return Json(rental);

        }

        var item = await rentalsService.UpdateNotes(rentalId, NoteTypes.Other, notes.Notes);

        return Json(item);

    }

    [HttpPost("{rentalId}/message")]
    public async Task<JsonResult> SendMessage(string rentalId, [FromBody] SMSMessage message)
    {
        var rental = await rentalsService.GetByIdAsync(rentalId);
        // The customer is found through the rental's CustomerId.
        var customer = await context.Customer.FirstOrDefaultAsync(c => c.Id == rental.CustomerId);

        // The sender is the signed-in user's name and the company id from the request. Only
        // parentheses and dashes are removed from the phone, so "(555) 123-4567" becomes "555
        // 1234567" with the space kept.
        await smsService.SendMessageAsync(User.Identity.Name, Request.GetCompanyId(), customer.Name,
            customer.OfficePhone.Replace(")", "").Replace("(", "").Replace("-", ""),
            message.Body, "customer", customer.Id);

        return Json("Success!");
    }

    [HttpGet("{rentalId}/message")]
    public async Task<ResponseMessage> GetMessagesAsync(string rentalId)
    {
        // The first SMSConfigs row supplies the company's own number, which is returned as
        // OurPhone after the same stripping.
        var sms = await context.SMSConfigs.FirstOrDefaultAsync();
        string config = sms.PhoneNumber.Replace(")", "").Replace("(", "").Replace("-", "");

        var rental = await context.Rentals.Include(r => r.Customer).FirstOrDefaultAsync(r => r.Id == rentalId);
        // "+1" is prepared to the stripped office phone, so "555-123-4567" becomes "+15551234567".
        // Messages then match only when ToNumber or FromNumber equals this exact string.
        string phone = "+1" + rental.Customer?.OfficePhone.Replace(")", "").Replace("(", "").Replace("-", "");

        var messages = await context.SMSMessages.Where(m => phone == m.ToNumber || phone == m.FromNumber).ToListAsync();

        // Reading the thread marks every matched message as viewed and saves it, so this GET also
        // writes to the database.
        messages.ForEach(m => m.WasViewed = true);
        await context.SaveChangesAsync();

        return new ResponseMessage()
        {
            Messages = messages,
            OurPhone = config
        };
    }


    /// <summary>
    /// Sets an item to Available and, if requested, texts the customer that the rental has been completed
    /// </summary>
    /// <param name="rentalid"></param>
    /// <param name="itemid"></param>
    /// <returns></returns>
    [HttpGet("{rentalId}/inservice/{itemId}")]
    public async Task<JsonResult> SetItemInServiceAsync(string rentalId, string itemId, bool message = false)
    {
        // The overage surcharge check runs before the Available log entry is written. It is the
        // same call that CheckOveragesAsync makes.
        await surchargesService.CheckAndAddOverageSurchargesAsync(rentalId);

        // A new log row records the status change instead of editing an existing row. Added uses
        // local server time.
        context.Add(new RentalItemLog()
        {
            Id = Guid.NewGuid().ToString(),
            Added = DateTime.Now,
            ItemId = itemId,
            RentalId = rentalId,
            Status = RentalServiceStatus.Available

        });

        await context.SaveChangesAsync();

        if (message)
        {
            // The rental is reloaded with Customer included so the text can use the customer's
            // name, phone and id.
            Rental rental = await context.Rentals.Include(r => r.Customer).FirstOrDefaultAsync(r => r.Id == rentalId);

            // The link carries the rental id in its path and the requesting company's id as a
            // query parameter.
            var msg = "A message from Sample Rental Co: Your rental has been completed. The contract and signature along with any additional surcharges can be viewed here: https://portal.example/rentals/guest/customersign/" + rental.Id
                 + "?companyId=" + Request.GetCompanyId() + " Thank-you for your business!";

            await smsService.SendMessageAsync(User.Identity.Name, Request.GetCompanyId(), rental.Customer?.Name,
                rental.Customer?.OfficePhone.Replace(")", "").Replace("(", "").Replace("-", ""), msg, "customer", rental.Customer.Id);

        }

        return new JsonResult("OK");
    }

    /// <summary>
    /// Used to periodically check for overages to the rental agreement
    /// </summary>
    /// <param name="rentalId"></param>
    /// <returns></returns>
    [HttpGet("{rentalId}/checkoverages")]
    public async Task<JsonResult> CheckOveragesAsync(string rentalId)
    {
        // This runs the surcharge check on demand, with no item status change and no message.
        await surchargesService.CheckAndAddOverageSurchargesAsync(rentalId);

        return new JsonResult("OK");
    }

    #endregion

    /// <summary>
    /// Call this if the customer decides to pickup their own equipment
    /// </summary>
    /// <param name="rentalId"></param>
    /// <param name="pickup"></param>
    /// <returns></returns>
    [HttpPost("{rentalId}/customerPickup")]
    public async Task<JsonResult> SetCustomerPickupAsync(string rentalId, bool pickup)
    {
        // The pickup flag is forwarded unchanged. The client receives only "OK", not the service's
        // result.
        await rentalsService.UpdateCustomerPickupAsync(rentalId, pickup);

        return new JsonResult("OK");
    }

    [HttpPost("uploadImage")]
    public async Task<JsonResult> AddImageAsync([FromBody] NewImage image)
    {
        ItemLogImage item = new ItemLogImage();

        // If LogId is null or empty, nothing is saved and a plain text message is returned instead
        // of an image. Data must be valid base64, or Convert.FromBase64String throws
        // FormatException.
        if (!string.IsNullOrEmpty(image?.LogId))
        {
            item = new ItemLogImage()
            {
                Id = Guid.NewGuid().ToString(),
                Added = DateTime.Now,
                Image = Convert.FromBase64String(image.Data),
                LogId = image.LogId
            };

            context.ItemLogImages.Add(item);
            await context.SaveChangesAsync();

            return new JsonResult(item);
        }

        return new JsonResult("Couldn't find log to attach to.");
    }

    [HttpGet("{logId}/images")]
    public async Task<JsonResult> GetImagesAsync(string logId)
    {
        // The projection reads the stored bytes and the related Log for every image in the given
        // log.
        var test = await context.ItemLogImages.Where(i => i.LogId == logId)
            .Select(i => new { i.Image, i.Added, i.Id, i.LogId, i.Log, i.Updated })
            .ToListAsync();

        var resizedList = new List<object>();
        foreach (var item in test)
        {
            // Each stored image is re-encoded at 15% per side. A 2000×1500 photo becomes a 300×225
            // JPEG before it is converted to base64.
            Resize(new MemoryStream(item.Image), out MemoryStream memory, .15);
            resizedList.Add(new
            {
                Image = Convert.ToBase64String(memory.ToArray()),
                item.Added,
                item.Id,
                item.LogId,
                item.Log,
                item.Updated
            });
        }

        return new JsonResult(resizedList);
    }

    [HttpGet("image/{id}")]
    public async Task<JsonResult> GetImageAsync(string id)
    {
        var item = await context.ItemLogImages.FirstOrDefaultAsync(l => l.Id == id);

        // The single-image view uses 80% scale, so 2000×1500 becomes 1600×1200.
        Resize(new MemoryStream(item.Image), out MemoryStream memory, .8);

        return new JsonResult(new { Image = Convert.ToBase64String(memory.ToArray()), item.Id });
    }


    [HttpDelete("images/{id}")]
    public async Task RemoveImageAsync(string id)
    {
        // The image is removed by id, and no body is returned.
        var item = await context.ItemLogImages.FirstOrDefaultAsync(i => i.Id == id);
        context.Remove(item);
        await context.SaveChangesAsync();
    }


    /// <summary>
    /// The image is decoded from the stream, scaled by scaleFactor on both axes with Mitchell cubic
    /// resampling, and encoded as JPEG at quality 90 into a new MemoryStream passed back through
    /// outputFile. Callers read the result with ToArray, which does not depend on the stream's
    /// position.
    /// </summary>
    public static void Resize(MemoryStream imageFile, out MemoryStream outputFile, double scaleFactor)
    {
        // System.Drawing does not run on Linux: the image is decoded, scaled and encoded as JPEG with SkiaSharp.
        using (SKBitmap image = SKBitmap.Decode(imageFile))
        {
            outputFile = new MemoryStream();
            // The int cast truncates, so a width of 1001 at 0.15 gives 150.15 and then 150.
            var newWidth = (int)(image.Width * scaleFactor);
            var newHeight = (int)(image.Height * scaleFactor);
            using (var thumbnailBitmap = image.Resize(new SKImageInfo(newWidth, newHeight), new SKSamplingOptions(SKCubicResampler.Mitchell)))
            using (var thumbnail = SKImage.FromBitmap(thumbnailBitmap))
            using (var data = thumbnail.Encode(SKEncodedImageFormat.Jpeg, 90))
            {
                data.SaveTo(outputFile);
            }
        }
    }
}

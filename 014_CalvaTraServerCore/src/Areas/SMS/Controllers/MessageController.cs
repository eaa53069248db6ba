/*
 * Exposes SMS endpoints backed by SMSService. Incoming-message and delivery-status callbacks from
 * Twilio are marked AllowAnonymous and passed straight to the service. Send and conversation
 * endpoints pass along the signed-in user's name and the request's company id. When a message is
 * sent, the controller first resolves a display name and a source table from Customer and Name
 * records in CompanyDbContext.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Twilio.AspNet.Core;
using CalvaTra.Server.Core.Services;
using Microsoft.AspNetCore.Authorization;
using CalvaTra.Server.Core.Areas.SMS.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.DataModels;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using CalvaTra.DataModels.Contacts;
using System;

namespace CalvaTra.Server.Core.Areas.SMS.Controllers
{
    [Area("sms")]
    [Route("api/[area]/[controller]")]
    public class MessageController : TwilioController
    {
        private readonly SMSService service;
        private readonly CompanyDbContext context;

        public MessageController(SMSService service, CompanyDbContext context) {
            this.service = service;
            this.context = context;
        }

        [AllowAnonymous]
        [HttpPost("incoming")]
        public async Task<IActionResult> IncomingMessageAsync(string companyId, Twilio.AspNet.Common.SmsRequest incomingMessage) {
            await this.service.ReceivedMessageAsync(incomingMessage);
            return Ok();
        }

        [HttpPost("send")]
        public async Task<IActionResult> SendMessageAsync(string toName, string toNumber, string body, string tableName, string transactionId) {
            await this.service.SendMessageAsync(User.Identity.Name, this.Request.GetCompanyId(), toName, toNumber, body, tableName, transactionId);
            return Ok();
        }

        [AllowAnonymous]
        [HttpPost("status/{id}")]
        public async Task<IActionResult> StatusUpdateAsync(string id, string companyId, Twilio.AspNet.Common.SmsStatusCallbackRequest status) {
            await this.service.UpdateStatusAsync(id, status);
            return Ok();
        }

        [HttpGet("conversations")]
        public async Task<IActionResult> GetConversationsAsync() {
            var convos = await this.service.GetConversationsAsync();
            return Ok(convos);
        }
        [HttpGet("conversation")]
        public async Task<IActionResult> GetConversationAsync(string phoneNumber, string workOrder, string invoice) {
            var convo = await this.service.GetConversationAsync(phoneNumber, workOrder, invoice);
            return Ok(convo);
        }

        [HttpPost("conversation/add")]
        public async Task<IActionResult> AddToConversationAsync(string phoneNumber, string workOrder, string invoice, string message) {
            // The first customer whose office phone contains the number as a substring names the
            // message. With no match, the name is "Random Customer". Each message gets a new GUID
            // as its transaction id.
            var customer = await this.context.Customer.FirstOrDefaultAsync(c => c.OfficePhone.Contains(phoneNumber));
            await this.service.SendMessageAsync(User.Identity.Name, this.Request.GetCompanyId(), customer?.Name ?? "Random Customer", phoneNumber, message, "customers", Guid.NewGuid().ToString());
            // The conversation is read only after the send has been awaited, and it is returned as
            // the response.
            var conversation = await this.service.GetConversationAsync(phoneNumber, workOrder, invoice);
            return Ok(conversation);
        }

        [HttpPost("conversation/new")]
        public async Task<IActionResult> NewConversationAsync(string nameId, string customerId, string phoneNumber, string message)
        {
            // Formats a digits-only number to match stored phones, for example "5551234567"
            // becomes "(5551234567", then "(555)1234567", then "(555)123-4567". A null number
            // stays null, and fewer than six characters makes Insert throw.
            var solmerenNumber = phoneNumber?.Insert(0, "(").Insert(4, ")").Insert(8, "-");
            var table = "";
            var id = "";
            // The recipient is chosen in priority order: nameId, then customerId, then a lookup by
            // typed number. The table code records which one applied.
            if (!string.IsNullOrEmpty(nameId))
            {
                table = "N";
                id = nameId;
            }
            else if (!string.IsNullOrEmpty(customerId))
            {
                table = "C";
                id = customerId;
            }
            else if (!string.IsNullOrEmpty(phoneNumber))
            {
                // Concatenating HomePhone and OfficePhone lets a single Contains search both
                // fields. When both a customer and a name match, the customer wins.
                var localCustomer = await context.Customer.FirstOrDefaultAsync(c => (c.HomePhone + c.OfficePhone).Contains(solmerenNumber));
                var localName = await context.Name.FirstOrDefaultAsync(c => c.Phone.Contains(solmerenNumber));
                if (localCustomer != null)
                {
                    table = "C";
                    id = localCustomer.Id;
                }
                else if (localName != null)
                {
                    table = "N";
                    id = localName.Id;
                }
                else
                {
                    table = "None";
                }
            }
            // Both tables are searched with the same id, and only the record matching the chosen
            // table code supplies the display name.
            var customer = await context.Customer.FirstOrDefaultAsync(c => c.Id == id);
            var name = await context.Name.FirstOrDefaultAsync(c => c.Id == id);
            // A picked name or customer is texted at its own phone; a typed number as typed.
            var toNumber = !string.IsNullOrEmpty(nameId) ? name.Phone : !string.IsNullOrEmpty(customerId) ? customer.OfficePhone : phoneNumber;
            // Table "C" sends the customer's Name with table "customer", and "N" sends FullName
            // with "name". Any other code, including no input at all, sends "Random Customer" with
            // an empty table.
            await this.service.SendMessageAsync(User.Identity.Name, this.Request.GetCompanyId(), table == "C" ? customer.Name : table == "N" ? name.FullName : "Random Customer", toNumber, message, table == "C" ? "customer" : table == "N" ? "name" : "", Guid.NewGuid().ToString());
            // Saves whatever changes this controller's context is tracking once the send has
            // finished.
            await context.SaveChangesAsync();
            return Ok();
        }
    }
}

/*
 * Exposes a rental lookup endpoint at api/rentals/Invoicing/fromNumber/{rentalNumber},
 * authenticated with the "LegacyServer" scheme. It passes the route's rental number to the
 * injected RentalsService and returns the service's result as JSON. It also declares two plain
 * data classes: one pairs SMS messages with a phone number, and one pairs a data string with a log
 * id.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Core.Areas.Rentals.Services;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Rentals;
using CalvaTra.Server.Core.Areas.Rentals.Models;
using CalvaTra.Server.Core.Services;

namespace CalvaTra.Server.Core.Areas.Rentals.Controllers {
    public class ResponseMessage {
        public List<SMSMessage> Messages { get; set; }

        public string OurPhone { get; set; }
    }

    public class NewImage {
        public string Data { get; set; }
        public string LogId { get; set; }
    }

    [Area("rentals")]
    [Route("api/[area]/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "LegacyServer")]
    public class InvoicingController : ControllerBase {

        RentalsService service;

        public InvoicingController(RentalsService service) {
            this.service = service;
        }
        /// <summary>
        /// Because of [ApiController], a route value that cannot be parsed as a long produces an
        /// automatic 400 response before GetRental runs.
        /// </summary>
        [HttpGet("fromNumber/{rentalNumber}")]
        public async Task<IActionResult> GetRental(long rentalNumber) {
            return new JsonResult(await service.GetByNumberAsync(rentalNumber));
        }

    }
}

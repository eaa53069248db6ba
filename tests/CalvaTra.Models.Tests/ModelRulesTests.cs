/*
 * Checks members that the data models compute from their own data: rental totals, a status taken
 * from the latest log, a two-line address, and a trimmed SMS callback path. Each test builds its
 * objects in memory only.
 */
using System;
using System.Collections.Generic;
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Rentals;
using Xunit;

namespace CalvaTra.Models.Tests
{
    public class ModelRulesTests
    {
        [Fact]
        public void RentalTotalsAddTheLinesAndSurchargesApart()
        {
            // The line prices 40 and 60 give a Total of 100, while the 7.5 surcharge shows only in
            // SurchargesTotal.
            var rental = new Rental
            {
                Details = new List<RentalDetail> { new RentalDetail { ExtendedPrice = 40m }, new RentalDetail { ExtendedPrice = 60m } },
                Surcharges = new List<RentalSurcharge> { new RentalSurcharge { ExtendedPrice = 7.5m } }
            };

            Assert.Equal(100m, rental.Total);
            Assert.Equal(7.5m, rental.SurchargesTotal);
            Assert.False(rental.IsSigned);
        }

        [Fact]
        public void ShipmentAndLoadStatusIsTheLatestLogs()
        {
            // The later log (May 2) is listed first, so taking the last item would give "Loaded";
            // the expected "Delivered" shows that the status follows the date.
            var logs = new List<ShipmentLog>
            {
                new ShipmentLog { Date = new DateTime(2024, 5, 2), Status = "Delivered" },
                new ShipmentLog { Date = new DateTime(2024, 5, 1), Status = "Loaded" }
            };

            Assert.Equal("Delivered", new Shipment { Logs = logs }.Status);
            // With no logs a Shipment's status is null, while a Load whose Logs is null gives an
            // empty string.
            Assert.Null(new Shipment().Status);
            Assert.Equal("", new Load { Logs = null }.Status);
        }

        [Fact]
        public void LocationCompleteAddressJoinsStreetAndZipPlusFour()
        {
            var location = new Location
            {
                HouseNumber = "12",
                Street = "Oak St",
                PostalCode = new PostalCode { Code = "62701", City = "Springfield", State = "IL" },
                PostalExt = "1234"
            };

            // The street line comes first, then city, state and the ZIP code joined to its
            // extension by a hyphen.
            Assert.Equal("12 Oak St" + Environment.NewLine + "Springfield IL 62701-1234", location.CompleteAddress);
        }

        [Fact]
        public void SmsStatusCallbackLosesItsOuterSlashes()
        {
            Assert.Equal("api/sms/message/status", new SMSConfig { StatusCallback = "/api/sms/message/status/" }.StatusCallback);
        }
    }
}

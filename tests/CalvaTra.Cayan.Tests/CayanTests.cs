/*
 * Calls the payment plug-in's commands by class and method name through the fixture's PlugInHost,
 * each test acting as a numbered user, against the fixture's services app. Commands that reach a
 * device or the gateway return true at once and run in the background. Each is therefore followed
 * by Complete, which polls until the call ends, and results are then read key by key with
 * GetResultString. Device and card state is seeded and inspected through the services' _data
 * endpoints, with a distinct device id per test because the services are shared.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using CalvaTra.Server.Interfaces;
using Xunit;

namespace CalvaTra.Cayan.Tests
{
    /// <summary>
    /// The Cayan CRAM commands, called by class and method name as the CRAM program calls them,
    /// against the Cayan stand-in of stubs/ExternalServices.
    /// </summary>
    public class CayanTests : IClassFixture<CayanFixture>
    {
        private readonly CayanFixture cayan;

        public CayanTests(CayanFixture cayan)
        {
            this.cayan = cayan;
        }

        /// <summary>
        /// Host.Invoke returns an object, so callers cast it to bool or string as each command's
        /// result requires.
        /// </summary>
        private object Call(IUser user, string className, string method, params object[] arguments)
        {
            return cayan.Host.Invoke(user, className, method, arguments);
        }

        /// <summary>Polls the user's background call until it ends and checks that it succeeded.</summary>
        private void Complete(IUser user, string className)
        {
            var watch = Stopwatch.StartNew();
            // Checks every 20 ms and stops on success, on a fault or after 30 seconds. The
            // assertion then requires success and shows GetError's text when the call faulted or
            // timed out.
            while (!(bool)Call(user, className, "IsComplete") && !(bool)Call(user, className, "IsFaulted") && watch.Elapsed < TimeSpan.FromSeconds(30))
                Thread.Sleep(20);
            Assert.True((bool)Call(user, className, "IsComplete"), (string)Call(user, className, "GetError"));
        }

        private string Result(IUser user, string className, string key)
        {
            return (string)Call(user, className, "GetResultString", key);
        }

        private string Sale(IUser user, string device, string amount)
        {
            // Stage must be accepted with the fixture's merchant values. The invoice number is
            // built from the user number, so user 14 stages INV-14, which the card sale test reads
            // back.
            Assert.Equal(true, Call(user, "Transactions", "Stage", "Yard", "S1", "K-1", "SALE", amount, "clerk", "INV-" + user.Number, "Yard Ltd", "CalvaTra", "1.0", "T1", "", "N", "", "", "", "Ann Smith", "1 Main St", "12345"));
            Complete(user, "Transactions");
            // The transport key from the finished Stage is what Initiate sends to the device and
            // what this method returns.
            var key = (string)Call(user, "Transactions", "GetTransportKey");
            Assert.Equal(true, Call(user, "Transactions", "Initiate", cayan.DeviceUrl(device), key));
            Complete(user, "Transactions");
            return key;
        }

        [Fact]
        public void StatusReadsTheDevice()
        {
            var user = cayan.Host.Users.GetUser(11);
            cayan.Post("_data/devices", new { Id = "status", SerialNumber = "GNS-2001" });

            Assert.Equal(true, Call(user, "ExtendedFunctions", "Status", cayan.DeviceUrl("status")));
            Complete(user, "ExtendedFunctions");

            Assert.Equal("GNS-2001", Result(user, "ExtendedFunctions", "SerialNumber"));
            Assert.Equal("00", Result(user, "ExtendedFunctions", "CurrentScreen"));
        }

        [Fact]
        public async System.Threading.Tasks.Task InvoiceLinesAreShownOnTheDeviceAndTheOrderEnds()
        {
            var user = cayan.Host.Users.GetUser(12);
            cayan.Post("_data/devices", new { Id = "lid", SerialNumber = "GNS-2002" });
            cayan.Host.Database.AddRecord("I", "WIDGET", "Blue widget");
            // user["R"] is this user's invoice record. Header field 0 gets the order number and
            // field 11 gets 26.50, and the expected OrderTax of 1.50 equals 26.50 less the line
            // totals 20.00 and 5.00.
            var invoice = user["R"];
            invoice[0].Value = "1001";
            invoice[11].Value = "26.50";
            // On each line, field 0 holds the item id, 1 the quantity, 5 the amount and 6 the
            // quantity times the amount, for example 2 × 10.00 = 20.00.
            invoice.Items[0][0].Value = "WIDGET";
            invoice.Items[0][1].Value = "2";
            invoice.Items[0][5].Value = "10.00";
            invoice.Items[0][6].Value = "20.00";
            invoice.Items[1][0].Value = "BOLT";
            invoice.Items[1][1].Value = "5";
            invoice.Items[1][5].Value = "1.00";
            invoice.Items[1][6].Value = "5.00";

            Assert.Equal(true, Call(user, "LineItemDisplay", "Update", cayan.DeviceUrl("lid"), "R"));
            Complete(user, "LineItemDisplay");
            Assert.Equal(true, Call(user, "LineItemDisplay", "EndOrder", "Cash"));
            Complete(user, "LineItemDisplay");

            var device = await cayan.Services.GetFromJsonAsync<JsonElement>("_data/devices/lid");
            Assert.Equal("1001", device.GetProperty("Order").GetString());
            Assert.Equal("Cash", device.GetProperty("EndedWith").GetString());
            Assert.Equal("1.50", device.GetProperty("OrderTax").GetString());
            var items = device.GetProperty("Items").EnumerateArray().Select(i => i.GetProperty("Description").GetString() + " x" + i.GetProperty("Quantity").GetString() + " @" + i.GetProperty("Amount").GetString());
            // WIDGET has an item record and so shows as Blue widget; BOLT has none and is expected
            // under its own id.
            Assert.Equal(new[] { "Blue widget x2 @10.00", "BOLT x5 @1.00" }, items);
        }

        [Fact]
        public void EndingAnOrderThatWasNeverShownIsRefused()
        {
            var user = cayan.Host.Users.GetUser(13);
            // ClearError runs first so that an error left by another test for this user cannot
            // satisfy the check. EndOrder is refused at once, with no background call to wait for,
            // because this user never ran Update, as the error text says.
            Call(user, "LineItemDisplay", "ClearError");

            Assert.Equal(false, Call(user, "LineItemDisplay", "EndOrder", "Cash"));
            Assert.Contains("No Line Item Manager is active for this user.", (string)Call(user, "LineItemDisplay", "GetError"));
        }

        [Fact]
        public void CardSaleOnTheDeviceIsApprovedAndFoundByItsTransportKey()
        {
            var user = cayan.Host.Users.GetUser(14);
            cayan.Post("_data/cards", new { Number = "4111111111111111", Cardholder = "Ann Smith", Limit = 100m });
            // The device carries the card number, and the account number read back is that card
            // masked down to its last four digits.
            cayan.Post("_data/devices", new { Id = "sale", SerialNumber = "GNS-2003", Card = "4111111111111111" });

            var key = Sale(user, "sale", "25.00");

            Assert.Equal("APPROVED", Result(user, "Transactions", "Status"));
            Assert.Equal("25.00", Result(user, "Transactions", "AmountApproved"));
            Assert.Equal("************1111", Result(user, "Transactions", "AccountNumber"));

            // The lookup uses the transport key that Sale returned and must give back the same
            // approval, plus the payment type and invoice number.
            Assert.Equal(true, Call(user, "Transactions", "GetDetailsByTransportKey", "Yard", "S1", "K-1", key));
            Complete(user, "Transactions");
            Assert.Equal("APPROVED", Result(user, "Transactions", "Status"));
            Assert.Equal("VISA", Result(user, "Transactions", "PaymentType"));
            Assert.Equal("INV-14", Result(user, "Transactions", "InvoiceNumber"));
        }

        [Fact]
        public void TokenPaymentsRepeatRefundAndVoidWithinTheCardsLimit()
        {
            var user = cayan.Host.Users.GetUser(15);
            cayan.Post("_data/cards", new { Number = "5500000000000004", Cardholder = "Bo Lee", Limit = 50m });
            cayan.Post("_data/devices", new { Id = "token", SerialNumber = "GNS-2004", Card = "5500000000000004" });
            // A sale of 30.00 against a card limit of 50.
            Sale(user, "token", "30.00");
            var token = Result(user, "Transactions", "Token");

            // 30 + 30 is over the card's limit of 50
            Assert.Equal(true, Call(user, "Transactions", "Repeat", "Yard", "S1", "K-1", token));
            Complete(user, "Transactions");
            Assert.StartsWith("DECLINED", Result(user, "Transactions", "ApprovalStatus"));

            // After the 12.00 refund the card stands at 30 − 12 = 18, so the next repeat of 30.00
            // brings it to 48 and is expected to be approved within the limit of 50.
            Assert.Equal(true, Call(user, "Transactions", "Refund", "Yard", "S1", "K-1", token, "R-1", "12.00"));
            Complete(user, "Transactions");
            Assert.Equal("APPROVED", Result(user, "Transactions", "ApprovalStatus"));
            Assert.Equal("12.00", Result(user, "Transactions", "AmountApproved"));

            Assert.Equal(true, Call(user, "Transactions", "Repeat", "Yard", "S1", "K-1", token, "30.00"));
            Complete(user, "Transactions");
            Assert.Equal("APPROVED", Result(user, "Transactions", "ApprovalStatus"));
            // The repeat's own token is read so that the void targets the repeated charge, not the
            // first sale.
            var repeat = Result(user, "Transactions", "Token");

            Assert.Equal(true, Call(user, "Transactions", "Void", "Yard", "S1", "K-1", repeat));
            Complete(user, "Transactions");
            Assert.Equal("APPROVED", Result(user, "Transactions", "ApprovalStatus"));
            Assert.Equal("VOID", Result(user, "Transactions", "TransactionType"));
        }

        [Fact]
        public void GiftCardIsActivatedToppedUpAndItsBalanceRead()
        {
            var user = cayan.Host.Users.GetUser(16);

            Assert.Equal(true, Call(user, "Transactions", "GiftActivateCardKeyed", "Yard", "S1", "K-1", "6006491234567890", "40.00", "G-1"));
            Complete(user, "Transactions");
            Assert.Equal("APPROVED", Result(user, "Transactions", "ApprovalStatus"));
            Assert.Equal(true, Call(user, "Transactions", "GiftAddValueKeyed", "Yard", "S1", "K-1", "6006491234567890", "15.50", "G-2"));
            Complete(user, "Transactions");
            Assert.Equal(true, Call(user, "Transactions", "GiftBalanceInquiryKeyed", "Yard", "S1", "K-1", "6006491234567890"));
            Complete(user, "Transactions");

            // 40.00 activated plus 15.50 added gives the expected balance of 55.50.
            Assert.Equal("55.50", Result(user, "Transactions", "CardBalance"));
        }

        [Fact]
        public void CancellingOnThePosEndsTheTransactionWaitingForACard()
        {
            // User 11 is reused from StatusReadsTheDevice; this test uses a different device and
            // the Transactions class.
            var user = cayan.Host.Users.GetUser(11);
            // The cancel device has no card, so the initiated sale is left waiting.
            cayan.Post("_data/devices", new { Id = "cancel", SerialNumber = "GNS-2005" });
            Assert.Equal(true, Call(user, "Transactions", "Stage", "Yard", "S1", "K-1", "SALE", "9.99", "clerk", "INV-C", "Yard Ltd", "CalvaTra", "1.0", "T1", "", "N", "", "", "", "", "", ""));
            Complete(user, "Transactions");
            Assert.Equal(true, Call(user, "Transactions", "Initiate", cayan.DeviceUrl("cancel"), (string)Call(user, "Transactions", "GetTransportKey")));
            // The short sleep lets the background call start before the test checks that it is not
            // complete.
            Thread.Sleep(200);
            Assert.False((bool)Call(user, "Transactions", "IsComplete"));

            // Cancel goes to the same device URL and ends the waiting call, which then finishes
            // with status POSCancelled.
            Assert.Equal(true, Call(user, "Transactions", "Cancel", cayan.DeviceUrl("cancel")));
            Complete(user, "Transactions");

            Assert.Equal("POSCancelled", Result(user, "Transactions", "Status"));
        }

        [Fact]
        public void StagingAnAmountThatIsNoNumberIsRefused()
        {
            var user = cayan.Host.Users.GetUser(12);
            // ClearError runs first so the error checked is the one this Stage leaves. Stage
            // refuses "ten" at once and quotes it in the error, and GetTransportKey is then
            // expected to return an empty string.
            Call(user, "Transactions", "ClearError");

            Assert.Equal(false, Call(user, "Transactions", "Stage", "Yard", "S1", "K-1", "SALE", "ten", "clerk", "INV-E", "Yard Ltd", "CalvaTra", "1.0", "T1", "", "N", "", "", "", "", "", ""));

            Assert.Contains("'ten'", (string)Call(user, "Transactions", "GetError"));
            Assert.Equal("", Call(user, "Transactions", "GetTransportKey"));
        }
    }
}

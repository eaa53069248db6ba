/*
 * Exercises the SMS endpoints of one shared AreasApp: sending through Twilio, incoming and status
 * callbacks, conversation listings, and the unread notices the rental screens use. Before each
 * test, InitializeAsync empties the company's SMS messages and configurations and writes one
 * Twilio configuration under a fresh account SID. It also makes sure two contacts exist and passes
 * the SID and its token to app.GiveOutsideAsync. Tests pick out their own sent messages by that
 * SID from app.TwilioMessagesAsync and read stored rows straight from the company database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Contacts;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace CalvaTra.Areas.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test and runs InitializeAsync before it. Every test
    /// therefore starts with no stored messages and exactly one configuration, which the
    /// SingleAsync calls rely on.
    /// </summary>
    public class SmsTests : IClassFixture<AreasApp>, IAsyncLifetime
    {
        private readonly AreasApp app;
        /// <summary>
        /// A new SID per test instance keeps this test's messages apart from those other tests sent
        /// on the shared app.
        /// </summary>
        private readonly string accountSid = "AC" + Guid.NewGuid().ToString("N");

        public SmsTests(AreasApp app) => this.app = app;

        public async Task InitializeAsync()
        {
            using var db = app.CompanyDb();
            db.SMSMessages.RemoveRange(db.SMSMessages);
            db.SMSConfigs.RemoveRange(db.SMSConfigs);
            // The phone number is stored in the form (555)765-4321; the sending test expects it as
            // +15557654321 in the From field.
            db.SMSConfigs.Add(new SMSConfig
            {
                Id = Guid.NewGuid().ToString(), Added = DateTime.Now, Name = "Twilio",
                AccountId = accountSid, AuthToken = "token-1", PhoneNumber = "(555)765-4321", StatusCallback = "https://core.example/api/sms/message/status/"
            });
            // The contacts persist in the shared database, so they are added only once. Customer
            // SMS1's office phone and name SMSN1's phone are the numbers the tests send to and
            // receive from.
            if (!await db.Customer.AnyAsync(c => c.Id == "SMS1"))
            {
                db.Customer.Add(new Customer { Id = "SMS1", Name = "Text Customer", OfficePhone = "(555)123-4567" });
                db.Name.Add(new Name { Id = "SMSN1", FullName = "Text Name", Phone = "(555)234-5678" });
            }
            await db.SaveChangesAsync();
            // The app is given token-1 for this SID; RefusedCredentialsStoreNothing relies on the
            // configured token differing from it.
            await app.GiveOutsideAsync("twilio/accounts", new { sid = accountSid, token = "token-1" });
        }

        public Task DisposeAsync() => Task.CompletedTask;

        /// <summary>
        /// Everything goes in the query string with no body. The number is passed as plain digits,
        /// only the message text is escaped, and each message is tied to customer SMS1.
        /// </summary>
        private Task<HttpResponseMessage> SendAsync(HttpClient client, string number, string body) =>
            client.PostAsync($"/api/sms/message/send?toName=Text%20Customer&toNumber={number}&body={Uri.EscapeDataString(body)}&tableName=customer&transactionId=SMS1", null);

        [Fact]
        public async Task SendingPostsToTwilioAndStoresTheMessage()
        {
            var response = await SendAsync(await app.SignedInClientAsync(), "5551234567", "Your rental is ready");
            response.EnsureSuccessStatusCode();

            // Single over this SID requires that exactly one message went out for this test's
            // account.
            var sent = (await app.TwilioMessagesAsync()).Single(m => m["AccountSid"].ToString() == accountSid);
            // The plain digits 5551234567 are expected with +1 in front, and the configured
            // (555)765-4321 is expected as +15557654321.
            Assert.Equal("+15551234567", sent["To"].ToString());
            Assert.Equal("+15557654321", sent["From"].ToString());
            Assert.Equal("Your rental is ready", sent["Body"].ToString());
            using var db = app.CompanyDb();
            var stored = await db.SMSMessages.SingleAsync();
            // The stored row keeps the Sid that the service returned for the message.
            Assert.Equal(sent["Sid"].ToString(), stored.SMSId);
            Assert.Equal("+15551234567", stored.ToNumber);
            Assert.Equal("Text Customer", stored.ToName);
            Assert.Equal(("customer", "SMS1"), (stored.TableName, stored.TransactionId));
            // Twilio is told where to report the delivery status of this message, for this company.
            Assert.Equal($"https://core.example/api/sms/message/status/{stored.Id}?companyId={app.CompanyId}", sent["StatusCallback"].ToString());
        }

        [Fact]
        public async Task RefusedCredentialsStoreNothing()
        {
            // The only configuration is given a token that differs from token-1; the next test's
            // InitializeAsync replaces it.
            using (var db = app.CompanyDb())
            {
                (await db.SMSConfigs.SingleAsync()).AuthToken = "wrong-token";
                await db.SaveChangesAsync();
            }

            var response = await SendAsync(await app.SignedInClientAsync(), "5551234567", "Not sent");

            // A refused send must answer with 500 and leave no message row behind.
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            using var check = app.CompanyDb();
            Assert.False(await check.SMSMessages.AnyAsync());
        }

        [Fact]
        public async Task IncomingMessageIsStoredWithTheSenderFoundByPhone()
        {
            // The client is not signed in, and the companyId query names the company the incoming
            // message belongs to.
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["MessageSid"] = "SMincoming1", ["AccountSid"] = accountSid, ["From"] = "+15551234567", ["To"] = "+15557654321",
                ["Body"] = "Can you pick it up tomorrow?", ["SmsStatus"] = "received", ["FromCity"] = "SPRINGFIELD"
            });
            var client = app.CreateClient();

            var response = await client.PostAsync("/api/sms/message/incoming?companyId=" + app.CompanyId, form);

            response.EnsureSuccessStatusCode();
            using var db = app.CompanyDb();
            var stored = await db.SMSMessages.SingleAsync();
            Assert.Equal(("SMincoming1", "Can you pick it up tomorrow?", "SPRINGFIELD"), (stored.SMSId, stored.Body, stored.FromCity));
            // The sender +15551234567 is expected to match customer SMS1, even though its office
            // phone is stored as (555)123-4567.
            Assert.Equal(("Text Customer", "customer", "SMS1"), (stored.FromName, stored.TableName, stored.TransactionId));
            // A new incoming message starts unread.
            Assert.False(stored.WasViewed);
        }

        [Fact]
        public async Task StatusCallbackUpdatesTheMessage()
        {
            var client = await app.SignedInClientAsync();
            (await SendAsync(client, "5551234567", "Status please")).EnsureSuccessStatusCode();
            string id;
            using (var db = app.CompanyDb())
                id = (await db.SMSMessages.SingleAsync()).Id;
            // MessageSid here differs from the stored message's SMSId, so the update is expected
            // to find the message by the id in the path.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["MessageSid"] = "SMx", ["MessageStatus"] = "delivered" });

            var response = await app.CreateClient().PostAsync($"/api/sms/message/status/{id}?companyId={app.CompanyId}", form);

            response.EnsureSuccessStatusCode();
            using var check = app.CompanyDb();
            Assert.Equal("delivered", (await check.SMSMessages.SingleAsync()).Status);
        }

        [Fact]
        public async Task ConversationsGroupBothDirectionsByTheOtherNumber()
        {
            var client = await app.SignedInClientAsync();
            (await SendAsync(client, "5551234567", "First")).EnsureSuccessStatusCode();
            // Unlike the incoming-message test, this post has no companyId and comes from the
            // signed-in client; its response is not checked.
            await client.PostAsync("/api/sms/message/incoming", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["MessageSid"] = "SMreply", ["From"] = "+15551234567", ["To"] = "+15557654321", ["Body"] = "Reply"
            }));
            (await SendAsync(client, "5550000000", "Someone else")).EnsureSuccessStatusCode();

            var conversations = JsonDocument.Parse(await client.GetStringAsync("/api/sms/message/conversations")).RootElement;
            var conversation = JsonDocument.Parse(await client.GetStringAsync("/api/sms/message/conversation?phoneNumber=%2B15551234567&workOrder=&invoice=")).RootElement;

            // Three messages make two conversations: two with +15551234567, one in each direction,
            // and one to +15550000000.
            Assert.Equal(2, conversations.GetArrayLength());
            // The conversation holds the sent and received messages in that order. It names the
            // customer found by the number and gives the configured number as the local one.
            Assert.Equal(new[] { "First", "Reply" }, conversation.GetProperty("messages").EnumerateArray().Select(m => m.GetProperty("body").GetString()));
            Assert.Equal("Text Customer", conversation.GetProperty("name").GetString());
            Assert.Equal("+15557654321", conversation.GetProperty("localNumber").GetString());
        }

        [Fact]
        public async Task ReplyFromTheChatGoesToTheConversationsNumber()
        {
            var client = await app.SignedInClientAsync();
            (await SendAsync(client, "5551234567", "First")).EnsureSuccessStatusCode();
            // InitializeAsync cleared the messages, so this single send makes the only
            // conversation and index 0 is its number.
            var phone = JsonDocument.Parse(await client.GetStringAsync("/api/sms/message/conversations")).RootElement[0].GetProperty("phone").GetString();

            var response = await client.PostAsync($"/api/sms/message/conversation/add?phoneNumber={Uri.EscapeDataString(phone)}&workOrder=&invoice=&message=Reply", null);

            response.EnsureSuccessStatusCode();
            // Last is used because the reply is the newest message sent for this account.
            var sent = (await app.TwilioMessagesAsync()).Last(m => m["AccountSid"].ToString() == accountSid);
            Assert.Equal(("+15551234567", "Reply"), (sent["To"].ToString(), sent["Body"].ToString()));
        }

        /// <summary>
        /// With only a customer picked, the message goes to its office phone; with only a name
        /// picked, it goes to that name's phone. Either way the number is expected as +1 followed
        /// by ten digits.
        /// </summary>
        [Theory]
        [InlineData("customerId=SMS1&nameId=", "+15551234567")]
        [InlineData("customerId=&nameId=SMSN1", "+15552345678")]
        public async Task NewChatGoesToThePickedContactsPhone(string picked, string to)
        {
            var response = await (await app.SignedInClientAsync()).PostAsync($"/api/sms/message/conversation/new?{picked}&phoneNumber=&message=Hello", null);

            response.EnsureSuccessStatusCode();
            Assert.Equal(to, (await app.TwilioMessagesAsync()).Last(m => m["AccountSid"].ToString() == accountSid)["To"].ToString());
        }

        [Fact]
        public async Task UnreadMessageIsListedUntilTheRentalScreenReadsIt()
        {
            var rentalId = Guid.NewGuid().ToString();
            using (var db = app.CompanyDb())
            {
                // An active rental for customer SMS1 gives the rental screen a message thread to
                // read.
                db.Rentals.Add(new CalvaTra.DataModels.Rentals.Rental { Id = rentalId, Added = DateTime.Now, CustomerId = "SMS1", Number = 9001, Status = CalvaTra.DataModels.Rentals.RentalStatus.Active });
                await db.SaveChangesAsync();
            }
            var client = await app.SignedInClientAsync();
            await client.PostAsync("/api/sms/message/incoming", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["MessageSid"] = "SMunread", ["From"] = "+15551234567", ["To"] = "+15557654321", ["Body"] = "Is it ready?"
            }));

            var unread = JsonDocument.Parse(await client.GetStringAsync("/api/rentals/notifications/sms")).RootElement;
            // The unread message is listed against customer SMS1 with the sender's name and text.
            Assert.Equal(("SMS1", "Text Customer", "Is it ready?"), (unread[0].GetProperty("transactionId").GetString(), unread[0].GetProperty("fromName").GetString(), unread[0].GetProperty("body").GetString()));

            var read = JsonDocument.Parse(await client.GetStringAsync($"/api/rentals/agreements/{rentalId}/message")).RootElement;

            // Here the local number comes back as ten digits without +1, unlike localNumber in the
            // conversation listing.
            Assert.Equal("5557654321", read.GetProperty("ourPhone").GetString());
            Assert.Equal("Is it ready?", read.GetProperty("messages")[0].GetProperty("body").GetString());
            // Reading the rental's messages must clear the notice, so the list is empty
            // afterwards.
            Assert.Equal(0, JsonDocument.Parse(await client.GetStringAsync("/api/rentals/notifications/sms")).RootElement.GetArrayLength());
        }

        [Fact]
        public async Task MessagingHubAcceptsConnections()
        {
            // negotiateVersion=1 asks for the SignalR negotiation form whose answer includes a
            // connectionToken, which the assertion looks for.
            var response = await app.CompanyClient().PostAsync("/api/hubs/sms/hub/negotiate?negotiateVersion=1", null);

            response.EnsureSuccessStatusCode();
            Assert.True(JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.TryGetProperty("connectionToken", out _));
        }
    }
}

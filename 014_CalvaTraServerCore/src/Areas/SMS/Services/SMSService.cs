/*
 * Sends, receives and tracks text messages through Twilio and groups them into conversations by
 * the other party's number. Sending reads the single SMSConfig row, calls Twilio, stores the
 * result and broadcasts it. Inbound messages are matched to a customer or name by phone, stored
 * and broadcast. Status callbacks update a stored row in place. Numbers are compared in E.164
 * form, while customer lookups and the page's phone use the company's "(555)123-4567" form. The
 * scoped CompanyDbContext is the only shared state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.DTOs;
using CalvaTra.Server.Core.Areas.SMS.Hubs;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Features.SMS;
using Microsoft.AspNetCore.SignalR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Twilio.AspNet.Common;
using Twilio.Clients;
using Twilio.Http;
using Twilio.Rest.Api.V2010.Account;
using Twilio.Types;

namespace CalvaTra.Server.Core.Areas.SMS.Services
{
    /// <summary>
    /// SMS through Twilio's REST API with the company's SMSConfig (AccountId, AuthToken, PhoneNumber, StatusCallback).
    /// Every message sent or received is stored in sms_messages and pushed to the SMS hub's clients
    /// ("MessageSent" / "MessageRecieved").
    /// </summary>
    public class SMSService : ISMSService
    {
        private readonly CompanyDbContext context;
        private readonly IHubContext<SMSHub> hub;
        private readonly IConfiguration configuration;

        public SMSService(CompanyDbContext context, IHubContext<SMSHub> hub, IConfiguration configuration)
        {
            this.context = context;
            this.hub = hub;
            this.configuration = configuration;
        }

        /// <summary>"(555)123-4567", "5551234567" or "+15551234567" → "+15551234567".</summary>
        public static string ToE164(string number)
        {
            // Null or empty input is returned unchanged, so callers that pass a missing config
            // number get null or "" back.
            if (string.IsNullOrEmpty(number)) return number;
            var digits = new string(number.Where(char.IsDigit).ToArray());
            if (number.TrimStart().StartsWith("+")) return "+" + digits;
            // Ten digits get the +1 country code. Other lengths are prefixed with "+" as given:
            // for example, "15551234567" has 11 digits and becomes "+15551234567".
            return digits.Length == 10 ? "+1" + digits : "+" + digits;
        }

        /// <summary>"+15551234567" → "(555)123-4567", the form the company database keeps phone numbers in.</summary>
        private static string ToLocalFormat(string number)
        {
            var digits = new string((number ?? "").Where(char.IsDigit).ToArray());
            // Fewer than 10 digits yields null, which callers use to skip the phone lookup.
            if (digits.Length < 10) return null;
            digits = digits.Substring(digits.Length - 10);
            // Only the last 10 digits are kept. For "5551234567": after inserting "(" at 0 it is
            // "(5551234567", after ")" at 4 it is "(555)1234567", and after "-" at 8 it is
            // "(555)123-4567".
            return digits.Insert(0, "(").Insert(4, ")").Insert(8, "-");
        }

        private ITwilioRestClient CreateClient(string accountId, string authToken)
        {
            // Twilio's API base is a setting (default: Twilio's own address), so that runs can point it at a stand-in.
            var baseUrl = configuration["Twilio:BaseUrl"] ?? "https://api.twilio.com";
            // Each call builds a new HttpClient. Its BaseUrlHandler rewrites every request onto
            // baseUrl before the inner HttpClientHandler sends it, and SystemNetHttpClient adapts
            // it to the Twilio library's client type.
            var httpClient = new System.Net.Http.HttpClient(new BaseUrlHandler(new Uri(baseUrl)) { InnerHandler = new HttpClientHandler() });
            return new TwilioRestClient(accountId, authToken, httpClient: new SystemNetHttpClient(httpClient));
        }

        public async Task ReceivedMessageAsync(SmsRequest incomingMessage)
        {
            var message = new SMSMessage
            {
                Id = Guid.NewGuid().ToString(),
                Added = DateTime.Now,
                Updated = DateTime.Now,
                AccountId = incomingMessage.AccountSid,
                SMSId = incomingMessage.MessageSid ?? incomingMessage.SmsSid,
                Status = incomingMessage.SmsStatus,
                Body = incomingMessage.Body,
                FromNumber = incomingMessage.From,
                FromCity = incomingMessage.FromCity,
                FromState = incomingMessage.FromState,
                FromZip = incomingMessage.FromZip,
                FromCountry = incomingMessage.FromCountry,
                ToNumber = incomingMessage.To,
                ToCity = incomingMessage.ToCity,
                ToState = incomingMessage.ToState,
                ToZip = incomingMessage.ToZip,
                ToCountry = incomingMessage.ToCountry,
            };

            // The sender is looked up by phone as the conversation screen does: customers first, then names.
            var local = ToLocalFormat(incomingMessage.From);
            if (local != null)
            {
                // The phone is searched inside HomePhone and OfficePhone joined, so a match in
                // either column counts. The names table is queried only when no customer matched.
                var customer = await context.Customer.FirstOrDefaultAsync(c => (c.HomePhone + c.OfficePhone).Contains(local));
                var name = customer == null ? await context.Name.FirstOrDefaultAsync(n => n.Phone.Contains(local)) : null;
                if (customer != null)
                {
                    message.FromName = customer.Name;
                    message.TableName = "customer";
                    message.TransactionId = customer.Id;
                }
                else if (name != null)
                {
                    message.FromName = name.FullName;
                    message.TableName = "name";
                    message.TransactionId = name.Id;
                }
            }

            context.SMSMessages.Add(message);
            await context.SaveChangesAsync();
            // The message is saved before the broadcast, and every connected hub client receives
            // it, whichever screen they have open. WasViewed keeps its default until a client
            // reports it through the hub.
            await hub.Clients.All.SendAsync("MessageRecieved", message);
        }

        public async Task SendMessageAsync(string senderName, string companyId, string toName, string toNumber, string body, string tableName, string transactionId)
        {
            var config = await context.SMSConfigs.FirstOrDefaultAsync();
            // Without an SMSConfig row nothing is sent and no message is stored.
            if (config == null)
                throw new InvalidOperationException("SMS is not configured for this company.");

            // The id is generated before the send so it can be embedded in the status callback URL
            // and then reused as the stored row's Id.
            var id = Guid.NewGuid().ToString();
            Uri statusCallback = null;
            if (!string.IsNullOrEmpty(config.StatusCallback))
                statusCallback = new Uri(config.StatusCallback + "/" + id + "?companyId=" + Uri.EscapeDataString(companyId ?? ""));

            // If Twilio rejects the send, the exception propagates and nothing is stored or
            // broadcast.
            var sent = await MessageResource.CreateAsync(
                to: new PhoneNumber(ToE164(toNumber)),
                from: new PhoneNumber(ToE164(config.PhoneNumber)),
                body: body,
                statusCallback: statusCallback,
                client: CreateClient(config.AccountId, config.AuthToken));

            var message = new SMSMessage
            {
                Id = id,
                Added = DateTime.Now,
                Updated = DateTime.Now,
                AccountId = sent.AccountSid,
                SMSId = sent.Sid,
                Status = sent.Status?.ToString(),
                Body = sent.Body ?? body,
                FromNumber = sent.From?.ToString() ?? ToE164(config.PhoneNumber),
                FromName = senderName,
                ToNumber = sent.To ?? ToE164(toNumber),
                ToName = toName,
                TableName = tableName,
                TransactionId = transactionId,
                WasViewed = true,
            };
            context.SMSMessages.Add(message);
            await context.SaveChangesAsync();
            await hub.Clients.All.SendAsync("MessageSent", message);
        }

        public async Task UpdateStatusAsync(string id, SmsStatusCallbackRequest status)
        {
            // A row matches on the service's own id or on Twilio's message sid. An unknown message
            // is ignored silently.
            var message = await context.SMSMessages.FirstOrDefaultAsync(m => m.Id == id || m.SMSId == status.MessageSid);
            if (message == null)
                return;
            // MessageStatus is preferred, and SmsStatus is used when it is null.
            message.Status = status.MessageStatus ?? status.SmsStatus;
            message.Updated = DateTime.Now;
            await context.SaveChangesAsync();
        }

        public async Task<List<SMSConversationDTO>> GetConversationsAsync()
        {
            // local is the company's own number in E.164 form, or null when no config exists.
            var local = ToE164((await context.SMSConfigs.FirstOrDefaultAsync())?.PhoneNumber);
            var messages = await context.SMSMessages.OrderBy(m => m.Added).ToListAsync();

            // Each message is keyed by the other party's number: ToNumber for messages sent from
            // the company number, FromNumber otherwise. Keys that are null or empty are dropped,
            // and conversations are ordered by their newest message.
            return messages
                .GroupBy(m => m.FromNumber == local ? m.ToNumber : m.FromNumber)
                .Where(g => !string.IsNullOrEmpty(g.Key))
                .Select(g => ToConversation(g.Key, local, g.ToList(), "", ""))
                .OrderByDescending(c => c.Date)
                .ToList();
        }

        public async Task<SMSConversationDTO> GetConversationAsync(string phoneNumber, string workOrder, string invoice)
        {
            var local = ToE164((await context.SMSConfigs.FirstOrDefaultAsync())?.PhoneNumber);
            var phone = ToE164(phoneNumber);
            // Both sides are normalised to E.164, so a stored number in another form will not
            // match.
            var messages = await context.SMSMessages.Where(m => m.FromNumber == phone || m.ToNumber == phone).OrderBy(m => m.Added).ToListAsync();
            return ToConversation(phone, local, messages, workOrder ?? "", invoice ?? "");
        }

        /// <summary>
        /// The messages must already be in Added order: Last() is taken as the newest and
        /// FirstOrDefault() as the first message.
        /// </summary>
        private static SMSConversationDTO ToConversation(string phone, string local, List<SMSMessage> messages, string workOrder, string invoice)
        {
            // The other party's name: the sender name of their messages, else the recipient name of ours.
            var name = messages.Where(m => m.FromNumber == phone).Select(m => m.FromName)
                .Concat(messages.Where(m => m.ToNumber == phone).Select(m => m.ToName))
                .LastOrDefault(n => !string.IsNullOrEmpty(n));
            return new SMSConversationDTO
            {
                Date = messages.Count > 0 ? messages.Last().Added : DateTime.MinValue,
                Name = name ?? phone,
                // The page posts it back to conversation/add, which looks the customer up by it.
                Phone = ToLocalFormat(phone) ?? phone,
                LocalNumber = local,
                WorkOrder = workOrder,
                Invoice = invoice,
                OriginalMessage = messages.FirstOrDefault(),
                Messages = messages,
            };
        }

        /// <summary>Sends Twilio's requests to the configured API base instead of the library's own host.</summary>
        private class BaseUrlHandler : DelegatingHandler
        {
            private readonly Uri baseUri;

            public BaseUrlHandler(Uri baseUri)
            {
                this.baseUri = baseUri;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                request.RequestUri = new Uri(baseUri.ToString().TrimEnd('/') + request.RequestUri.PathAndQuery);
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}

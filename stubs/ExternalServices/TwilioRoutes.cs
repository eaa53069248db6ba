// Stand-in for Twilio's REST API (2010-04-01 Messages resource), as the Twilio helper library calls it.
// Credentials are checked against the accounts registered under /_data; the message resource is built from the request.
using System;
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace CalvaTra.Stubs.ExternalServices
{
    public static class TwilioRoutes
    {
        private static string Rfc2822(DateTime d) => d.ToString("ddd, dd MMM yyyy HH:mm:ss '+0000'", CultureInfo.InvariantCulture);

        private static IResult Error(int status, int code, string message) =>
            Results.Json(new { code, message, more_info = "https://www.twilio.com/docs/errors/" + code, status }, statusCode: status);

        public static void Map(RouteGroupBuilder group, Store store)
        {
            group.MapPost("/2010-04-01/Accounts/{accountSid}/Messages.json", async (string accountSid, HttpRequest request) =>
            {
                string user = null, password = null;
                var auth = request.Headers.Authorization.ToString();
                if (auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                {
                    var pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim())).Split(':', 2);
                    user = pair[0];
                    password = pair.Length > 1 ? pair[1] : null;
                }
                // Only the account SID and its registered token pass; Twilio also accepts an API
                // key SID and secret as Basic credentials.
                if (user != accountSid || !store.AccountMatches(user, password))
                    return Error(401, 20003, "Authenticate");

                var form = await request.ReadFormAsync();
                string to = form["To"], from = form["From"], body = form["Body"];
                if (string.IsNullOrEmpty(to)) return Error(400, 21604, "A 'To' phone number is required.");
                // Twilio accepts MediaUrl without Body and MessagingServiceSid instead of From;
                // this stub requires both From and Body.
                if (string.IsNullOrEmpty(from)) return Error(400, 21603, "A 'From' phone number is required.");
                if (string.IsNullOrEmpty(body)) return Error(400, 21602, "Message body is required.");

                var message = new TwilioMessage
                {
                    Sid = "SM" + Guid.NewGuid().ToString("N"),
                    AccountSid = accountSid,
                    To = to,
                    From = from,
                    Body = body,
                    StatusCallback = form["StatusCallback"],
                    Status = "queued",
                    DateCreated = DateTime.UtcNow,
                };
                store.AddMessage(message);

                // num_segments is length/160 rounded up (161 characters give 2); Twilio counts
                // 153-character GSM-7 parts once a message is split.
                return Results.Json(new
                {
                    sid = message.Sid,
                    account_sid = accountSid,
                    to = message.To,
                    from = message.From,
                    body = message.Body,
                    status = message.Status,
                    direction = "outbound-api",
                    num_segments = ((body.Length + 159) / 160).ToString(CultureInfo.InvariantCulture),
                    num_media = "0",
                    api_version = "2010-04-01",
                    date_created = Rfc2822(message.DateCreated),
                    date_updated = Rfc2822(message.DateCreated),
                    date_sent = (string)null,
                    price = (string)null,
                    price_unit = "USD",
                    error_code = (int?)null,
                    error_message = (string)null,
                    messaging_service_sid = (string)null,
                    uri = $"/2010-04-01/Accounts/{accountSid}/Messages/{message.Sid}.json",
                    subresource_uris = new { media = $"/2010-04-01/Accounts/{accountSid}/Messages/{message.Sid}/Media.json" }
                }, statusCode: 201);
            });
        }
    }
}

/*
 * Builds and sends the account confirmation e-mail. AccountTemplateData supplies the recipient,
 * the link and whether an administrator made the change. AccountEmailSender turns these into a
 * message with a plain-text and an HTML body, then opens a new SMTP connection for each message
 * using the "Smtp" settings, with defaults for any that are missing.
 */
using System.Threading.Tasks;
using MailKit.Net.Smtp;
using MailKit.Security;
using Microsoft.Extensions.Configuration;
using MimeKit;

namespace CalvaTra.Server.Core.Areas.Identity
{
}

namespace CalvaTra.Server.Core.Areas.Identity.Services
{
    /// <summary>
    /// What the account e-mails say: whose account, where to confirm, and whether an
    /// administrator made the change.
    /// </summary>
    public class AccountTemplateData
    {
        public string Username { get; set; }
        public string Email { get; set; }
        public string CallbackUrl { get; set; }
        /// <summary>
        /// Selects the wording of the first sentence: third person for an administrator's change,
        /// second person otherwise.
        /// </summary>
        public bool ChangedByAdmin { get; set; }
    }

    public interface IAccountEmailSender
    {
        Task SendAccountConfirmationAsync(AccountTemplateData data);
    }

    /// <summary>
    /// Sends the account e-mails over SMTP, to the server of the "Smtp" settings (Host, Port,
    /// UseSsl, Username, Password, From).
    /// </summary>
    public class AccountEmailSender : IAccountEmailSender
    {
        private readonly IConfiguration configuration;

        public AccountEmailSender(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public async Task SendAccountConfirmationAsync(AccountTemplateData data)
        {
            var message = new MimeMessage();
            // Falls back to a local no-reply sender when From is not set. An unparsable From value
            // throws before anything is sent.
            message.From.Add(MailboxAddress.Parse(configuration["Smtp:From"] ?? "noreply@localhost"));
            message.To.Add(new MailboxAddress(data.Username, data.Email));
            message.Subject = "Confirm your e-mail address";
            var intro = data.ChangedByAdmin
                ? $"An administrator set the e-mail address of the account {data.Username} to {data.Email}."
                : $"The e-mail address of your account {data.Username} was set to {data.Email}.";
            // With both bodies set, BodyBuilder makes a multipart/alternative message, so mail
            // clients pick one. Only the HTML part encodes the intro and the link.
            message.Body = new BodyBuilder
            {
                TextBody = $"{intro}\r\n\r\nConfirm it by opening this link:\r\n{data.CallbackUrl}\r\n",
                HtmlBody = $"<p>{System.Net.WebUtility.HtmlEncode(intro)}</p><p><a href=\"{System.Net.WebUtility.HtmlEncode(data.CallbackUrl)}\">Confirm your e-mail address</a></p>"
            }.ToMessageBody();

            using var client = new SmtpClient();
            await client.ConnectAsync(configuration["Smtp:Host"] ?? "127.0.0.1", configuration.GetValue("Smtp:Port", 25),
                configuration.GetValue("Smtp:UseSsl", false) ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
            // Authentication is skipped when Username is empty, for relays that accept mail
            // without a login.
            if (!string.IsNullOrEmpty(configuration["Smtp:Username"]))
            {
                await client.AuthenticateAsync(configuration["Smtp:Username"], configuration["Smtp:Password"]);
            }
            await client.SendAsync(message);
            // Sends QUIT before closing. Any failure above throws to the caller, and the using
            // statement still disposes the client.
            await client.DisconnectAsync(true);
        }
    }
}

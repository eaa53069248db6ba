/*
 * Sends plain-text UTF-8 email through an SMTP server whose host, port, credentials and SSL mode
 * come from appSettings. The sender, reply-to, CC and BCC lists also come from configuration. Send
 * builds a fresh client and message on every call, so edited settings apply to the next email. Any
 * failure is logged and swallowed, whether it is a bad setting, a malformed address or an SMTP
 * error, so callers get no signal that nothing was sent.
 */
using CalvaTra.Server.Interfaces;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Mail;

namespace CalvaTra.Server.Implementation
{
    [Export(typeof(IEmailSender))]
    internal class EmailSender : IEmailSender
    {
        public void Send(string address, string subject, string body, EmailAttachment attachment = null)
        {
            try
            {
                using (var client = GetClient())
                using (var message = CreateMessage(address, subject, body, attachment))
                {
                    client.Send(message);
                }
            }
            catch (Exception e)
            {
                // Configuration and address-format exceptions thrown by the helpers also land
                // here, so no exception escapes Send.
                logger.Error(e);
            }
        }

        private SmtpClient GetClient()
        {
            var serverUri = new Uri(ConfigurationManager.AppSettings["emailSmtpUri"], UriKind.Absolute);
            if (serverUri.Scheme != "smtp")
            {
                throw new ArgumentException("Invalid SMTP server URI scheme");
            }

            var client = new SmtpClient(serverUri.Host, serverUri.Port);

            var user = ConfigurationManager.AppSettings["emailSmtpUser"];
            var password = ConfigurationManager.AppSettings["emailSmtpPassword"];
            // Credentials are attached when either value is set, and a missing half becomes an
            // empty string; with neither set, no credentials are assigned.
            if (!string.IsNullOrEmpty(user) || !string.IsNullOrEmpty(password))
            {
                client.Credentials = new NetworkCredential(user ?? "", password ?? "");
            }

            // Compared case-insensitively: a missing or empty value turns SSL on, "false" turns it
            // off, and any other text throws, which Send logs.
            var ssl = (ConfigurationManager.AppSettings["emailSmtpSsl"] ?? "").ToLowerInvariant();
            if (ssl == "" || ssl == "true")
            {
                client.EnableSsl = true;
            }
            else if (ssl == "false")
            {
                client.EnableSsl = false;
            }
            else
            {
                throw new ArgumentException("Invalid configuration value for smtpSsl");
            }

            return client;
        }

        private MailMessage CreateMessage(string address, string subject, string body, EmailAttachment attachment)
        {
            var message = new MailMessage();

            var from = ConfigurationManager.AppSettings["emailFrom"];
            // The sender is required, while the reply-to, CC and BCC settings may be absent and
            // then add nothing.
            if (string.IsNullOrEmpty(from))
            {
                throw new ArgumentException("Email from address must be configured");
            }
            message.From = new MailAddress(from);

            var replyTo = ConfigurationManager.AppSettings["emailReplyTo"];
            foreach (var replyToAddress in ParseAddresses(replyTo))
            {
                message.ReplyToList.Add(replyToAddress);
            }

            var cc = ConfigurationManager.AppSettings["emailCc"];
            foreach (var ccAddress in ParseAddresses(cc))
            {
                message.CC.Add(ccAddress);
            }

            var bcc = ConfigurationManager.AppSettings["emailBcc"];
            foreach (var bccAddress in ParseAddresses(bcc))
            {
                message.Bcc.Add(bccAddress);
            }

            // The recipient argument may hold several comma-separated addresses and is parsed the
            // same way as the configured lists.
            foreach (var toAddress in ParseAddresses(address))
            {
                message.To.Add(toAddress);
            }

            message.Subject = subject;
            message.Body = body;

            if (attachment != null)
            {
                message.Attachments.Add(new Attachment(attachment.Data, attachment.Name, attachment.ContentType));
            }

            message.IsBodyHtml = false;
            message.BodyEncoding = System.Text.Encoding.UTF8;
            message.SubjectEncoding = System.Text.Encoding.UTF8;
            message.HeadersEncoding = System.Text.Encoding.UTF8;

            return message;
        }

        private IEnumerable<MailAddress> ParseAddresses(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return Enumerable.Empty<MailAddress>();
            }
            else
            {
                // Entries are split on commas, trimmed, and blanks are dropped, so "a@x, ,b@y"
                // yields two addresses. Evaluation is lazy, so an invalid entry throws only when
                // CreateMessage enumerates it.
                return value.Split(',').Select(item => item.Trim()).Where(item => item != "").Select(address => new MailAddress(address));
            }
        }

        private Logger logger = LogManager.GetCurrentClassLogger();
    }
}

/*
 * Stores, loads and sends company emails through one CompanyDbContext. Sending reads an email with
 * its attachments, builds a MIME message, and delivers it over SMTP using the EmailAccount loaded
 * when the service is constructed. It then records the new status on the same tracked entity.
 * Create and update save first and then reload through GetByIdAsync, so callers get the row
 * together with its attachments.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.DataModels;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.EntityFrameworkCore;
using MimeKit;
using MailKit.Net.Smtp;

namespace CalvaTra.Server.Core.Services
{
    public class EmailService
    {
        private readonly CompanyDbContext context;

        public EmailService(CompanyDbContext context)
        {
            this.context = context;
            // Reads the first account row synchronously at construction. There is no ordering, so
            // which row comes first is up to the database.
            EmailAccount = this.context.EmailAccounts.FirstOrDefault();
        }

        private EmailAccount EmailAccount { get; set; }

        public async Task<Email> SendEmailAsync(string id)
        {
            var email = await context.Emails.Include(e => e.Attachments).FirstOrDefaultAsync(e => e.Id == id);
            var emailMessage = new MimeMessage();
            emailMessage.From.Add(new MailboxAddress(email.FromName, email.From));
            emailMessage.To.Add(new MailboxAddress(email.ToName, email.To));
            emailMessage.Subject = email.Subject;

            var body = new TextPart("html")
            {
                Text = email.Body
            };
            
            // Each attachment is sent as a base64 document/pdf part whatever its content, and the
            // HTML body is added as the last part.
            var multipart = new Multipart("mixed");
            foreach(var attachment in email.Attachments)
            {
                multipart.Add(new MimePart("document", "pdf")
                {
                    Content = new MimeContent(new MemoryStream(attachment.Data), ContentEncoding.Default),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    FileName = attachment.Name
                });
            }
            multipart.Add(body);

            emailMessage.Body = multipart;
            
            using (var client = new SmtpClient())
            {
                // OutgoingServer holds host and port joined by a colon, so host:587 connects to
                // host on port 587. A value without a colon makes First and Last the whole string,
                // and int.Parse then fails.
                client.Connect(EmailAccount.OutgoingServer.Split(":").First(), int.Parse(EmailAccount.OutgoingServer.Split(":").Last()), EmailAccount.OutgoingSSL);
                client.Authenticate(EmailAccount.OutgoingUsername, EmailAccount.OutgoingPassword);
                client.Send(emailMessage);
                client.Disconnect(true);
            }
            // The status changes only after the SMTP send returns. The entity is the tracked one
            // loaded above, so SaveChangesAsync writes it.
            email.Status = "Sending";
            await context.SaveChangesAsync();
            return email;
        }

        public async Task<Email> CreateAsync(Email email)
        {
            if (string.IsNullOrEmpty(email.Id))
            {
                // A caller-supplied id is kept; only a null or empty id gets a new GUID string.
                email.Id = Guid.NewGuid().ToString();
            }
            context.Add(email);
            await context.SaveChangesAsync();
            var createdEmail = await GetByIdAsync(email.Id);
            return createdEmail;
        }

        public async Task<Email> UpdateAsync(Email email)
        {
            // Update marks the passed entity and its reachable attachments for saving, whether or
            // not the context tracked them before.
            context.Update(email);
            await context.SaveChangesAsync();
            var updatedEmail = await GetByIdAsync(email.Id);
            return updatedEmail;
        }

        public async Task DeleteAsync(string id)
        {
            context.Remove(await GetByIdAsync(id));
            await context.SaveChangesAsync();
        }

        public async Task<Email> GetByIdAsync(string id)
        {
            var email = await context.Emails.Include(e => e.Attachments).FirstOrDefaultAsync(e => e.Id == id);
            return email;
        }
        
        public async Task<Email> GetByIdAsync(string id, bool attach)
        {
            // AsNoTracking returns a detached copy, so edits to it reach the database only through
            // UpdateAsync, which attaches it again.
            var email = await context.Emails.AsNoTracking().Include(e => e.Attachments).FirstOrDefaultAsync(e => e.Id == id);
            return email;
        }
    }
}

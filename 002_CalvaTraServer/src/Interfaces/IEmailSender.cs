/*
 * Sends one email to an address, with an optional attachment.
 */
namespace CalvaTra.Server.Interfaces
{
    public interface IEmailSender
    {
        void Send(string address, string subject, string body, EmailAttachment attachment = null);
    }
}

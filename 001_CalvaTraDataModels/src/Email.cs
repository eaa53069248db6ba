/*
 * A stored email message with sender, recipients, subject, status and body as plain strings, plus
 * a list of EmailAttachment rows.
 */
using System.Collections.Generic;

namespace CalvaTra.DataModels
{
  public class Email : BaseModel
  {
    public string Subject { get; set; }
    public string From { get; set; }
    public string FromName { get; set; }
    public string Status { get; set; }
    public string To { get; set; }
    public string ToName { get; set; }
    public string BCC { get; set; }
    public string CC { get; set; }
    public string Body { get; set; }
    /// <summary>
    /// Not initialized, so it is null until assigned or loaded.
    /// </summary>
    public List<EmailAttachment> Attachments { get; set; }
  }
}

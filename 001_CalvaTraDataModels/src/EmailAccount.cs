/*
 * Mail-server settings for one account, with a separate server, username, password and SSL flag
 * for outgoing and incoming mail. It does not derive from BaseModel, so it has no audit timestamps
 * or row version.
 */
namespace CalvaTra.DataModels
{
  public class EmailAccount
  {
    public string Id { get; set; }
    public string Type { get; set; }
    public string OutgoingServer { get; set; }
    public string OutgoingUsername { get; set; }
    public string OutgoingPassword { get; set; }
    public bool OutgoingSSL { get; set; }
    public string IncomingServer { get; set; }
    public string IncomingUsername { get; set; }
    public string IncomingPassword { get; set; }
    public bool IncomingSSL { get; set; }
  }
}

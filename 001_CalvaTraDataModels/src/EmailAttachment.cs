/*
 * A named binary attachment. EmailId and Email, and ReportSnapshotId and ReportSnapshot, each pair
 * a string key with its navigation property.
 */
namespace CalvaTra.DataModels
{
  public class EmailAttachment : BaseModel
  {
    public string Name { get; set; }
    public string EmailId { get; set; }
    public Email Email { get; set; }
    public byte[] Data { get; set; }
    public string ReportSnapshotId { get; set; }
    public ReportSnapshot ReportSnapshot { get; set; }
  }
}

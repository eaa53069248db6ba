/*
 * Stored report output: raw bytes with a type, the source report id and custom flag, parameters
 * held in one string, and a status.
 */
namespace CalvaTra.DataModels
{
  public class ReportSnapshot: BaseModel
  {
    public string Name { get; set; }
    public byte[] Data { get; set; }
    public string Type { get; set; }
    public string ReportId { get; set; }
    public bool ReportIsCustom { get; set; }
    public string ReportParameters { get; set; }
    public string Status { get; set; }
  }
}

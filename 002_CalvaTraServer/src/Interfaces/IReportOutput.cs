/*
 * Stores a user's report PDF by name, reads a report back, and emails a PDF.
 */
namespace CalvaTra.Server.Interfaces
{
    public interface IReportOutput
    {
        void SaveReportPdf(IUser user, string documentName, byte[] data);
        byte[] GetReport(IUser user, string name);
        void EmailReportPdf(string address, string subject, string body, string documentName, byte[] data);
    }
}

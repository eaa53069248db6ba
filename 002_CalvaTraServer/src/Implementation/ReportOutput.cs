/*
 * Delivers generated PDF reports in one of three ways. For managed users the bytes are held in
 * memory and a "pdf" output command tells the client which name to fetch through GetReport. For
 * other users the file is written to disk, and EmailReportPdf mails the report in the background.
 * Only the most recent report per user is kept, and a sanitized file name links the stored report
 * to the client's request.
 */
using CalvaTra.Server.Interfaces;
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace CalvaTra.Server.Implementation
{
    [Export(typeof(IReportOutput))]
    internal class ReportOutput : IReportOutput
    {
        [Import]
        public IOutputHandler Output
        {
            get;set;
        }

        [Import]
        public IEmailSender Email
        {
            get;set;
        }

        public void SaveReportPdf(IUser user, string documentName, byte[] data)
        {
            var name = GetFileName(documentName);

            if (user.IsManaged)
            {
                // This replaces any earlier report for the user, and it is stored before the
                // command is sent so the named report is already there when the client asks for
                // it.
                reports[user] = new ReportData(name, data);
                Output.OutputCommand(user, "pdf", name);
            }
            else
            {
                // The name has no directory, so the file lands in the process's current working
                // directory and overwrites any file of the same name.
                File.WriteAllBytes(name, data);
            }
        }

        // managed users get their latest report from memory rather than from the filesystem.
        public byte[] GetReport(IUser user, string name)
        {
            ReportData report;
            if (reports.TryGetValue(user, out report))
            {
                if (string.Compare(name, report.Name, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return null;  // prevent users from back-tracking to previous outputs
                }

                return report.Data;
            }

            return null;
        }

        private static string GetFileName(string documentName)
        {
            // NOTE: keep consistent with the client-side code!
            var name = new StringBuilder(documentName.Length);
            for (var i = 0; i < documentName.Length; i++)
            {
                var c = documentName[i];
                // Keeps only ASCII letters, digits, ()[],_-. and space; for example "Q3/Sales*?"
                // becomes "Q3Sales.pdf", and a name with nothing left becomes "output.pdf".
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || (c == '(' || c == ')' || c == '[' || c == ']' || c == ',' || c == '_' || c == '-' || c == ' ' || c == '.'))
                {
                    name.Append(c);
                }
            }

            var str = name.ToString().Trim();
            if (str == "")
            {
                str = "output";
            }

            return $"{str}.pdf";
        }

        public void EmailReportPdf(string address, string subject, string body, string documentName, byte[] data)
        {
            // The caller does not wait for this task, and send errors are only logged by the email
            // sender.
            Task.Factory.StartNew(() =>
            {
                // The stream can be disposed on leaving this block because Send completes the SMTP
                // transfer synchronously.
                using (var stream = new MemoryStream(data))
                {
                    var attachment = new EmailAttachment(GetFileName(documentName), "application/pdf", stream);
                    Email.Send(address, subject, body, attachment);
                }
            });
        }

        private class ReportData
        {
            public ReportData(string name, byte[] data)
            {
                Name = name;
                Data = data;
            }

            public string Name
            {
                get;
            }

            public byte[] Data
            {
                get;
            }
        }

        private ConcurrentDictionary<IUser, ReportData> reports = new ConcurrentDictionary<IUser, ReportData>();
    }
}

/*
 * Drives the server's report output through the shared host's container and checks what comes out.
 * The e-mail test rewrites server.config to point at a loopback listener, answers it as a minimal
 * SMTP server and restores the config afterwards. The print tests open a port at a fixed address,
 * push escape-coded streams through ServerInterop.Print and read the saved PDFs back with
 * PdfSharp. The web test prints on a port opened for a logged-in user and fetches the PDF through
 * that user's client endpoints.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using CalvaTra.Server;
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.IO;
using LegacyServerHost;
using Xunit;

namespace CalvaTra.Legacy.Tests
{
    /// <summary>E-mailing a report and a print port's stream saved as PDF or sent to a web user's browser client.</summary>
    [Collection("Host")]
    public class ReportOutputTests
    {
        /// <summary>
        /// One HostFixture is shared by every class in the "Host" collection, so config edits and
        /// ports opened here must be undone in finally blocks.
        /// </summary>
        private readonly HostFixture host;

        public ReportOutputTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public async Task ReportPdfIsMailedThroughTheConfiguredSmtpServer()
        {
            // Port 0 lets the OS pick a free port, which the config rewrite then reads back from
            // LocalEndpoint.
            var smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            var config = Path.Combine(host.Directory, "server.config");
            var original = File.ReadAllText(config);
            // The three keys are spliced in before the closing appSettings tag, so the config must
            // contain that tag or nothing changes.
            File.WriteAllText(config, original.Replace("</appSettings>",
                $"<add key=\"emailSmtpUri\" value=\"smtp://127.0.0.1:{((IPEndPoint)smtp.LocalEndpoint).Port}\" /><add key=\"emailSmtpSsl\" value=\"false\" /><add key=\"emailFrom\" value=\"server@example.com\" /></appSettings>"));
            // Refreshing the section makes ConfigurationManager re-read the edited file on its
            // next access instead of serving cached settings.
            ConfigurationManager.RefreshSection("appSettings");
            try
            {
                host.Host.Container.GetExportedValue<IReportOutput>().EmailReportPdf("buyer@example.com", "Your invoice", "Attached.", "Invoice 12", Encoding.ASCII.GetBytes("%PDF-1.4 test"));

                // The connection is accepted after the send call, within 30 seconds; WaitAsync
                // throws a TimeoutException if none arrives.
                using var connection = await smtp.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(30));
                var stream = connection.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                var message = new StringBuilder();
                // An SMTP client waits for the 220 greeting before it sends any command.
                await writer.WriteLineAsync("220 localhost");
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    // After DATA, every line up to the lone "." is the message itself, which is
                    // collected for the assertions.
                    if (line.StartsWith("DATA"))
                    {
                        await writer.WriteLineAsync("354 go on");
                        while ((line = await reader.ReadLineAsync()) != ".") message.AppendLine(line);
                        // Any other command, such as the greeting or a sender or recipient line,
                        // simply gets 250.
                        await writer.WriteLineAsync("250 taken");
                    }
                    else if (line.StartsWith("QUIT")) { await writer.WriteLineAsync("221 bye"); break; }
                    else await writer.WriteLineAsync("250 ok");
                }

                var mail = message.ToString();
                Assert.Contains("To: buyer@example.com", mail);
                Assert.Contains("Your invoice", mail);
                // The report title with .pdf appended must appear in the message as the attachment
                // name.
                Assert.Contains("Invoice 12.pdf", mail);
            }
            finally
            {
                // Restore the file and refresh again so later tests in the collection see the
                // original settings.
                File.WriteAllText(config, original);
                ConfigurationManager.RefreshSection("appSettings");
                smtp.Stop();
            }
        }

        [Fact]
        public void PrintedStreamIsSavedAsAPdfInTheWorkingFolderUnderItsNameWithAPagePerFormFeed()
        {
            var ports = host.Host.Container.GetExportedValue<Ports>();
            // Each test uses its own port address so ports opened by different tests never share
            // one.
            var address = new IntPtr(0x5150);
            // The first name is the one a stream gets when it carries no name of its own.
            var saved = new[] { "SOLMEREN Accounting.pdf", "Invoice 12.pdf", "Memo 1.pdf", "Memo 2.pdf", "Memo 3.pdf" }.Select(name => Path.Combine(Directory.GetCurrentDirectory(), name)).ToArray();
            // Deleting the files first keeps leftovers from an earlier run from satisfying the
            // page counts.
            Array.ForEach(saved, File.Delete);
            ports.Init(null, address);
            try
            {
                // This stream sets no name, so it is saved under the default file name.
                ServerInterop.Print(address, Encoding.ASCII.GetBytes("\u001bP#Hello report\r\n\u001bPD"));
                ServerInterop.Print(address, Encoding.ASCII.GetBytes("\u001bPNInvoice 12\rPage one\r\n\fPage two\r\n\u001bPD"));
                // A stream may also start with text, after a save or on a fresh port with a line end.
                ServerInterop.Print(address, Encoding.ASCII.GetBytes("Opening line\r\n\u001bPNMemo 1\r\u001bPD"));
                // The text and form feed come before the name command, yet still give Memo 2 its
                // two pages.
                ServerInterop.Print(address, Encoding.ASCII.GetBytes("Page one\r\n\fPage two\r\n\u001bPNMemo 2\r\u001bPD"));
                // Initialising the port again starts it fresh, so Memo 3's stream opens with a
                // line end.
                ports.Init(null, address);
                ServerInterop.Print(address, Encoding.ASCII.GetBytes("\r\nAfter a blank line\r\n\u001bPNMemo 3\r\u001bPD"));

                // Expected page counts in the order of saved: one page, plus one more for each
                // form feed.
                Assert.Equal(new[] { 1, 2, 1, 2, 1 }, saved.Select(path =>
                {
                    using var document = PdfSharp.Pdf.IO.PdfReader.Open(path, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                    return document.PageCount;
                }));
            }
            finally
            {
                // Stopping the port releases it even when an assertion fails.
                ports.Stop(address);
                Array.ForEach(saved, File.Delete);
            }
        }

        [Fact]
        public void TextAfterACommandGoesOnAfterTheTextBeforeIt()
        {
            var ports = host.Host.Container.GetExportedValue<Ports>();
            var address = new IntPtr(0x5156);
            var saved = Path.Combine(Directory.GetCurrentDirectory(), "Memo 4.pdf");
            File.Delete(saved);
            ports.Init(null, address);
            try
            {
                ServerInterop.Print(address, Encoding.ASCII.GetBytes("\u001bP#Name: \u001bPJBob\r\n\u001bPNMemo 4\r\u001bPD"));

                using var document = PdfSharp.Pdf.IO.PdfReader.Open(saved, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
                // Collects the x operand of each Td text-position operator on the first page, in
                // content order.
                var moves = PdfSharp.Pdf.Content.ContentReader.ReadContent(document.Pages[0]).OfType<PdfSharp.Pdf.Content.Objects.COperator>()
                    .Where(op => op.OpCode.Name == "Td").Select(op => double.Parse(op.Operands[0].ToString(), System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                // "Bob" is moved right by the width of "Name: ", six characters at 10 cpi (43.2 points)
                Assert.InRange(moves[1], 40, 46);
            }
            finally
            {
                ports.Stop(address);
                File.Delete(saved);
            }
        }

        [Fact]
        public async Task WebUsersPrintGoesToItsBrowserClient()
        {
            // Login returns the browser client's id and the server user number used below.
            var login = await host.Client.Login("bob", "hunter2");
            var id = (string)login["id"];
            var user = host.Host.Users.GetUser((int)login["user"]);
            var address = new IntPtr(0x5152);
            // Init runs as the web user, so the port and its output belong to that user's browser
            // client.
            host.Host.Invoke(user, "Ports", "Init", new object[] { address });
            try
            {
                ServerInterop.Print(address, Encoding.ASCII.GetBytes("\u001bP#Pick list\r\n\u001bPD"));

                // Waits until the client's polled output holds a pdf command, whose data is the
                // saved file name.
                var output = await host.Client.PollUntil(id, o => o.IsCommand("pdf"));
                Assert.Contains(output, o => o.IsCommand("pdf") && (string)o["data"] == "SOLMEREN Accounting.pdf");
                // The file name is URL-escaped because it contains a space.
                var pdf = await host.Client.GetAsync($"client/{id}/reports/{Uri.EscapeDataString("SOLMEREN Accounting.pdf")}");
                // A PDF file starts with the %PDF marker.
                Assert.StartsWith("%PDF", Encoding.ASCII.GetString(await pdf.Content.ReadAsByteArrayAsync()));
            }
            finally
            {
                // Stop is invoked as the same user that opened the port.
                host.Host.Invoke(user, "Ports", "Stop", new object[] { address });
            }
        }
    }
}

/*
 * Downloads a PDF into the working directory, named after the URL's last path segment. It prints
 * the file with the given printer, copy count, duplex mode and orientation, then deletes it
 * whether or not printing succeeded. Any failure only appends its message to error_log.txt.
 */
using Spire.Pdf;
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace CalvaTra.Client.Web
{
    public static class Downloads
    {
        public static void DownloadAndPrint(String url, String deviceName, String copies, String duplex, String orientation)
        {
            String filepath = String.Empty;

            try
            {
                // This setting is process-wide, so it also limits other HTTP calls in the
                // application to TLS 1.1 and 1.2.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls11;

                filepath = url.Split('/').Last();

                using (var client = new WebClient())
                {
                    client.DownloadFile(url, filepath);
                }

                PdfDocument pdf = new PdfDocument();

                pdf.LoadFromFile(filepath);
                pdf.PrinterName = deviceName;

                pdf.PrintDocument.PrinterSettings.Copies = Convert.ToInt16(copies);
                // Duplex is the numeric enum value, for example "2" for Vertical, whereas
                // orientation "2" selects landscape and any other value gives portrait.
                pdf.PrintDocument.PrinterSettings.Duplex = (System.Drawing.Printing.Duplex)Convert.ToInt32(duplex);

                pdf.PrintDocument.DefaultPageSettings.Landscape = (orientation == "2");

                pdf.PrintDocument.Print();
            }
            catch (Exception ex)
            {
                File.AppendAllText("error_log.txt", ex.Message);
            }
            finally
            {
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
            }
        }
    }
}

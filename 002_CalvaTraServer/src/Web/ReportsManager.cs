/*
 * Requests report tokens and prints reports. GetReportToken checks its inputs, maps the first
 * letter of the output code to pdf, screen, csv or rest, and posts that with the report id,
 * parameters and username; an M code followed by more text also sends the rest of the code as a
 * print channel id. PrintReport calls Tokens.GetToken before posting a print request with the
 * report id and parameters.
 */
using System;
using System.Linq;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class ReportsManager : AuthedRedirects
    {
        public void GetReportToken(IUser user, string username, string cramReportId, string parameters, string output)
        {
            // Whitespace-only values are rejected like empty ones; parameters is never checked and
            // is sent as given.
            if (string.IsNullOrWhiteSpace(username))
                throw new ArgumentException("Username parameter must not be empty.");
            if (string.IsNullOrWhiteSpace(cramReportId))
                throw new ArgumentException("CramReportId parameter must not be empty.");
            if (string.IsNullOrWhiteSpace(output))
                throw new ArgumentException("Output parameter must not be empty.");

            // The raw code is kept because output is overwritten by the switch, while the print
            // channel id is read from the original.
            string requestedOutput = output;

            // Only the first character decides, case-insensitively: "xlsx" gives csv, "M7" gives
            // rest, and an unlisted letter such as "Z" falls to screen.
            switch (output.Substring(0, 1).ToUpper())
            {
                case "A":
                    output = "pdf";
                    break;
                case "B":
                case "H":
                case "S":
                    output = "screen";
                    break;
                case "C":
                case "D":
                case "T":
                case "X":
                    output = "csv";
                    break;
                case "M":
                    output = "rest";
                    break;
                default:
                    output = "screen";
                    break;
            }

            Request newRequest = CreateNewRequest(user, "/api/authedredirects/reportToken");
            // For "M12" the body gets printChannelId "12"; a lone "M" sends no channel id.
            if (requestedOutput.First() == 'M' && requestedOutput.Length > 1) newRequest.SetProperty("body.printChannelId", requestedOutput.Substring(1));
            newRequest.SetProperty("body.cramReportId", cramReportId);
            newRequest.SetProperty("body.output", output);
            newRequest.SetProperty("body.parameters", parameters);
            newRequest.SetProperty("body.username", username);
            newRequest.Send("POST", "body");
        }

        public void PrintReport(IUser user, string cramReportId, string parameters)
        {
            if (string.IsNullOrWhiteSpace(cramReportId))
                throw new ArgumentException("CramReportId parameter must not be empty.");

            Tokens.GetToken();

            Request newRequest = CreateNewRequest(user, "/api/reports/print");
            newRequest.SetProperty("body.cramReportId", cramReportId);
            newRequest.SetProperty("body.parameters", parameters);
            newRequest.Send("POST", "body");
        }
    }
}

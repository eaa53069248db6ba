/*
 * Starts LegacyServerHost.dll as a separate dotnet process, in a temporary directory that holds
 * only a minimal server.config, with the argument list shown. The test expects the process to exit
 * with code 2 after printing an "Authorization Code: [...]" line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace CalvaTra.Legacy.Tests
{
    public class HostProgramTests
    {
        [Fact]
        public void StartAsTheCoreServerDoesEndsInTheAuthorizationRequest()
        {
            var directory = Path.Combine(Path.GetTempPath(), "calvatra-host-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            // The config gives server number 2 and httpPort 0, and nothing else.
            File.WriteAllText(Path.Combine(directory, "server.config"), "<configuration><appSettings><add key=\"legacyServerNumber\" value=\"2\" /><add key=\"httpPort\" value=\"0\" /></appSettings></configuration>");
            try
            {
                // the arguments of the core server's ServerService.GetStartInfo
                var start = new ProcessStartInfo("dotnet") { WorkingDirectory = directory, RedirectStandardOutput = true, UseShellExecute = false };
                foreach (var argument in new[] { Path.Combine(AppContext.BaseDirectory, "LegacyServerHost.dll"), "--fmt", "server.fmt", "--par", "server.par", "--dll", Path.Combine(AppContext.BaseDirectory, "CalvaTra.Server.dll"), "--semaphore", "solmeren_server_2", "--port", "4500" })
                    start.ArgumentList.Add(argument);

                using (var process = Process.Start(start))
                {
                    // All of standard output is read before the wait, so a full output pipe cannot
                    // stall the child while the test waits for it to exit.
                    var output = process.StandardOutput.ReadToEnd();
                    Assert.True(process.WaitForExit(30000));

                    Assert.Equal(2, process.ExitCode);
                    // Carriage returns are removed, so with Multiline the $ anchor matches at each
                    // line end, whatever the line endings. The code in brackets may hold only
                    // letters and digits.
                    Assert.Matches(new Regex(@"^Authorization Code: \[([A-Z0-9a-z]+)\]$", RegexOptions.Multiline), output.Replace("\r", ""));
                }
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }
    }
}

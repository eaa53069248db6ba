/*
 * Finds the PostgreSQL command-line tools from configuration and runs them as child processes.
 * GetPostgresBinPath reads "Paths:Postgres" and anchors a relative path at the application base
 * directory; PSQL and PgDump add the platform's file name. ExecutePSQL starts psql, pg_dump or a
 * given executable, blocks until it exits, and returns whether the exit code was zero along with
 * its captured stdout and stderr text.
 */
using Microsoft.Extensions.Configuration;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace CalvaTra.Server.Core.Services
{
    public class PsqlService
    {
        private readonly IConfiguration configuration;

        public PsqlService(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Windows needs the ".exe" suffix; other platforms use the bare name.
        /// </summary>
        public string PSQL => Path.Combine(GetPostgresBinPath(), RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "psql.exe" : "psql");

        public string PgDump => Path.Combine(GetPostgresBinPath(), RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "pg_dump.exe" : "pg_dump");

        public string BaseDirectory => AppDomain.CurrentDomain.BaseDirectory;

        public string GetPostgresBinPath()
        {
            var postgresPath = configuration.GetSection("Paths:Postgres").Value;
            if (!Path.IsPathRooted(postgresPath))
            {
                // A relative setting such as "pgsql/bin" is resolved under the application's base
                // directory, not the working directory.
                postgresPath = Path.Combine(BaseDirectory, postgresPath);
            }

            return postgresPath;
        }

        public (bool, string) ExecutePSQL(string psql_args, DataReceivedEventHandler outputHandler = null, bool pgDump = false, string exe = null, bool log = false)
        {
            StringBuilder psqlOutput = new();
            Process process = new()
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = string.IsNullOrEmpty(exe) ? (pgDump ? PgDump : PSQL) : exe,
                    Arguments = psql_args,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false
                }
            };

            // The caller's handler is attached only when log is true; otherwise it is never
            // called.
            if (log)
            {
                process.OutputDataReceived += outputHandler;
                process.ErrorDataReceived += outputHandler;
            }

            // The lock is needed because stdout and stderr events can fire on different threads.
            // Lines from both streams interleave in arrival order, and the null Data sent at each
            // stream's end adds an empty line.
            process.OutputDataReceived += (e, a) => { lock (psqlOutput) psqlOutput.AppendLine(a.Data); };
            process.ErrorDataReceived += (e, a) => { lock (psqlOutput) psqlOutput.AppendLine(a.Data); };

            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // The parameterless WaitForExit also waits for the redirected streams to reach end of
            // file, so the buffer is complete before it is read below.
            process.WaitForExit();

            return (process.ExitCode == 0, psqlOutput.ToString());
        }
    }
}

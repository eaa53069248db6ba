// Stand-in for the native host of the plug-in server (the CRAM runtime program that the core
// server's ServerService starts with --fmt --par --dll --semaphore --port). It reads server.config
// in its working folder and performs the online authorization, which here always refuses: it
// prints the authorization code and exits with code 2, as the native host does while it waits for
// an authorization. The composition and start of the plug-ins lie behind that check (PlugInHost).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;

namespace LegacyServerHost
{
    public static class Program
    {
        public const int AuthorizationRequiredExitCode = 2;

        public static int Main(string[] args)
        {
            var arguments = ParseArguments(args);
            if (arguments == null)
            {
                Console.Error.WriteLine("Usage: LegacyServerHost --fmt <file> --par <file> --dll <file> --semaphore <name> --port <number>");
                return 1;
            }

            var directory = Environment.CurrentDirectory;
            var config = ReadConfig(Path.Combine(directory, "server.config"));
            if (config == null)
            {
                Console.Error.WriteLine("Cannot read server.config in " + directory);
                return 1;
            }

            if (!OnlineAuthorization.Authorize(config))
                return AuthorizationRequiredExitCode;

            var dll = Path.GetFullPath(arguments["--dll"], directory);
            using (var host = new PlugInHost(directory, Path.GetDirectoryName(dll), PlugInHost.DefaultTables, PlugInHost.DefaultTimeshareUsers))
            {
                host.Start();
                WaitForStop(arguments["--semaphore"]);
            }
            return 0;
        }

        /// <summary>
        /// The five named arguments, each with a value; null when one is missing or unknown.
        /// </summary>
        public static Dictionary<string, string> ParseArguments(string[] args)
        {
            var names = new[] { "--fmt", "--par", "--dll", "--semaphore", "--port" };
            var result = new Dictionary<string, string>();
            for (var i = 0; i < args.Length; i += 2)
            {
                if (Array.IndexOf(names, args[i]) < 0 || i + 1 >= args.Length)
                    return null;
                result[args[i]] = args[i + 1];
            }
            foreach (var name in names)
                if (!result.ContainsKey(name))
                    return null;
            if (!int.TryParse(result["--port"], out _))
                return null;
            return result;
        }

        /// <summary>
        /// The appSettings of server.config; null when the file is missing or unreadable.
        /// </summary>
        public static Dictionary<string, string> ReadConfig(string path)
        {
            if (!File.Exists(path))
                return null;
            try
            {
                var document = new XmlDocument();
                document.Load(path);
                var settings = new Dictionary<string, string>();
                foreach (XmlElement add in document.SelectNodes("/configuration/appSettings/add"))
                    settings[add.GetAttribute("key")] = add.GetAttribute("value");
                return settings;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        private static void WaitForStop(string semaphoreName)
        {
            using (var stop = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
                {
                    if (OperatingSystem.IsWindows())
                    {
                        using (var semaphore = new Semaphore(0, 1, semaphoreName))
                            WaitHandle.WaitAny(new[] { semaphore, stop.WaitHandle });
                    }
                    else
                        stop.Wait();
                }
            }
        }
    }
}

/*
 * Pings the host given to StartServerPing once a second and logs an Info event with the user
 * number, a GUID id, a timestamp, the ping status and, on success, the round-trip time. Host and
 * user number are static fields set before the timer starts, so every tick reads the same values.
 */
using NLog;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Timers;

namespace CalvaTra.Client.Diagnostics
{
    public static class Network
    {
        private static readonly Timer timer = new Timer(1000);

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private static int userNumber;

        private static string hostname;

        public static void StartServerPing(int userNumber, string hostname)
        {
            Network.userNumber = userNumber;
            Network.hostname = hostname;

            timer.Elapsed += new ElapsedEventHandler((o,s) => Task.Factory.StartNew(()=>OnTimerElapsed(o,s)));

            timer.Start();
        }

        private static void OnTimerElapsed(object o, ElapsedEventArgs s)
        {
            LogEventInfo logEvent = new LogEventInfo(LogLevel.Info, logger.Name, "");

            logEvent.Properties["id"] = Guid.NewGuid().ToString();
            logEvent.Properties["userNumber"] = userNumber;
            logEvent.Properties["msgType"] = "ServerPing";
            logEvent.Properties["startTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            try
            {
                Ping pingSender = new Ping();

                // Send blocks this task until a reply or a timeout. An unreachable host still
                // returns a reply with a non-success status, while failures such as an
                // unresolvable name throw.
                PingReply reply = pingSender.Send(hostname);

                if(reply != null && reply.Status == IPStatus.Success)
                {
                    // RoundtripTime is in milliseconds and is recorded only for successful
                    // replies; other statuses leave this property unset.
                    logEvent.Properties["responseTime"] = reply.RoundtripTime;
                }

                logEvent.Properties["status"] = reply?.Status;
                logEvent.Message = String.Format("Ping to {0} [{1}] status: {2}", hostname, reply?.Address?.ToString(), reply?.Status);
            }
            catch(Exception ex)
            {
                // Go to the innermost exception
                while(ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }

                // After the loop, ex is the root cause, for example a socket error wrapped in a
                // PingException, so that message is the one logged with status Error.
                logEvent.Properties["status"] = "Error";
                logEvent.Message = "Ping to " + hostname + " threw error: " + ex.Message;
            }

            logger.Log(logEvent);
        }
    }
}

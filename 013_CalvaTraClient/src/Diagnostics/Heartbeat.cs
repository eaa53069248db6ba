/*
 * Logs an Info heartbeat event every second with the user number given to StartHeartbeat, a fresh
 * GUID id and a millisecond local timestamp. The timer and user number are static, so all callers
 * share one schedule.
 */
using NLog;
using System;
using System.Threading.Tasks;
using System.Timers;

namespace CalvaTra.Client.Diagnostics
{
    public static class Heartbeat
	{
        private static readonly Timer timer = new Timer(1000);

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private static int userNumber;

        public static void StartHeartbeat(int userNumber)
        {
            Heartbeat.userNumber = userNumber;

            // Each tick hands the logging to a thread-pool task, so the timer callback returns at
            // once.
            timer.Elapsed += new ElapsedEventHandler((o, s) => Task.Factory.StartNew(() => OnTimerElapsed(o, s)));

            timer.Start();
        }

        private static void OnTimerElapsed(object o, ElapsedEventArgs s)
        {
            LogEventInfo logEvent = new LogEventInfo(LogLevel.Info, logger.Name, "");

            logEvent.Properties["id"] = Guid.NewGuid().ToString();
            logEvent.Properties["userNumber"] = userNumber;
            logEvent.Properties["msgType"] = "Heartbeat";
            logEvent.Properties["startTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            logger.Log(logEvent);
        }
    }
}

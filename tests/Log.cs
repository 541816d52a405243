using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace PrintQueueMonitor.Tests
{
    /// <summary>
    /// Where EventLogger writes in the tests: the day's file in the base directory, and Mono's
    /// file-backed event log in a folder of the tests' own.
    /// </summary>
    static class Log
    {
        private static readonly string EventLogFolder = Path.Combine(Path.GetTempPath(), "PrintQueueMonitor.Tests.eventlog");

        public static string DayFile
        {
            get { return AppDomain.CurrentDomain.BaseDirectory + @"\" + DateTime.Now.ToString("yyyyMMdd") + "BRIRENEXPrintQueueMonitorLog.txt"; }
        }

        /// <summary>
        /// Sets the Debug level and starts from no day's file and an empty event log.
        /// </summary>
        public static void Use(EventLogger.LoggingLevel level)
        {
            Properties.Settings.Default["Debug"] = (int)level;
            if (File.Exists(DayFile))
            {
                File.Delete(DayFile);
            }
            if (Directory.Exists(EventLogFolder))
            {
                Directory.Delete(EventLogFolder, true);
            }
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + EventLogFolder);
        }

        public static string DayFileText()
        {
            return File.Exists(DayFile) ? File.ReadAllText(DayFile) : "";
        }

        public static EventLogEntry[] Events()
        {
            if (!Directory.Exists(EventLogFolder))
            {
                return new EventLogEntry[0];
            }
            return new EventLog("Application").Entries.Cast<EventLogEntry>().ToArray();
        }
    }
}

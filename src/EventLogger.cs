/*
 * Writes a diagnostic message either to the Windows event log or to a daily text file beside the
 * program, depending on the integer Debug setting read as a LoggingLevel. Callers pass the levels
 * at which their message matters, so a message is written only when the current setting is one of
 * them. If the file cannot be written, the message goes to the event log instead. Every exception
 * raised during writing is discarded.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace PrintQueueMonitor
{
    class EventLogger
    {
        /// <summary>
        /// Values must match the integers stored in the Debug setting, whose default of 4 selects
        /// verboseToFile.
        /// </summary>
        public enum LoggingLevel
        {
            /// <summary>
            /// off has no case in the switch below, so nothing is written at this level even if a
            /// caller lists it.
            /// </summary>
            off = 0,
            minimalToEventLog = 1,
            minimalToFile = 2,
            verboseToEventLog = 3,
            verboseToFile = 4
        }
        public static void WriteLog(string strLogText, LoggingLevel[] applicableLevels, EventLogEntryType EntryType)
        {
            // Debug is read twice, so the check and the switch agree within one call only while
            // the setting is unchanged.
            if (applicableLevels.Contains((LoggingLevel)Properties.Settings.Default.Debug)) //Debug is magic text
            {
                try
                {
                    switch ((LoggingLevel)Properties.Settings.Default.Debug)
                    {
                        case LoggingLevel.minimalToEventLog:
                        case LoggingLevel.verboseToEventLog:
                            try
                            {
                                // Any failure here, such as an unusable event source, is swallowed
                                // and the message is lost.
                                var oEventLog = new EventLog();
                                oEventLog.Source = "BRIRENEXPrintQueueMonitor";
                                oEventLog.WriteEntry(strLogText, EntryType);
                            }
                            catch (Exception)
                            {
                            }
                            break;
                        case LoggingLevel.minimalToFile:
                        case LoggingLevel.verboseToFile:
                            try
                            {
                                // The name begins with yyyyMMdd, so each calendar day gets its own
                                // file, and the true argument appends to it rather than
                                // overwriting.
                                using (StreamWriter writer = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + @"\" + DateTime.Now.ToString("yyyyMMdd") + "BRIRENEXPrintQueueMonitorLog.txt", true))
                                {
                                    writer.WriteLine("<<<<<<" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ">>>>>>" + "\r\n" + strLogText + "\r\n");
                                }
                            }
                            catch (Exception)
                            {
                                // When the file write fails, the same text and entry type go to
                                // the event log, so nothing is written to disk for that message.
                                try
                                {
                                    var oEventLog = new EventLog();
                                    oEventLog.Source = "BRIRENEXPrintQueueMonitor";
                                    oEventLog.WriteEntry(strLogText, EntryType);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

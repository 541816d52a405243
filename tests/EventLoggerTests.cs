/*
 * Checks how EventLogger.WriteLog routes a message by the Debug setting. Each test sets a level
 * with Log.Use, which also clears the day's file and the event log, then writes and inspects both
 * targets. A message is expected to land only where the set level is among the levels the caller
 * passes: the event-log levels add one entry, the file levels append to the day's file, and off
 * writes nowhere. The last test blocks the day's file with a folder to check that the entry then
 * goes to the event log.
 */
using System.Diagnostics;
using System.IO;
using Xunit;
using static PrintQueueMonitor.EventLogger.LoggingLevel;

namespace PrintQueueMonitor.Tests
{
    public class EventLoggerTests
    {
        /// <summary>
        /// AllLevels includes off, so the first test shows that off is left out by the setting
        /// itself and not by the caller's list.
        /// </summary>
        private static readonly EventLogger.LoggingLevel[] AllLevels = { off, minimalToEventLog, minimalToFile, verboseToEventLog, verboseToFile };
        private static readonly EventLogger.LoggingLevel[] VerboseLevels = { verboseToEventLog, verboseToFile };

        [Fact]
        public void OffWritesNothingEvenWhereTheCallerListsIt()
        {
            Log.Use(off);

            EventLogger.WriteLog("nothing", AllLevels, EventLogEntryType.Information);

            Assert.Equal("", Log.DayFileText());
            Assert.Empty(Log.Events());
        }

        [Fact]
        public void MessageIsNotWrittenAtALevelItLeavesOut()
        {
            Log.Use(minimalToFile);

            EventLogger.WriteLog("a status line", VerboseLevels, EventLogEntryType.Information);

            Assert.Equal("", Log.DayFileText());
            Assert.Empty(Log.Events());
        }

        [Fact]
        public void EventLogLevelWritesAnEntryWithTheSourceAndType()
        {
            Log.Use(minimalToEventLog);

            EventLogger.WriteLog("to the event log", AllLevels, EventLogEntryType.Warning);

            var entry = Assert.Single(Log.Events());
            Assert.Equal("BRIRENEXPrintQueueMonitor", entry.Source);
            Assert.Equal(EventLogEntryType.Warning, entry.EntryType);
            Assert.Equal("to the event log", entry.Message);
            Assert.Equal("", Log.DayFileText());
        }

        [Fact]
        public void FileLevelAppendsToTheDaysFile()
        {
            Log.Use(verboseToFile);

            EventLogger.WriteLog("first entry", AllLevels, EventLogEntryType.Information);
            EventLogger.WriteLog("second entry", AllLevels, EventLogEntryType.Information);

            var text = Log.DayFileText();
            // The range from 0 up to the second index fails if either text is missing, since
            // IndexOf gives -1, and otherwise proves the first entry comes before the second.
            Assert.InRange(text.IndexOf("first entry"), 0, text.IndexOf("second entry"));
            Assert.Empty(Log.Events());
        }

        [Fact]
        public void FolderWhereTheDaysFileShouldBeSendsTheEntryToTheEventLog()
        {
            Log.Use(minimalToFile);
            // A directory at the day's file path makes the file write fail.
            Directory.CreateDirectory(Log.DayFile);
            try
            {
                EventLogger.WriteLog("kept in the event log", AllLevels, EventLogEntryType.Error);

                var entry = Assert.Single(Log.Events());
                Assert.Equal("kept in the event log", entry.Message);
                Assert.Equal(EventLogEntryType.Error, entry.EntryType);
            }
            finally
            {
                // Log.Use only deletes the day's file when File.Exists finds a file, which is
                // false for a directory, so the folder must be removed here or later tests would
                // inherit it.
                Directory.Delete(Log.DayFile);
            }
        }
    }
}

/*
 * Drives Service1 through reflection against the stub spool. Each test points PRINT_SPOOL at a
 * fresh random temp folder and logs verbosely to the day's file, builds queue folders and job
 * files with Job, then either starts the service or fires one timer pass with Tick. Assertions
 * read the day's file, the job files and the static _timer, and SpoolHandle.Open checks that every
 * server, queue and collection opened in a pass was disposed. Since the timer, settings and
 * environment variables are process-wide, parallel runs are disabled and Dispose stops the timer
 * and deletes the spool.
 */
using System;
using System.IO;
using System.Printing;
using System.Reflection;
using System.Timers;
using Xunit;

// The tests share the service's timer, the settings and environment variables.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrintQueueMonitor.Tests
{
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// A subclass is the way to reach the protected OnStart.
        /// </summary>
        private class StartableService : Service1
        {
            public void Start()
            {
                OnStart(new string[0]);
            }
        }

        /// <summary>
        /// The timer is a private static field, read once and shared by every test instance.
        /// </summary>
        private static readonly Timer ServiceTimer = (Timer)typeof(Service1).GetField("_timer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        /// <summary>
        /// The folder is created only when Job first runs, so a test that adds no jobs leaves
        /// PRINT_SPOOL naming a folder that does not exist.
        /// </summary>
        private readonly string _spool = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ServiceTests()
        {
            Log.Use(EventLogger.LoggingLevel.verboseToFile);
            Environment.SetEnvironmentVariable("PRINT_SPOOL", _spool);
        }

        public void Dispose()
        {
            ServiceTimer.Stop();
            if (Directory.Exists(_spool))
            {
                Directory.Delete(_spool, true);
            }
        }

        private static void Tick()
        {
            // Exceptions escaping the pass would arrive wrapped in TargetInvocationException and
            // fail the test.
            typeof(Service1).GetMethod("OnTimedEvent", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, null });
        }

        private string Job(string queue, string id, string status)
        {
            Directory.CreateDirectory(Path.Combine(_spool, queue));
            var file = Path.Combine(_spool, queue, id);
            File.WriteAllText(file, status);
            return file;
        }

        [Fact]
        public void StartLogsAndRunsTheTimerEveryTenSeconds()
        {
            new StartableService().Start();

            Assert.Contains("Starting to monitor for Print Documents in an erroneous state...", Log.DayFileText());
            Assert.True(ServiceTimer.Enabled);
            Assert.Equal(10000, ServiceTimer.Interval);
        }

        [Fact]
        public void TickCancelsTheJobsInErrorAndReportsTheOthers()
        {
            var failed = Job("Office", "1", "Error");
            var printing = Job("Office", "2", "Printing");
            // "Error, Paused" parses to both flags, so IsInError is true and job 7 is cancelled,
            // while plain "Paused" is kept.
            var failedAndPaused = Job("Lab", "7", "Error, Paused");
            var paused = Job("Lab", "8", "Paused");

            Tick();

            Assert.False(File.Exists(failed));
            Assert.False(File.Exists(failedAndPaused));
            Assert.True(File.Exists(printing));
            Assert.True(File.Exists(paused));
            var log = Log.DayFileText();
            Assert.Contains("Job with ID 1 in print queue Office is in an error state. Attempting to delete...", log);
            Assert.Contains("Job with ID 7 in print queue Lab is in an error state. Attempting to delete...", log);
            Assert.Contains("Job with ID 2 in print queue Office has a status of Printing", log);
            Assert.Contains("Job with ID 8 in print queue Lab has a status of Paused", log);
            Assert.Equal(0, SpoolHandle.Open);
        }

        [Fact]
        public void FailedPassLogsTheErrorAndStartsTheTimerAgain()
        {
            // With no spool folder, Directory.GetDirectories throws inside GetPrintQueues.
            Tick();

            Assert.Contains("Error: ", Log.DayFileText());
            Assert.True(ServiceTimer.Enabled);
            // The server is counted when constructed, so 0 here holds only if it is disposed even
            // though the pass failed.
            Assert.Equal(0, SpoolHandle.Open);
        }
    }
}

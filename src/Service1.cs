/*
 * Runs as a Windows service that checks every local print queue about every ten seconds and
 * cancels any job reported as in error. OnStart logs a message, attaches OnTimedEvent to a shared
 * static timer and starts it. Each tick stops the timer, walks the queues and their jobs, logs
 * what it finds through EventLogger, and restarts the timer in a finally block. As a result,
 * passes never overlap and the interval counts from the end of the previous pass.
 */
using System;
using System.Diagnostics;
using System.Printing;
using System.ServiceProcess;
using System.Timers;

namespace PrintQueueMonitor
{
    public partial class Service1 : ServiceBase
    {
        /// <summary>
        /// Static so that the static OnTimedEvent handler can stop and restart the same timer that
        /// OnStart configured.
        /// </summary>
        private static System.Timers.Timer _timer = new System.Timers.Timer();
        public Service1()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            EventLogger.WriteLog("Starting to monitor for Print Documents in an erroneous state...", new EventLogger.LoggingLevel[]{EventLogger.LoggingLevel.minimalToEventLog,
                                                                                                                                   EventLogger.LoggingLevel.minimalToFile, 
                                                                                                                                   EventLogger.LoggingLevel.verboseToEventLog, 
                                                                                                                                   EventLogger.LoggingLevel.verboseToFile }, EventLogEntryType.Information);
            _timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // For example, if a pass takes 3 seconds, the next one begins about 13 seconds after
            // the previous one started, because the timer is stopped while a pass runs.
            _timer.Interval = 10000; //every 10 seconds
            _timer.Start();
        }

        protected override void OnStop()
        {
        }

        private static void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on thread-pool threads, so without this stop a
            // slow pass could run alongside the next one.
            _timer.Stop();
            try
            {
                // The server, the queue collection, each queue and each job collection are
                // disposed at the end of every pass, and new ones are fetched on the next tick.
                using (var server = new LocalPrintServer())
                using (var printQueues = server.GetPrintQueues())
                {
                    foreach(var printQueue in printQueues)
                    {
                        using (printQueue)
                        {
                            // Refreshes the queue's cached properties before its jobs are read.
                            printQueue.Refresh();
                            using (var printJobs = printQueue.GetPrintJobInfoCollection())
                            {
                                foreach(var printJob in printJobs)
                                {
                                    // Jobs in error are logged at all four levels. Other jobs are
                                    // logged only at the verbose levels, so the minimal settings
                                    // record only errors, start-up and failures.
                                    if(printJob.IsInError)
                                    {
                                        EventLogger.WriteLog("Job with ID " + printJob.JobIdentifier.ToString() + " in print queue " + printQueue.Name + " is in an error state. Attempting to delete...", new EventLogger.LoggingLevel[]{EventLogger.LoggingLevel.minimalToEventLog,
                                                                                                                                                                                                                              EventLogger.LoggingLevel.minimalToFile,
                                                                                                                                                                                                                              EventLogger.LoggingLevel.verboseToEventLog,
                                                                                                                                                                                                                              EventLogger.LoggingLevel.verboseToFile }, EventLogEntryType.Warning);
                                        // An exception here, or anywhere in the loops, jumps to
                                        // the catch below and ends the whole pass. Queues not yet
                                        // visited wait for the next tick.
                                        printJob.Cancel();
                                    }
                                    else
                                    {
                                        EventLogger.WriteLog("Job with ID " + printJob.JobIdentifier.ToString() + " in print queue " + printQueue.Name + " has a status of " + printJob.JobStatus.ToString(), new EventLogger.LoggingLevel[]{EventLogger.LoggingLevel.verboseToEventLog,
                                                                                                                                                                                         EventLogger.LoggingLevel.verboseToFile}, EventLogEntryType.Information);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is recorded, with no stack trace.
                EventLogger.WriteLog("Error: " + ex.Message, new EventLogger.LoggingLevel[]{EventLogger.LoggingLevel.minimalToEventLog,
                                                                                                                                   EventLogger.LoggingLevel.minimalToFile,
                                                                                                                                   EventLogger.LoggingLevel.verboseToEventLog,
                                                                                                                                   EventLogger.LoggingLevel.verboseToFile }, EventLogEntryType.Error);
            }
            finally
            {
                // Runs after both success and failure, so a failed pass still schedules the next
                // one.
                _timer.Start();
            }
        }
    }
}

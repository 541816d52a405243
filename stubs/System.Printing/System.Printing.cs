// Stand-in for System.Printing, the Windows print spooler's assembly, which Mono lacks. It is no
// spooler: it reads the folder named by the environment variable PRINT_SPOOL, in which each folder is
// a print queue named by that folder, and each file in a queue is a job whose name is its id and whose
// text is its status as PrintJobStatus names ("Printing", "Error, Paused").
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Printing
{
    [Flags]
    public enum PrintJobStatus
    {
        None = 0,
        Error = 1,
        Paused = 2,
        Spooling = 4,
        Printing = 8,
        Printed = 16
    }

    public class LocalPrintServer
    {
        public IEnumerable<PrintQueue> GetPrintQueues()
        {
            return Directory.GetDirectories(Environment.GetEnvironmentVariable("PRINT_SPOOL")).Select(folder => new PrintQueue(folder)).ToList();
        }
    }

    public class PrintQueue
    {
        private readonly string _folder;
        private string[] _jobFiles;

        internal PrintQueue(string folder)
        {
            _folder = folder;
            Refresh();
        }

        public string Name
        {
            get { return Path.GetFileName(_folder); }
        }

        public void Refresh()
        {
            _jobFiles = Directory.GetFiles(_folder);
        }

        public IEnumerable<PrintSystemJobInfo> GetPrintJobInfoCollection()
        {
            return _jobFiles.Select(file => new PrintSystemJobInfo(file)).ToList();
        }
    }

    public class PrintSystemJobInfo
    {
        private readonly string _file;

        internal PrintSystemJobInfo(string file)
        {
            _file = file;
            JobIdentifier = int.Parse(Path.GetFileName(file));
            JobStatus = (PrintJobStatus)Enum.Parse(typeof(PrintJobStatus), File.ReadAllText(file).Trim());
        }

        public int JobIdentifier { get; private set; }

        public PrintJobStatus JobStatus { get; private set; }

        public bool IsInError
        {
            get { return (JobStatus & PrintJobStatus.Error) != 0; }
        }

        public void Cancel()
        {
            File.Delete(_file);
        }
    }
}

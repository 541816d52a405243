// Stand-in for System.Printing, the Windows print spooler's assembly, which Mono lacks. It is no
// spooler: it reads the folder named by the environment variable PRINT_SPOOL, in which each folder is
// a print queue named by that folder, and each file in a queue is a job whose name is its id and whose
// text is its status as PrintJobStatus names ("Printing", "Error, Paused"). The server, its queues and
// their collections each count as a handle held open until they are disposed.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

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

    /// <summary>
    /// Open counts the handles not yet disposed, as the spooler's would stay open.
    /// </summary>
    public abstract class SpoolHandle : IDisposable
    {
        public static int Open;
        private bool _disposed;

        protected SpoolHandle()
        {
            Interlocked.Increment(ref Open);
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                Interlocked.Decrement(ref Open);
            }
        }
    }

    public class SpoolCollection<T> : SpoolHandle, IEnumerable<T>
    {
        private readonly List<T> _items;

        internal SpoolCollection(IEnumerable<T> items)
        {
            _items = items.ToList();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class LocalPrintServer : SpoolHandle
    {
        public SpoolCollection<PrintQueue> GetPrintQueues()
        {
            return new SpoolCollection<PrintQueue>(Directory.GetDirectories(Environment.GetEnvironmentVariable("PRINT_SPOOL")).Select(folder => new PrintQueue(folder)));
        }
    }

    public class PrintQueue : SpoolHandle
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

        public SpoolCollection<PrintSystemJobInfo> GetPrintJobInfoCollection()
        {
            return new SpoolCollection<PrintSystemJobInfo>(_jobFiles.Select(file => new PrintSystemJobInfo(file)));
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

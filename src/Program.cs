using System.ServiceProcess;

namespace PrintQueueMonitor
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
            { 
                new Service1() 
            };
            // Blocks while the service control manager runs Service1, so it must start as a
            // service, not interactively.
            ServiceBase.Run(ServicesToRun);
        }
    }
}

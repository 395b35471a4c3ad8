using ElviRel.Helper;
using System.ServiceProcess;

namespace ElviRel
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            // Must run before anything calls LogMe, so the static logger already has its targets
            // when the first message is written.
            LogMe.InitializeLogConfigurations();

            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new ElviRel()
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}

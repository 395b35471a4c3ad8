/*
 * Installer found by the installation tools through RunInstaller. Besides the installers set up in
 * InitializeComponent, it starts the installed service right after installation, using the service
 * name from serviceInstaller1.
 */
using System.Configuration.Install;
using System.ServiceProcess;

namespace ElviRel
{
    [System.ComponentModel.RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
            this.AfterInstall += ServiceInstaller_AfterInstall;
        }

        private void ServiceInstaller_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            using (ServiceController serviceController = new ServiceController(this.serviceInstaller1.ServiceName))
            {
                serviceController.Start();
            }
        }
    }
}

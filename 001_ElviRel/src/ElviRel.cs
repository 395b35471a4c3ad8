/*
 * Runs the health checker as a Windows service. The constructor fixes the config path next to the
 * executable. OnStart then loads the parameters through ServiceParamManager and hands control to
 * ServiceManager, which schedules one check per active entry. If either step fails or throws, the
 * service logs it and stops itself, and OnStop asks ServiceManager to end its checks. Load must
 * run before Start, because Start reads the service list from the loaded parameters.
 */
using ElviRel.Helper;
using ElviRel.Managers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace ElviRel
{
    public class ElviRel : ServiceBase
    {
        private static string ConfigFilePath;

        private System.ComponentModel.IContainer components;

        public ElviRel()
        {
            InitializeComponent();
            // The path is built from the assembly's location, not the working directory: an
            // assembly at C:\Svc\ElviRel.exe gives C:\Svc\DATA\sp.nshc. The field is static, so
            // each new instance rewrites it.
            ConfigFilePath = Path.Combine(Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), "DATA", "sp.nshc");
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                // LogMe filters these messages through the parameter flags, and Load has not run
                // yet, so they follow whatever flags a freshly built parameter object holds.
                LogMe.Add(ConfigFilePath, LogType.Info);
                LogMe.Add("ElviRel Service on start =>", LogType.Trace);

                if (LoadService(ConfigFilePath))
                {
                    LogMe.Add("ElviRel Service config parameters have succesfully read from file " + ConfigFilePath + ".", LogType.Trace);
                    if (StartService())
                    {
                        LogMe.Add("ElviRel Service succesfully started.", LogType.Trace);
                    }
                    else
                    {
                        LogMe.Add("ElviRel Service could not start. Check if config file's parameters are valid.", LogType.Trace);
                        Stop();
                    }
                }
                else
                {
                    LogMe.Add("ElviRel Service couldn't load. Check if the given file path is valid.", LogType.Trace);
                    Stop();
                }
            }
            catch (Exception ex)
            {
                LogMe.Add(ex, "ElviRel Service could not start");
                Stop();
            }
        }

        private bool LoadService(string configFilePath)
        {
            return ServiceParamManager.Self.Load(configFilePath);
        }

        private bool StartService()
        {
            return ServiceManager.Self.Start();
        }

        protected override void OnStop()
        {
            ServiceManager.Self.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }
}

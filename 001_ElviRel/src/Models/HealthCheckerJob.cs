/*
 * A Quartz job that checks one Windows service, local or remote, each time it fires, and restarts
 * it when needed. Execute reads the entry from the job data and confirms the service exists. If
 * the service is not running, it is started. If it is running and health checks are on, Execute
 * calls its health URL through RestApiCall; on failure it ends the process with
 * KillServiceProcesses and then starts the service again. Each step looks the service up again by
 * name, and starting and killing wait for the new state before returning.
 */
using System;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceProcess;
using System.Threading.Tasks;
using DorlevelServicesHealthCheckClasses;
using ElviRel.Helper;
using Newtonsoft.Json;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;

namespace ElviRel.Models
{
    public class HealthCheckerJob : IJob
    {
        public Task Execute(IJobExecutionContext context)
        {
            // The entry must be stored under this key when the job is scheduled, and it must be a
            // ServiceParamService for the cast to succeed.
            ServiceParamService serviceParams = (ServiceParamService)context.JobDetail.JobDataMap["ServiceParamService"];
            LogMe.Add(serviceParams.ServiceName+" servisi kontrol ediliyor.", LogType.Info);
            if (serviceExists(serviceParams.MachineName, serviceParams.ServiceName))
            {
                LogMe.Add(serviceParams.ServiceName + " servisi bulundu.", LogType.Info);
                ServiceController serviceController = GetServiceByName(serviceParams.MachineName, serviceParams.ServiceName);
                LogMe.Add(serviceParams.ServiceName + " servisi durumu:" + serviceController.Status, LogType.Info);
                bool bStart = false;
                // Any status other than Running counts, so Stopped, Paused or a pending state all
                // lead to a StartService call when CheckAndStartOnStopped is on.
                if (serviceController.Status != ServiceControllerStatus.Running)
                {
                    if (serviceParams.CheckAndStartOnStopped)
                    {
                        bStart = true;
                    }
                }
                else//servis başlatılmışsa
                {
                    if (serviceParams.CheckAndStartOnHealthService)
                    {
                        // For example, a running service with CheckAndStartOnHealthService on and
                        // a health call returning false is killed and then started; with that flag
                        // off, a running service is left alone whatever its health.
                        if (!RestApiCall(serviceParams.HealthCheckUrl))
                        {
                            KillServiceProcesses(serviceParams.MachineName, serviceParams.ServiceName);
                            bStart = true;
                        }
                    }
                }

                if (bStart)
                {
                    StartService(serviceParams.MachineName, serviceParams.ServiceName);
                }



            }
            else
            {
                LogMe.Add(serviceParams.ServiceName + " servis bulunamadı.", LogType.Info);

            }
            LogMe.Add(serviceParams.ServiceName + " servisi kontrol edildi.", LogType.Info);
            return Task.CompletedTask;
        }

        public bool serviceExists(string pMachineName, string pServiceName)
        {
            try
            {
                // String.Equals here is ordinal and case-sensitive, so the configured name must
                // match the service name's casing exactly. Any failure while listing, such as an
                // unreachable machine, is logged at Info level and reported as not found.
                return ServiceController.GetServices(pMachineName)
                           .Any(serviceController => serviceController.ServiceName
                                                                      .Equals(pServiceName));
            }
            catch (Exception ex)
            {
                LogMe.Add(pMachineName + " makinasında " + pServiceName + " servisine erişilemiyor. Makinanın erişilebilir ve servisin yüklü olduğunu emin olunuz. Hata : " + ex.Message, LogType.Info);
                return false;
            }

        }

        public ServiceController GetServiceByName(string pMachineName, string pServiceName)
        {
            // Lists the machine's services again on every call and returns null when no name
            // matches.
            return ServiceController.GetServices(pMachineName).FirstOrDefault(serviceController => serviceController.ServiceName.Equals(pServiceName));
        }

        public void StartService(string pMachineName, string pServiceName)
        {
            LogMe.Add(pServiceName + " servisi başlatılacak.", LogType.Info);
            ServiceController serviceController = GetServiceByName(pMachineName, pServiceName);
            if (serviceController.Status != ServiceControllerStatus.Running)
            {
                try
                {
                    serviceController.Start();
                    // WaitForStatus without a timeout blocks the job until the service reports
                    // Running. Only InvalidOperationException is caught, so other errors leave the
                    // method.
                    serviceController.WaitForStatus(ServiceControllerStatus.Running);
                    LogMe.Add(pServiceName + " servisi başlatıldı.", LogType.Info);

                }
                catch (InvalidOperationException ex)
                {
                    LogMe.Add(pServiceName + " servisi başlatılamadı: " + ex.Message, LogType.Info);

                }
            }
            else
            {
                LogMe.Add(pServiceName + " servisi zaten çalışıyor.", LogType.Info);

            }
        }

        public void StopService(string pMachineName, string pServiceName)
        {
            LogMe.Add(pServiceName + " servisi sonlandırılacak.", LogType.Info);

            ServiceController serviceController = GetServiceByName(pMachineName, pServiceName);
            // Mirrors StartService: it stops only a service that is not already Stopped, then
            // blocks until the service reports Stopped.
            if (serviceController.Status != ServiceControllerStatus.Stopped)
            {
                try
                {
                    serviceController.Stop();
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
                    LogMe.Add(pServiceName + " servisi sonlandırıldı.", LogType.Info);

                }
                catch (InvalidOperationException ex)
                {
                    LogMe.Add(pServiceName + " servisi sonlandırılamadı: " + ex.Message, LogType.Info);

                }
            }
            else
            {
                LogMe.Add(pServiceName + " servisi zaten sonlandırılmış.", LogType.Info);

            }
        }

        public bool IsSameMachine(string pMachineName)
        {
            // An exact, case-sensitive match with Environment.MachineName, or "localhost" in any
            // case, counts as local.
            return pMachineName == Environment.MachineName || string.Equals(pMachineName, "localhost", StringComparison.OrdinalIgnoreCase);
        }
        public void KillServiceProcesses(string pMachineName, string pServiceName)
        {

            LogMe.Add(pServiceName + " servis processes i sonlandırılacak.", LogType.Info);

            ManagementScope msc = null;
            // One backslash is prefixed here and another when the scope path is built, so machine
            // SRV01 gives the path \\SRV01\root\cimv2.
            string cName = "\\" + pMachineName;
            if (!IsSameMachine(pMachineName))
            {
                // For a remote machine the connection uses the current user name with
                // packet-privacy authentication and impersonation; the local case uses default
                // options.
                ConnectionOptions coOptions = new ConnectionOptions();
                coOptions.Username = Environment.UserName;
                coOptions.Authentication = AuthenticationLevel.PacketPrivacy;
                coOptions.Impersonation = ImpersonationLevel.Impersonate;

                msc = new ManagementScope("\\" + cName + "\\root\\cimv2", coOptions);
            }
            else
            {
                msc = new ManagementScope("\\" + cName + "\\root\\cimv2");
            }
            // Connect and the queries below are not guarded, so their exceptions leave this method
            // and Execute.
            msc.Connect();



            // search for services
            string escapedServiceName = (pServiceName ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
            SelectQuery selectQuery = new SelectQuery(@"SELECT PROCESSID FROM WIN32_SERVICE WHERE NAME = '" + escapedServiceName + "'");
            using (ManagementObjectSearcher moSearch = new ManagementObjectSearcher(msc, selectQuery))
            {

                foreach (ManagementObject moServicePID in moSearch.Get())
                {
                    uint processId = (uint)moServicePID["PROCESSID"];
                    // Win32_Service reports a process ID of 0 for a service that is not running,
                    // so those rows are skipped.
                    if (processId > 0)
                    {
                        LogMe.Add(pServiceName + " servisi PROCESSID: " + processId.ToString(), LogType.Info);

                        // retrieve process
                        SelectQuery selectQuery2 = new SelectQuery(@"SELECT * FROM Win32_Process WHERE ProcessID='" + processId + "'");
                        using (ManagementObjectSearcher moSearchProcess = new ManagementObjectSearcher(msc, selectQuery2))
                        {
                            foreach (ManagementObject moProcess in moSearchProcess.Get())
                            {
                                if ((uint)moProcess["ProcessID"] == processId)
                                {
                                    LogMe.Add(pServiceName + " servis processi sonlandırılıyor.", LogType.Info);
                                    ServiceController serviceController = GetServiceByName(pMachineName, pServiceName);
                                    // invoke 'Terminate' method
                                    moProcess.InvokeMethod("Terminate", null);
                                    LogMe.Add(pServiceName + " servisinin durdurulması bekleniyor.", LogType.Info);

                                    // Execute depends on this wait: StartService, which runs next,
                                    // skips the start if it still sees Running.
                                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
                                    LogMe.Add(pServiceName + " servis processi sonlandırıldı.", LogType.Info);

                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when the reply has a success status and its body deserializes to a
        /// HealthCheckResult with IsSuccessful false. An exception while waiting for the reply, or
        /// a non-success status, is logged and returns true.
        /// </summary>
        private bool RestApiCall(string path)
        {
            LogMe.Add(path + " adresinden health check yapılıyor", LogType.Info);
            string clientPath = "";
            var client = new HttpClient();
            try
            {
                // The configured URL must be absolute: new Uri throws on a null or relative value,
                // and that exception leaves the job.
                client.BaseAddress = new Uri(path);
                // Add an Accept header for JSON format.  
                client.DefaultRequestHeaders.Accept.Add(
                   new MediaTypeWithQualityHeaderValue("application/json"));


                // With an empty relative path the GET goes to the base address itself, and .Result
                // below blocks the job thread until a reply or an error arrives.
                Task<HttpResponseMessage> response = client.GetAsync(clientPath);

                if (response != null)
                {
                    HttpResponseMessage hrm = null;
                    try
                    {
                        hrm = response.Result;

                    }
                    catch
                    {
                        LogMe.Add(path + " adresinden cevap alınamadı. Lütfen adresin geçerli ve erişilebilir olduğunu kontrol ediniz.", LogType.Info);

                    }
                    if (hrm != null)
                    {
                        LogMe.Add(path + " adresinden alınan cevap statusu : " + hrm.StatusCode.ToString(), LogType.Info);


                        if (hrm.IsSuccessStatusCode)
                        {
                            string responseString = hrm.Content.ReadAsStringAsync().Result;
                            var healthCheckResult = JSonSerializer<HealthCheckResult>.DeSerialize(responseString);
                            LogMe.Add(path + " adresinden alınan HealthCheck sonucu : " + responseString, LogType.Info);
                            if (!healthCheckResult.IsSuccessful)
                                return false;
                        }
                        else
                        {
                            LogMe.Add(path + " adresinden alınan başarısız cevap detayı : " + hrm.ReasonPhrase, LogType.Info);
                        }
                    }
                    return true;
                }
                else
                {
                    LogMe.Add(path + " adresinden cevap alınamadı. Lütfen adresin geçerli ve erişilebilir olduğunu kontrol ediniz.", LogType.Info);
                }

                return true;
            }
            finally
            {
                // Runs in finally so the client is released on every return path and when an
                // exception leaves the method.
                client.Dispose();
            }
        }
    }
}

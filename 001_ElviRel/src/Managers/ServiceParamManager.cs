/*
 * Keeps the service's parameters in a process-wide singleton and in step with a config file. Load
 * passes the file text to the current object's DeSerialize and writes it straight back through
 * Save. If the file is missing, Load instead adds two default service entries and writes them out.
 * Param returns the current object and Update replaces it whole, both under the same lock.
 */
using ElviRel.Helper;
using ElviRel.Models;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace ElviRel.Managers
{
    public class ServiceParamManager
    {
        static object lockMe = new object();
        static ServiceParamManager spm;

        ServiceParams prms;

        public static ServiceParamManager Self
        {
            get
            {
                if (spm == null)
                    lock (lockMe)
                        if (spm == null)
                            spm = new ServiceParamManager();
                return spm;
            }
        }


        public ServiceParamManager()
        {
            prms = new ServiceParams();
        }

        public ServiceParams Param
        {
            get
            {
                lock (lockPrms)
                {
                    // The lock covers only reading the reference; callers use the returned object
                    // outside the lock, so a later Update does not change an object already handed
                    // out.
                    return prms;
                }
            }
        }



        static object lockPrms = new object();
        public void Update(ServiceParams _param)
        {
            lock (lockPrms) prms = _param;
        }

        public bool Load(string filePath)
        {
            // The file read sits outside the try, so an I/O error there reaches the caller instead
            // of returning false.
            if (File.Exists(filePath))
            {
                var loadedFileText = File.ReadAllText(filePath, Encoding.UTF8);
                try
                {
                    // A blank or whitespace-only file returns true and leaves the parameters
                    // unchanged.
                    if (loadedFileText.isAssigned())
                    {
                        lock (lockPrms)
                        {
                            prms.DeSerialize(loadedFileText);
                            // Writing back rewrites the file in Serialize's format. Save reports
                            // its own failures by logging and returning false, and Load does not
                            // check that result.
                            Save(filePath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogMe.Add(ex);

                    return false;
                }

                return true;
            }
            else
            {
                // With no file, both defaults are appended and saved, and Load returns true
                // whether or not the write worked. The first entry is checked every 5 minutes and
                // restarted when stopped or when its health URL fails; the second is checked
                // hourly and restarted only when stopped.
                prms.Services.Add(new ServiceParamService() { Active = true, MachineName = "localhost", ServiceName = "Dorlevel NetOpenX Rest Service", HealthCheckUrl = "http://localhost:7070/api/v2/HealthCheck", CheckFrequency = 5, CheckFrequencyType = FrequencyType.ftMinutes, StartDate = DateTime.ParseExact("2020-01-01 00:00:00", "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), CheckAndStartOnStopped = true, CheckAndStartOnHealthService = true });
                prms.Services.Add(new ServiceParamService() { Active = true, MachineName = "localhost", ServiceName = "Dorlevel Sso Service", CheckFrequency = 1, CheckFrequencyType = FrequencyType.ftHour, StartDate = DateTime.ParseExact("2020-01-01 00:00:00", "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), CheckAndStartOnStopped = true, CheckAndStartOnHealthService = false });
                Save(filePath);
                return true;
            }

        }

        public bool Save(string filePath)
        {
            try
            {
                File.WriteAllText(filePath, prms.Serialize());
                return true;
            }
            catch (Exception ex)
            {
                LogMe.Add(ex);

                return false;
            }

        }
    }
}

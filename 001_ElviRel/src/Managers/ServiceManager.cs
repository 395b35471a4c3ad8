/*
 * Holds the running state of the health checks in a process-wide singleton. Start creates a fresh
 * HealthCheckerScheduler and calls GoreviTetikle for each active entry in ServiceParamManager's
 * current service list; Stop calls GoreviSonlandır for every entry in that list. IsStarted guards
 * both methods, so repeated Start or Stop calls do nothing until the state changes.
 */
using ElviRel.Helper;
using ElviRel.Models;
using System;

namespace ElviRel.Managers
{
    public class ServiceManager
    {
        private static object lockMe = new object();

        private static ServiceManager sm;

        private HealthCheckerScheduler _HealthCheckerScheduler;

        public bool IsStarted { get; set; }

        private DateTime StartedTime { get; set; }

        public static ServiceManager Self
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test keeps two threads that both saw null from creating two
                // instances.
                if (sm == null)
                    lock (lockMe)
                        if (sm == null)
                            sm = new ServiceManager();
                return sm;
            }
        }

        public ServiceManager()
        {
            IsStarted = false;
            StartedTime = DateTime.MinValue;
        }

        public bool Start()
        {
            try
            {
                if (!IsStarted)
                {
                    LogMe.Add("ElviRel Servisi Başlatılıyor.", LogType.Trace);

                    _HealthCheckerScheduler = new HealthCheckerScheduler();

                    foreach (ServiceParamService _serviceParams in ServiceParamManager.Self.Param.Services)
                    {
                        if (_serviceParams.Active)
                        {
                            _HealthCheckerScheduler.GoreviTetikle(_serviceParams);
                        }
                    }

                    // Set only after every active entry has been scheduled; an exception partway
                    // through leaves IsStarted false, and Start returns that value.
                    IsStarted = true;

                    LogMe.Add("ElviRel Servisi Başlatıldı.", LogType.Trace);

                }
            }
            catch (Exception ex)
            {
                LogMe.Add(ex, "ElviRel Servisi Başlatılamadı.");
                IsStarted = false;
            }

            return IsStarted;
        }

        public void Stop()
        {
            try
            {
                if (IsStarted)
                {
                    LogMe.Add("ElviRel Servisi durduruluyor.", LogType.Trace);
                    // The list is read again here rather than kept from Start, and inactive
                    // entries are passed as well.
                    foreach (ServiceParamService _serviceParams in ServiceParamManager.Self.Param.Services)
                    {
                        _HealthCheckerScheduler.GoreviSonlandır(_serviceParams);
                    }

                    IsStarted = false;
                    LogMe.Add("ElviRel Servisi durduruldu.", LogType.Trace);
                }
            }
            catch (Exception ex)
            {
                LogMe.Add(ex, "ElviRel Servisi durdurulamadı.");
                // A failed stop keeps the state as started, so a later Stop call tries again.
                IsStarted = true;
            }
        }
    }
}

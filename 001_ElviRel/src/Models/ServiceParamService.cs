using System;

namespace ElviRel.Models
{
    /// <summary>
    /// One configured service to check: where it runs, how often it is checked and what is done
    /// when it is stopped or unhealthy.
    /// </summary>
    public class ServiceParamService
    {
        public bool Active { get; set; }

        public string MachineName { get; set; }

        public string ServiceName { get; set; }

        public string HealthCheckUrl { get; set; }

        public int CheckFrequency { get; set; }

        public FrequencyType CheckFrequencyType { get; set; }

        public DateTime StartDate { get; set; }

        public bool CheckAndStartOnStopped { get; set; }

        public bool CheckAndStartOnHealthService { get; set; }
    }
}

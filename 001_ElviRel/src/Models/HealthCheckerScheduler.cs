using Quartz;
using Quartz.Impl;
using System;

namespace ElviRel.Models
{
    /// <summary>
    /// Owns the Quartz scheduler and keeps one HealthCheckerJob per scheduled service, keyed by
    /// its service and machine name.
    /// </summary>
    public class HealthCheckerScheduler
    {
        private readonly IScheduler scheduler;

        public HealthCheckerScheduler()
        {
            scheduler = new StdSchedulerFactory().GetScheduler().Result;
            scheduler.Start().Wait();
        }

        /// <summary>
        /// First run at StartDate, then every CheckFrequency units of CheckFrequencyType, for
        /// ever.
        /// </summary>
        public void GoreviTetikle(ServiceParamService pServiceParams)
        {
            IJobDetail job = JobBuilder.Create<HealthCheckerJob>()
                .WithIdentity(GorevAnahtari(pServiceParams))
                .Build();
            job.JobDataMap["ServiceParamService"] = pServiceParams;

            ITrigger trigger = TriggerBuilder.Create()
                .StartAt(pServiceParams.StartDate)
                .WithSimpleSchedule(x => x.WithInterval(Aralik(pServiceParams)).RepeatForever())
                .Build();

            scheduler.ScheduleJob(job, trigger).Wait();
        }

        /// <summary>
        /// Removes the entry's job with its trigger; an entry that was never scheduled is left
        /// alone.
        /// </summary>
        public void GoreviSonlandır(ServiceParamService pServiceParams)
        {
            scheduler.DeleteJob(GorevAnahtari(pServiceParams)).Wait();
        }

        private static JobKey GorevAnahtari(ServiceParamService pServiceParams)
        {
            return new JobKey(pServiceParams.ServiceName, pServiceParams.MachineName);
        }

        private static TimeSpan Aralik(ServiceParamService pServiceParams)
        {
            switch (pServiceParams.CheckFrequencyType)
            {
                case FrequencyType.ftMinutes:
                    return TimeSpan.FromMinutes(pServiceParams.CheckFrequency);
                case FrequencyType.ftHour:
                    return TimeSpan.FromHours(pServiceParams.CheckFrequency);
                case FrequencyType.ftDay:
                    return TimeSpan.FromDays(pServiceParams.CheckFrequency);
                default:
                    return TimeSpan.FromSeconds(pServiceParams.CheckFrequency);
            }
        }
    }
}

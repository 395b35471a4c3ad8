/*
 * Runs ElviRel's service, scheduler, settings manager, logger, health job and MapTo in-process. It
 * checks the jobs held by Quartz, today's log file and the settings file. The static constructor
 * sets up logging once, and Dispose shuts down the default Quartz scheduler after each test.
 * Helpers read today's log, build one JSON settings entry, call the service's non-public OnStart
 * and OnStop by reflection, and list scheduled job names. Several tests change
 * ServiceParamManager.Self and ServiceManager.Self in place, so the flags and services they set
 * stay visible to later tests.
 */
using ElviRel.Helper;
using ElviRel.Managers;
using ElviRel.Models;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One class, so its tests run one after another: they share ElviRel's singletons and log.
    /// </summary>
    public class ElviRelTests : IDisposable
    {
        /// <summary>
        /// The start test writes its sp.nshc settings file into this DATA folder under the base
        /// directory.
        /// </summary>
        private static readonly string DataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DATA");

        /// <summary>
        /// Runs once, before the class's first test, so LogMe is configured before anything logs.
        /// </summary>
        static ElviRelTests()
        {
            LogMe.InitializeLogConfigurations();
        }

        /// <summary>
        /// Ends the scheduler after each test: Mono can't unload the test domain while its thread
        /// waits there.
        /// </summary>
        public void Dispose()
        {
            // A fresh factory with default settings reaches the same named default scheduler that
            // HealthCheckerScheduler starts, so this stops its worker threads too.
            new StdSchedulerFactory().GetScheduler().Result.Shutdown().Wait();
        }

        private static string LogText()
        {
            // Today's log is Log/Log_ plus the date as yyyy-MM-dd, with a .txt extension; a
            // missing file reads as an empty string so Contains checks still run.
            string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt");
            return File.Exists(logFile) ? File.ReadAllText(logFile) : "";
        }

        private static string Entry(bool active, string name)
        {
            // Builds one entry that runs every 1 day (type 3 is ftDay) from the current second on;
            // it sets CheckAndStartOnStopped and has no HealthCheckUrl.
            return "{ \"Active\": " + (active ? "true" : "false") + ", \"MachineName\": \"localhost\", \"ServiceName\": \"" + name + "\", \"CheckFrequency\": 1, \"CheckFrequencyType\": 3, \"StartDate\": \"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\", \"CheckAndStartOnStopped\": true }";
        }

        private static void CallService(ElviRel.ElviRel service, string method)
        {
            // OnStart takes a string array, so it gets an empty one; OnStop takes no parameters,
            // so it gets null.
            typeof(ElviRel.ElviRel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, method == "OnStart" ? new object[] { new string[0] } : null);
        }

        private static string[] ScheduledJobs()
        {
            IScheduler scheduler = new StdSchedulerFactory().GetScheduler().Result;
            // Jobs are grouped by machine name, so this matches every group; the names are sorted
            // so arrays compare in a fixed order.
            return scheduler.GetJobKeys(GroupMatcher<JobKey>.AnyGroup()).Result.Select(k => k.Name).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// Of the three entries, only the two active ones should become jobs, and after stopping no
        /// jobs should remain.
        /// </summary>
        [Fact]
        public void StartSchedulesActiveEntriesAndStopRemovesThem()
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(Path.Combine(DataFolder, "sp.nshc"), "{ \"Services\": [ " + Entry(true, "SvcA") + ", " + Entry(false, "SvcB") + ", " + Entry(true, "SvcC") + " ] }");
            ElviRel.ElviRel service = new ElviRel.ElviRel();

            CallService(service, "OnStart");
            Assert.True(ServiceManager.Self.IsStarted);
            Assert.Equal(new[] { "SvcA", "SvcC" }, ScheduledJobs());
            // Starting should write nothing to the log that mentions Quartz.
            Assert.DoesNotContain("Quartz", LogText());

            CallService(service, "OnStop");
            Assert.False(ServiceManager.Self.IsStarted);
            Assert.Empty(ScheduledJobs());
        }

        [Fact]
        public void ScheduledCheckLogsTheServiceAsNotFoundUnderMono()
        {
            ServiceParamManager.Self.Param.LogInfo = true;
            // The GUID suffix keeps log lines left by earlier runs on the same day from satisfying
            // the checks.
            ServiceParamManager.Self.Param.Services = new[] { new ServiceParamService { Active = true, MachineName = "localhost", ServiceName = "SvcCheck" + Guid.NewGuid().ToString("N"), CheckFrequency = 1, CheckFrequencyType = FrequencyType.ftSeconds, StartDate = DateTime.Now } }.ToList();
            string name = ServiceParamManager.Self.Param.Services[0].ServiceName;
            Assert.True(ServiceManager.Self.Start());
            try
            {
                // Polls up to 100 times, 100 ms apart (at most about 10 seconds), for the checked
                // line from the one-second job.
                for (int i = 0; i < 100 && !LogText().Contains(name + " servisi kontrol edildi."); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Contains(name + " servis bulunamadı.", LogText());
                Assert.Contains(name + " servisi kontrol edildi.", LogText());
            }
            finally
            {
                // Stops in finally so the job never outlives a failed assertion.
                ServiceManager.Self.Stop();
            }
        }

        [Fact]
        public void LoadHandlesMissingInvalidAndBlankFilesAndRoundTrips()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "sp.nshc");

            // On a missing file, Load returns true and writes a template with two services.
            ServiceParamManager manager = new ServiceParamManager();
            Assert.True(manager.Load(file));
            // A fresh manager's Param is a fresh instance, and DeSerialize fills it with the
            // template Load just wrote.
            ServiceParams template = new ServiceParamManager().Param;
            template.DeSerialize(File.ReadAllText(file));
            Assert.Equal(new[] { "Dorlevel NetOpenX Rest Service", "Dorlevel Sso Service" }, template.Services.Select(s => s.ServiceName));

            File.WriteAllText(file, "this is not json");
            // Text that is not JSON makes Load return false.
            Assert.False(new ServiceParamManager().Load(file));

            File.WriteAllText(file, "  \r\n");
            manager = new ServiceParamManager();
            // A blank file loads as empty settings and is left exactly as written.
            Assert.True(manager.Load(file));
            Assert.Equal("  \r\n", File.ReadAllText(file));
            Assert.Empty(manager.Param.Services);

            ServiceParamService saved = new ServiceParamService { Active = true, MachineName = "m1", ServiceName = "s1", HealthCheckUrl = "http://127.0.0.1:1/h", CheckFrequency = 7, CheckFrequencyType = FrequencyType.ftDay, StartDate = new DateTime(2021, 2, 3, 4, 5, 6), CheckAndStartOnStopped = true, CheckAndStartOnHealthService = true };
            manager.Param.LogErrors = false;
            manager.Param.LogInfo = false;
            manager.Param.LogTrace = false;
            manager.Param.Services.Add(saved);
            // Every flag and field is set away from its default, so the reload proves each one was
            // written and read back.
            Assert.True(manager.Save(file));

            manager = new ServiceParamManager();
            Assert.True(manager.Load(file));
            ServiceParams loaded = manager.Param;
            Assert.False(loaded.LogErrors || loaded.LogInfo || loaded.LogTrace);
            ServiceParamService read = Assert.Single(loaded.Services);
            Assert.Equal(saved.Active, read.Active);
            Assert.Equal(saved.MachineName, read.MachineName);
            Assert.Equal(saved.ServiceName, read.ServiceName);
            Assert.Equal(saved.HealthCheckUrl, read.HealthCheckUrl);
            Assert.Equal(saved.CheckFrequency, read.CheckFrequency);
            Assert.Equal(saved.CheckFrequencyType, read.CheckFrequencyType);
            Assert.Equal(saved.StartDate, read.StartDate);
            Assert.Equal(saved.CheckAndStartOnStopped, read.CheckAndStartOnStopped);
            Assert.Equal(saved.CheckAndStartOnHealthService, read.CheckAndStartOnHealthService);
        }

        [Fact]
        public void LogMeWritesALevelOnlyWhenItsFlagIsSet()
        {
            // These flags belong to the shared settings, so every level is left switched on after
            // its round.
            ServiceParams flags = ServiceParamManager.Self.Param;
            var levels = new[]
            {
                Tuple.Create(LogType.Error, (Action<bool>)(on => flags.LogErrors = on)),
                Tuple.Create(LogType.Info, (Action<bool>)(on => flags.LogInfo = on)),
                Tuple.Create(LogType.Trace, (Action<bool>)(on => flags.LogTrace = on))
            };
            foreach (var level in levels)
            {
                string off = "off-" + Guid.NewGuid().ToString("N");
                string on = "on-" + Guid.NewGuid().ToString("N");
                // Each round logs one marker with its flag off and another with it on.
                level.Item2(false);
                LogMe.Add(off, level.Item1);
                level.Item2(true);
                LogMe.Add(on, level.Item1);

                Assert.DoesNotContain(off, LogText());
                // Single throws unless the on-marker appears on exactly one line, and that line
                // must carry the level name followed by "|".
                Assert.Contains(level.Item1 + "|", LogText().Split('\n').Single(line => line.Contains(on)));
            }
        }

        [Fact]
        public async Task RestApiCallIsFalseOnlyForAnUnhealthySuccessAnswer()
        {
            // Port 0 lets the OS choose a free port, which is released again for HttpListener to
            // use.
            TcpListener portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)portFinder.LocalEndpoint).Port + "/health/";
            portFinder.Stop();

            HealthCheckerJob job = new HealthCheckerJob();
            MethodInfo restApiCall = typeof(HealthCheckerJob).GetMethod("RestApiCall", BindingFlags.NonPublic | BindingFlags.Instance);
            // RestApiCall is private, so it is reached by reflection.
            Func<bool> call = () => (bool)restApiCall.Invoke(job, new object[] { url });

            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // Expected results: status 200 with IsSuccessful false gives false, status 200
                // with true gives true, and status 500 with false still gives true.
                foreach (var answer in new[] { Tuple.Create(200, "{\"IsSuccessful\":false}", false), Tuple.Create(200, "{\"IsSuccessful\":true}", true), Tuple.Create(500, "{\"IsSuccessful\":false}", true) })
                {
                    // The listener starts waiting before the call runs on the thread pool, because
                    // RestApiCall blocks until it gets a response.
                    Task<HttpListenerContext> pending = listener.GetContextAsync();
                    Task<bool> result = Task.Run(call);
                    HttpListenerContext context = await pending;
                    context.Response.StatusCode = answer.Item1;
                    byte[] body = Encoding.UTF8.GetBytes(answer.Item2);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    // Closing the response is what lets the pending call finish.
                    context.Response.Close();
                    Assert.Equal(answer.Item3, await result);
                }
            }

            // Nothing listens any more: no answer counts as healthy.
            Assert.True(call());
        }

        [Fact]
        public void TheDefaultMachineNameLocalhostCountsAsThisMachine()
        {
            // "localhost" is the machine name each Entry uses.
            Assert.True(new HealthCheckerJob().IsSameMachine("localhost"));
        }

        /// <summary>
        /// The internal setter on a private nested type checks that MapTo copies non-public
        /// properties.
        /// </summary>
        private class WithHiddenCount
        {
            internal int Count { get; set; }
        }

        [Fact]
        public void MapToCopiesNonPublicPropertiesToo()
        {
            Assert.Equal(3, new WithHiddenCount { Count = 3 }.MapTo(new WithHiddenCount()).Count);
        }
    }
}

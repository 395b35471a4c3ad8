/*
 * Sends the program's log messages through NLog. InitializeLogConfigurations sets up console,
 * daily file and Windows event log targets once at startup. The Add overloads write a message only
 * when the matching flag in ServiceParamManager's current parameters is on. Those flags are read
 * on every call, so parameters changed by Load or Update change what gets logged without
 * reconfiguring NLog.
 */
using ElviRel.Managers;
using NLog;
using NLog.Config;
using NLog.Targets;
using System;

namespace ElviRel.Helper
{
    public static class LogMe
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public static void Add(string message, LogType _type = LogType.Info)
        {
            // Error, Info and Trace each have their own flag; any other LogType falls to the
            // default branch and is dropped.
            switch (_type)
            {
                case LogType.Error:
                    if (ServiceParamManager.Self.Param.LogErrors)
                        logger.Error(message);
                    break;
                case LogType.Info:
                    if (ServiceParamManager.Self.Param.LogInfo)
                        logger.Info(message);
                    break;
                case LogType.Trace:
                    if (ServiceParamManager.Self.Param.LogTrace)
                        logger.Trace(message);
                    break;
                default:
                    break;
            }
        }

        public static void Add(Exception ex, string additionalMessage = "")
        {
            // Builds "additionalMessage > message | source" and logs it as an Error. For example,
            // Add(ex, "Load") with message "Denied" and source "App" gives "Load > Denied | App";
            // with no extra text the line starts with " > ".
            Add(additionalMessage + " > " + ex.Message + " | " + ex.Source, LogType.Error);
        }

        public static void InitializeLogConfigurations()
        {
            LoggingConfiguration config = new LoggingConfiguration();

            var consoleTarget = new ColoredConsoleTarget("Console")
            {
                Layout = @"${date:format=HH\:mm\:ss} ${level} ${message} ${exception}"
            };
            consoleTarget.RowHighlightingRules.Add(
                    new ConsoleRowHighlightingRule("level == LogLevel.Debug",
                        ConsoleOutputColor.DarkYellow,
                        ConsoleOutputColor.NoChange));
            config.AddTarget(consoleTarget);

            var fileTarget = new FileTarget("FileTarget")
            {
                FileName = "${basedir}/Log/Log_${shortdate}.txt",
                Layout = "${level}|${longdate}|${message}",
            };

            config.AddTarget(fileTarget);

            var eventTarget = new EventLogTarget
            {
                Name = "eventlog",
                Source = "Dorlevel Services HealthChecker",
                Layout = "${message}${newline}${exception:format=ToString}",
                Log = "ElviRel"
            };

            config.AddTarget(eventTarget);

            // Define rules
            // Only ElviRel's own loggers are routed, so Quartz's diagnostics stay out of the log.
            config.AddRuleForAllLevels(consoleTarget, "ElviRel.*");
            config.AddRuleForAllLevels(fileTarget, "ElviRel.*");
            config.AddRuleForAllLevels(eventTarget, "ElviRel.*");


            // Activate the configuration
            LogManager.Configuration = config;
            // Calling this method first runs LogMe's static initializer, which creates the logger
            // before the new configuration exists, so existing loggers must be reconfigured to
            // reach the new targets.
            LogManager.ReconfigExistingLoggers();
        }

    }
}

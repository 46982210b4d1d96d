/*
 * Lets running code add and remove NLog targets, by name, and logging rules, by rule object, and
 * reconfigure loggers.
 */
using NLog.Config;
using NLog.Targets;

namespace Core.Framework.Extension.Instrumentation
{
    /// <summary>
    /// Changes the running NLog configuration.
    /// </summary>
    public interface INlogRuntimeConfigurationService
    {
        void AddTarget(string targetName, Target logTarget);

        void ReconfigureLoggers();

        void AddRule(LoggingRule loggingRule);

        void RemoveRule(LoggingRule loggingRule);

        void RemoveTarget(string targetName);
    }
}

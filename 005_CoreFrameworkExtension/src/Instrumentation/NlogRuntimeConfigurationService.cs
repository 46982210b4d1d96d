/*
 * Changes NLog's active configuration at runtime. Each change does nothing while
 * LogManager.Configuration is null. Added or removed rules and targets reach existing loggers only
 * after ReconfigureLoggers runs, so call it after each batch of changes.
 */
using Core.Autofac.Extension;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Core.Framework.Extension.Instrumentation
{
    [Export(typeof(INlogRuntimeConfigurationService))]
    public class NlogRuntimeConfigurationService : INlogRuntimeConfigurationService
    {
        public void AddTarget(string targetName, Target logTarget)
        {
            LogManager.Configuration?.AddTarget(targetName, logTarget);
        }

        public void ReconfigureLoggers()
        {
            // Makes loggers that already exist pick up the current rules and targets.
            LogManager.ReconfigExistingLoggers();
        }

        public void AddRule(LoggingRule loggingRule)
        {
            LogManager.Configuration?.LoggingRules.Add(loggingRule);
        }

        public void RemoveRule(LoggingRule loggingRule)
        {
            LogManager.Configuration?.LoggingRules.Remove(loggingRule);
        }

        public void RemoveTarget(string targetName)
        {
            LogManager.Configuration?.RemoveTarget(targetName);
        }
    }
}

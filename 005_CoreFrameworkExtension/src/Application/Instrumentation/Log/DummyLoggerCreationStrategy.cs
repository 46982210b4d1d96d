/*
 * Logger strategy that ignores the debug tools provider and returns a new DummyLogger for each
 * requested name; Flush does nothing.
 */
using Core.Framework.Extension.Application.Configuration;

namespace Core.Framework.Extension.Application.Instrumentation.Log
{
    public class DummyLoggerCreationStrategy : ILoggerCreationStrategy
    {
        public ILogger GetDefaultLoggerWithName(string name, IDebugToolsProvider debugToolsProvider)
        {
            return new DummyLogger(name);
        }

        public ILogger GetNamedLogger(string name, IDebugToolsProvider debugToolsProvider)
        {
            return new DummyLogger(name);
        }

        public void Flush()
        {
        }
    }
}

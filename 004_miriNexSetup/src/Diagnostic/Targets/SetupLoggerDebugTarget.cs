/*
 * Writes log text to the debug output through Debug.Write, adding no newline.
 */
using System.Diagnostics;

namespace miriNex.Setup.Diagnostic.Targets
{
    public class SetupLoggerDebugTarget : ISetupLoggerTarget
    {
        public void Push(string message)
        {
            Debug.Write(message);
        }
    }
}

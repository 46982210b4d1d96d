/*
 * Accepts finished log lines asynchronously, holds a settable minimum level, and can be closed.
 */
using System.Threading.Tasks;

namespace miriNex.Setup.Diagnostic
{
    public interface ISetupLoggerEngine
    {
        SetupLoggerLevel MinLevel { get; set; }

        Task PushAsync(string message);

        void Close();
    }
}

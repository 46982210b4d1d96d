/*
 * States a setup run can be in, including three distinct error kinds.
 */
namespace miriNex.Setup
{
    public enum SetupState
    {
        Progress,
        Cancelling,
        Completed,
        Info,
        Error,
        FatalError,
        RecoverableError
    }
}

namespace Core.Framework.Extension.Application.Instrumentation
{
    /// <summary>
    /// Enabled makes DebugUserMachineIdProvider describe the machine and user instead of giving the plain id.
    /// </summary>
    public enum DebugUserMachineIdMode
    {
        Disabled,
        Enabled
    }
}

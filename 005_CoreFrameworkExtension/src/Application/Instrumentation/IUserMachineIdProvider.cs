namespace Core.Framework.Extension.Application.Instrumentation
{
    /// <summary>
    /// An id for the current user on the current machine.
    /// </summary>
    public interface IUserMachineIdProvider
    {
        string Id { get; }
    }

    /// <summary>
    /// The user and machine id, or a readable description of both when debugging asks for it.
    /// </summary>
    public interface IDebugUserMachineIdProvider
    {
        string Id { get; }
    }
}

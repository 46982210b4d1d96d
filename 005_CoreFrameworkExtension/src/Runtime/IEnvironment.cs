namespace Core.Framework.Extension.Runtime
{
    public interface IEnvironment
    {
        /// <summary>
        /// Milliseconds since the system started, as Environment.TickCount gives them.
        /// </summary>
        int TickCount { get; }
    }
}

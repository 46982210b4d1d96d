/*
 * Exposes Environment.TickCount through IEnvironment.
 */
namespace Core.Framework.Extension.Runtime
{
    public class EnvironmentWrapper : IEnvironment
    {
        public int TickCount => System.Environment.TickCount;
    }
}

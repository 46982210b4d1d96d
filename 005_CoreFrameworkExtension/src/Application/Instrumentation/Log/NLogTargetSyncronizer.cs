/*
 * Exposes one static lock object shared through the type; instances themselves hold no state.
 */
namespace Core.Framework.Extension.Application.Instrumentation.Log
{
    public class NLogTargetSyncronizer
    {
        public static readonly object Lock = new object();

        public NLogTargetSyncronizer()
        {
        }
    }
}

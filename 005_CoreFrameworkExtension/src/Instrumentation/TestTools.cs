using Core.Framework.Extension.Application.Configuration;

namespace Core.Framework.Extension.Instrumentation
{
    public static class TestTools
    {
        /// <summary>
        /// On when the user's environment turns the test tools on.
        /// </summary>
        public static bool AreEnabled => DebugToolsProvider.ShowTestTools;
    }
}

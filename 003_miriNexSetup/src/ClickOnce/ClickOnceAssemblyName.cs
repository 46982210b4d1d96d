using miriNex.Setup.Registry;

namespace miriNex.Setup.ClickOnce
{
    /// <summary>
    /// Reads the ClickOnce application name from an identity string such as
    /// "http://host/app.application#app.application, Culture=neutral, PublicKeyToken=..." or a
    /// mark's appid: the name is the first part after the codebase's '#', up to the first comma.
    /// </summary>
    internal static class ClickOnceAssemblyName
    {
        public static bool TryGetAssemblyName(IUninstallSection uninstallSection, out string assemblyName)
        {
            return TryParseAssemblyName(uninstallSection.ShortcutAppId, out assemblyName);
        }

        public static bool TryParseAssemblyName(string identity, out string assemblyName)
        {
            assemblyName = null;
            if (string.IsNullOrWhiteSpace(identity))
            {
                return false;
            }

            string name = identity.Substring(identity.IndexOf('#') + 1).Split(',')[0].Trim();
            assemblyName = name.Length == 0 ? null : name;

            return assemblyName != null;
        }
    }
}

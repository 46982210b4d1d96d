/*
 * Holds one mark subkey's key, appid, identity and component flag as read-only values, plus a
 * mutable set of the keys of marks it implies. The debugger display shows the key and the
 * implication count.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace miriNex.Setup.ClickOnce.Registry
{
    [DebuggerDisplay("{Key} [{Implications.Count}]")]
    internal class Mark
    {
        public Mark(string key, string appId, string identity, bool componentExists)
        {
            Key = key;
            AppId = appId;
            Identity = identity;
            ComponentExists = componentExists;

            // Starts empty; ClickOnceRegistry fills it after construction, and RemoveRegistryKeys
            // removes entries from it.
            Implications = new HashSet<string>();
        }

        public string Key { get; }

        public string AppId { get; }

        public string Identity { get; }

        public bool ComponentExists { get; }

        public HashSet<string> Implications { get; }
    }
}

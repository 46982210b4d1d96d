// Stands in for the Windows registry on machines other than Windows: keys and values live in memory for the process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Microsoft.Win32
{
    public static class Registry
    {
        public static readonly RegistryKey CurrentUser = new RegistryKey("HKEY_CURRENT_USER", new RegistryKey.Node(), true);
        public static readonly RegistryKey LocalMachine = new RegistryKey("HKEY_LOCAL_MACHINE", new RegistryKey.Node(), true);
    }

    public enum RegistryValueKind
    {
        Unknown = 0,
        String = 1,
        Binary = 3,
        DWord = 4,
        MultiString = 7
    }

    public enum RegistryKeyPermissionCheck
    {
        Default,
        ReadSubTree,
        ReadWriteSubTree
    }

    /// <summary>
    /// Subkeys are listed in name order and names compare without case, as in the registry. A key
    /// opened read-only refuses writes.
    /// </summary>
    public sealed class RegistryKey : IDisposable
    {
        private static readonly object Sync = new object();
        private readonly Node _node;
        private readonly bool _writable;

        internal RegistryKey(string name, Node node, bool writable)
        {
            Name = name;
            _node = node;
            _writable = writable;
        }

        public string Name { get; }

        public RegistryKey OpenSubKey(string name, bool writable = false)
        {
            lock (Sync)
            {
                var node = _node;
                foreach (var part in Split(name))
                {
                    if (!node.SubKeys.TryGetValue(part, out node))
                        return null;
                }

                return new RegistryKey(Name + "\\" + name.Trim('\\'), node, writable);
            }
        }

        public RegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck = RegistryKeyPermissionCheck.Default)
        {
            lock (Sync)
            {
                CheckWritable();
                var node = _node;
                foreach (var part in Split(subkey))
                    node = node.SubKeys.TryGetValue(part, out var child) ? child : node.SubKeys[part] = new Node();

                return new RegistryKey(Name + "\\" + subkey.Trim('\\'), node, permissionCheck != RegistryKeyPermissionCheck.ReadSubTree);
            }
        }

        public void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey = true)
        {
            lock (Sync)
            {
                CheckWritable();
                var parts = Split(subkey);
                var parent = parts.Length == 0 ? null : _node;
                foreach (var part in parts.Take(parts.Length - 1))
                {
                    if (!parent.SubKeys.TryGetValue(part, out parent))
                        break;
                }

                if (parent?.SubKeys.Remove(parts[^1]) != true && throwOnMissingSubKey)
                    throw new ArgumentException($"Cannot delete a subkey tree because the subkey '{subkey}' does not exist.");
            }
        }

        public object GetValue(string name, object defaultValue = null)
        {
            lock (Sync)
                return _node.Values.TryGetValue(name ?? string.Empty, out var value) ? (value.Data as Array)?.Clone() ?? value.Data : defaultValue;
        }

        public RegistryValueKind GetValueKind(string name)
        {
            lock (Sync)
                return _node.Values.TryGetValue(name ?? string.Empty, out var value) ? value.Kind : throw new IOException($"The value '{name}' does not exist.");
        }

        /// <summary>
        /// Without a kind, an int is stored as DWord, a string array as MultiString, bytes as
        /// Binary and anything else as its string.
        /// </summary>
        public void SetValue(string name, object value, RegistryValueKind valueKind = RegistryValueKind.Unknown)
        {
            if (valueKind == RegistryValueKind.Unknown)
                valueKind = value switch { int => RegistryValueKind.DWord, string[] => RegistryValueKind.MultiString, byte[] => RegistryValueKind.Binary, _ => RegistryValueKind.String };

            // A null value fails here with NullReferenceException for the String kind and is
            // stored as 0 for DWord, whereas the registry class throws ArgumentNullException for a
            // null value.
            var data = valueKind switch
            {
                RegistryValueKind.DWord => Convert.ToInt32(value, CultureInfo.InvariantCulture),
                RegistryValueKind.String => value.ToString(),
                _ => (value as Array)?.Clone() ?? value
            };

            lock (Sync)
            {
                CheckWritable();
                _node.Values[name ?? string.Empty] = (data, valueKind);
            }
        }

        public string[] GetValueNames()
        {
            lock (Sync)
                return _node.Values.Keys.ToArray();
        }

        public string[] GetSubKeyNames()
        {
            lock (Sync)
                return _node.SubKeys.Keys.ToArray();
        }

        public void DeleteValue(string name, bool throwOnMissingValue = true)
        {
            lock (Sync)
            {
                CheckWritable();
                if (!_node.Values.Remove(name ?? string.Empty) && throwOnMissingValue)
                    throw new ArgumentException($"No value exists with the name '{name}'.");
            }
        }

        /// <summary>
        /// Disposing does nothing in this stub, so the key stays usable afterward; the registry
        /// class closes the key, and later calls on it throw ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
        }

        private void CheckWritable()
        {
            if (!_writable)
                throw new UnauthorizedAccessException($"Cannot write to the registry key '{Name}'.");
        }

        private static string[] Split(string path) => path.Split('\\', StringSplitOptions.RemoveEmptyEntries);

        internal sealed class Node
        {
            public readonly SortedDictionary<string, Node> SubKeys = new SortedDictionary<string, Node>(StringComparer.OrdinalIgnoreCase);
            public readonly Dictionary<string, (object Data, RegistryValueKind Kind)> Values = new Dictionary<string, (object, RegistryValueKind)>(StringComparer.OrdinalIgnoreCase);
        }
    }
}

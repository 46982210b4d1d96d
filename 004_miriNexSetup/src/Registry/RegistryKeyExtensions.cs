/*
 * Extension methods on RegistryKey that log each create, delete and set, and that read a value
 * back only when it has the expected registry kind. The setters store strings, string arrays,
 * versions and dates as text, and booleans and integers as DWORDs. The readers all go through one
 * generic helper, which returns false and a fallback when the value is missing, of another kind or
 * unreadable. SetDate and TryGetDate use the same fixed format.
 */
using miriNex.Setup.Diagnostic;
using Microsoft.Win32;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;

namespace miriNex.Setup.Registry
{
    public static class RegistryKeyExtensions
    {
        /// <summary>
        /// A four-digit year, two-digit month and two-digit day with no separators; the time of day
        /// is dropped.
        /// </summary>
        private const string DateFormat = "yyyyMMdd";

        private static readonly ISetupLogger Logger = SetupLoggerFactory.GetClassLogger(nameof(RegistryKeyExtensions));

        public static RegistryKey CreateWritableSubKey(this RegistryKey registryKey, string subKey)
        {
            Logger.Info($"Trying to create registry section {subKey} in {registryKey.Name}");

            // CreateSubKey opens the key when it already exists. A null result becomes
            // InvalidOperationException, while access errors from CreateSubKey propagate
            // unchanged.
            var result = registryKey.CreateSubKey(subKey, RegistryKeyPermissionCheck.ReadWriteSubTree) ??
                throw new InvalidOperationException($"Unable to create subKey \"{subKey}\"");

            Logger.Info($"Registry section {subKey} successfully created");

            return result;
        }

        /// <summary>
        /// Deletion failures are logged and not rethrown, so callers cannot tell a failed delete
        /// from a successful one. Passing false below makes a missing key a no-op.
        /// </summary>
        public static void DeleteSubKeyTreeSafely(this RegistryKey registryKey, string subKey)
        {
            Logger.Info($"Removing registry section {subKey}");
            try
            {
                registryKey.DeleteSubKeyTree(subKey, false);
                Logger.Info($"Registry section {subKey} successfully removed");
            }
            catch (IOException ex)
            {
                Logger.Warn(ex, $"Registry section {subKey} remove failed");
            }
            catch (Exception ex)
            {
                // Failures other than IOException are logged twice: the exception at info level
                // and a fixed message at error level.
                Logger.Info(ex, $"Registry section {subKey} remove failed");
                Logger.Error("Failed to remove registry section");
            }
        }

        public static void SetString(this RegistryKey registryKey, string name, string value)
        {
            SetStringValue(registryKey, name, value);
        }

        private static void SetStringValue(RegistryKey registryKey, string name, string value)
        {
            // Both log lines include the value itself.
            Logger.Info($"Trying to set value to registry key {registryKey.Name} name={name} value={value}");
            
            registryKey.SetValue(name, value, RegistryValueKind.String);

            Logger.Info($"Successfully set value to registry key {registryKey.Name} name={name} value={value}");
        }

        public static void SetMultiString(this RegistryKey registryKey, string name, string[] values)
        {
            // The values are joined with semicolons only for the log; the registry receives the
            // array itself.
            Logger.Info($"Trying to set MultiString value to registry key {registryKey.Name} name={name} values={string.Join(";", values)}");

            registryKey.SetValue(name, values, RegistryValueKind.MultiString);

            Logger.Info($"Successfully set MultiString value to registry key {registryKey.Name} name={name} values={string.Join(";", values)}");
        }

        public static void SetVersion(this RegistryKey registryKey, string name, Version value)
        {
            // Stored through Version.ToString, so Version(1, 2, 3) is written as 1.2.3.
            SetStringValue(registryKey, name, value.ToString());
        }

        public static void SetDate(this RegistryKey registryKey, string name, DateTime value)
        {
            // Written in DateFormat so that TryGetDate can parse it with an exact match.
            SetStringValue(registryKey, name, value.ToString(DateFormat));
        }

        public static void SetBool(this RegistryKey registryKey, string name, bool value)
        {
            // Stored as a DWORD: true becomes 1 and false becomes 0.
            SetDWordValue(registryKey, name, value ? 1 : 0);
        }

        private static void SetDWordValue(RegistryKey registryKey, string name, int value)
        {
            Logger.Info($"Trying to set value to registry key {registryKey.Name} {nameof(name)}={name} {nameof(value)}={value}");

            registryKey.SetValue(name, value, RegistryValueKind.DWord);

            Logger.Info($"Successfully set value to registry key {registryKey.Name} {nameof(name)}={name} {nameof(value)}={value}");
        }

        public static void SetInt(this RegistryKey registryKey, string name, int value)
        {
            SetDWordValue(registryKey, name, value);
        }

        public static bool TryGetString(this RegistryKey registryKey, string name, out string value)
        {
            // Requires a plain string value. An expandable string or any other kind reports false
            // with an empty string.
            return registryKey.TryGetValue(name, RegistryValueKind.String, string.Empty, out value);
        }

        public static bool TryGetMultiString(this RegistryKey registryKey, string name, out string[] values)
        {
            // Falls back to an empty array, not null.
            return registryKey.TryGetValue(name, RegistryValueKind.MultiString, new string[0], out values);
        }

        public static bool TryGetAsciiString(this RegistryKey registryKey, string name, out string value)
        {
            // Reads binary data and decodes it as ASCII, where bytes above 0x7F become question
            // marks. A missing or non-binary value gives false and an empty string.
            if (registryKey.TryGetValue(name, RegistryValueKind.Binary, new byte[0], out byte[] data))
            {
                value = Encoding.ASCII.GetString(data);
                return true;
            }

            value = string.Empty;
            return false;
        }

        public static bool TryGetVersion(this RegistryKey registryKey, string name, [MaybeNullWhen(false)] out Version value)
        {
            value = default;
            
            // Both the read and the parse must succeed. Version.TryParse needs two to four numeric
            // parts, so 1.2 parses and 1 does not, and value is null whenever this returns false.
            return registryKey.TryGetValue(name, RegistryValueKind.String, string.Empty, out string valueString) &&
                Version.TryParse(valueString, out value);
        }

        public static bool TryGetDate(this RegistryKey registryKey, string name, out DateTime value)
        {
            value = default;
            
            // Only text in exactly DateFormat parses; when this returns false, value is
            // DateTime.MinValue.
            return registryKey.TryGetValue(name, RegistryValueKind.String, string.Empty, out string valueString) &&
                DateTime.TryParseExact(valueString, DateFormat, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.None, out value);
        }

        public static bool TryGetBool(this RegistryKey registryKey, string name, out bool value)
        {
            // A DWORD is boxed as an int, so it goes through Convert.ChangeType: 0 gives false and
            // any other number gives true.
            return registryKey.TryGetValue(name, RegistryValueKind.DWord, false, out value);
        }

        public static bool TryGetInt(this RegistryKey registryKey, string name, out int value)
        {
            return registryKey.TryGetValue(name, RegistryValueKind.DWord, 0, out value);
        }

        /// <summary>
        /// Returns true with the stored value when it exists with the expected kind and converts to
        /// T; otherwise it returns false with fallbackValue.
        /// </summary>
        private static bool TryGetValue<T>(this RegistryKey registryKey, string name, RegistryValueKind expectedValueKind, T fallbackValue, out T actualValue)
        {
            try
            {
                // GetValue returns null for a missing name, which goes straight to the fallback.
                var rawValue = registryKey.GetValue(name);

                if (rawValue is not null)
                {
                    // The kind is checked after reading, so a value whose .NET type fits but whose
                    // kind differs, such as an expandable string, still falls back.
                    var actualValueKind = registryKey.GetValueKind(name);

                    if (expectedValueKind == actualValueKind)
                    {
                        if (rawValue is T typedValue)
                        {
                            actualValue = typedValue;
                            return true;
                        }
                        else
                        {
                            // Reached when the kind matches but the boxed type differs from T, as
                            // for a DWORD read as bool. A failed conversion lands in the empty
                            // catch.
                            actualValue = (T)Convert.ChangeType(rawValue, typeof(T));
                            return true;
                        }
                    }
                }
            }
            catch
            { }

            // Every failure ends here with the fallback, including any exception thrown above.
            actualValue = fallbackValue;
            return false;
        }
    }
}

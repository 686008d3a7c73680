/*
 * Stores and reads string values under the current user's SOFTWARE\IQS registry key. The store
 * path opens the key with write access and creates the IQS subkey if it is absent. The read path
 * never creates anything and falls back to a caller-supplied default.
 */
using Microsoft.Win32;

namespace ALTENOR.IO
{
    public static class RegistryUtil
    {
        /// <summary>
        /// Writes the value as a string under the given name in SOFTWARE\IQS. It replaces any
        /// existing value with that name.
        /// </summary>
        public static void StoreRegistryValue(string key, string value)
        {
            RegistryKey softwareRegistryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE", true);
            RegistryKey iqsRegistryKey = null;
            if (softwareRegistryKey != null)
            {
                iqsRegistryKey = softwareRegistryKey.OpenSubKey("IQS", true);
            }
            if (iqsRegistryKey == null)
            {
                iqsRegistryKey = softwareRegistryKey.CreateSubKey("IQS");
            }
            iqsRegistryKey.SetValue(key, value);
        }

        /// <summary>
        /// Returns valueDefault when SOFTWARE, the IQS subkey or the named value is absent. A
        /// stored value that is not a string makes the cast throw.
        /// </summary>
        public static string GetRegistryValue(string key, string valueDefault)
        {
            string value = valueDefault;
            RegistryKey softwareRegistryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE", true);
            RegistryKey iqsRegistryKey = null;
            if (softwareRegistryKey != null)
            {
                iqsRegistryKey = softwareRegistryKey.OpenSubKey("IQS", true);
            }
            if (iqsRegistryKey != null)
            {
                string storedValue = (string)iqsRegistryKey.GetValue(key);
                if (storedValue != null)
                {
                    value = storedValue;
                }
            }
            return value;
        }
    }
}

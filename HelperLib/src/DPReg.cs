using System.IO;
using Microsoft.Win32;

namespace Net.DalbeTor.SOLLETIX.Datapage.HelperLib
{
    /// <summary>
    /// Values under the product's registry key HKCU\Software\RentedorAssoc\DataPage+; subKey is a
    /// path below it, null for the key itself.
    /// </summary>
    public static class DPReg
    {
        public const string RootKey = @"Software\RentedorAssoc\DataPage+";

        private static string GetKeyName(string subKey)
        {
            return string.IsNullOrEmpty(subKey) ? RootKey : RootKey + "\\" + subKey;
        }

        public static object GetRegValue(string subKey, string name)
        {
            return GetValue(subKey, name, null);
        }

        public static object GetValue(string subKey, string name, object defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(GetKeyName(subKey)))
            {
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
            }
        }

        /// <summary>
        /// Writes the value as text; null is written as an empty string.
        /// </summary>
        public static void SetRegValue(string subKey, string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GetKeyName(subKey)))
            {
                key.SetValue(name, value == null ? string.Empty : value.ToString());
            }
        }

        public static void DeleteRegValue(string subKey, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(GetKeyName(subKey), true))
            {
                if (key != null)
                {
                    key.DeleteValue(name, false);
                }
            }
        }
    }

    public static class RegEx
    {
        /// <summary>
        /// Writes the product's registry key with all its subkeys and values to a text file in the
        /// .reg layout.
        /// </summary>
        public static void SaveRegInfo2File(string file)
        {
            using (StreamWriter writer = new StreamWriter(file))
            {
                writer.WriteLine("Windows Registry Editor Version 5.00");
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(DPReg.RootKey))
                {
                    if (key != null)
                    {
                        WriteKey(writer, key);
                    }
                }
            }
        }

        private static void WriteKey(StreamWriter writer, RegistryKey key)
        {
            writer.WriteLine();
            writer.WriteLine("[{0}]", key.Name);
            foreach (string name in key.GetValueNames())
            {
                writer.WriteLine("\"{0}\"=\"{1}\"", name, key.GetValue(name));
            }
            foreach (string subName in key.GetSubKeyNames())
            {
                using (RegistryKey subKey = key.OpenSubKey(subName))
                {
                    WriteKey(writer, subKey);
                }
            }
        }
    }
}

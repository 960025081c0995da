/*
 * Snapshots at construction whether a key exists and, for a named value, its data. Dispose deletes
 * an absent key with its subtree, or rewrites or removes the value.
 */
using System;
using Microsoft.Win32;

namespace Tests.HelperLib
{
    /// <summary>
    /// Puts a registry key back as it was: a key the test created is removed, a value it changed
    /// is restored.
    /// </summary>
    public sealed class RegistryScope : IDisposable
    {
        private readonly RegistryKey _hive;
        private readonly string _keyPath;
        private readonly string _valueName;
        private readonly bool _existed;
        private readonly object _value;

        /// <summary>
        /// Must be built before the test touches the key, since the snapshot is taken here.
        /// </summary>
        public RegistryScope(RegistryKey hive, string keyPath, string valueName = null)
        {
            _hive = hive;
            _keyPath = keyPath;
            _valueName = valueName;
            using (RegistryKey key = hive.OpenSubKey(keyPath))
            {
                _existed = key != null;
                _value = key != null && valueName != null ? key.GetValue(valueName) : null;
            }
        }

        public void Dispose()
        {
            // A missing key outranks the value rule: even with a value name, a new key is removed
            // outright.
            if (!_existed)
            {
                _hive.DeleteSubKeyTree(_keyPath, false);
            }
            else if (_valueName != null)
            {
                using (RegistryKey key = _hive.CreateSubKey(_keyPath))
                {
                    // A null snapshot means the value was absent, so it is deleted rather than
                    // set.
                    if (_value == null)
                    {
                        key.DeleteValue(_valueName, false);
                    }
                    else
                    {
                        key.SetValue(_valueName, _value);
                    }
                }
            }
        }
    }
}

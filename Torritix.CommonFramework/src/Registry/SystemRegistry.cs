using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Torritix.CommonFramework.Registry
{
    // Manipulation of Windows Registry using C#. Both 32-bit and 64-bit versions of Windows operating systems are supported. 
    // Contains methods to create and delete registry keys; add or modify registry values; retrieve values and get list 
    // of sub keys and values.

    public class SystemRegistry
    {
        RegistryView _view;

        public SystemRegistry() { }

        public SystemRegistry(RegistryView view)
        {
            _view = view;
        }

        public object GetRegValue(string pathWithVal, object retIfNotFound) {
            RegistryLocation loc = ParseRegPath(pathWithVal);

            object result = null;

            using (RegistryKey root = this.GetRootKey(loc.Hive)) {
                // Handle scenario where the item is in the root of the hive (and as a result there is no key to open)
                if (loc.Key == null) {
                    result = root.GetValue(loc.Value, null);
                }
                else {
                    using (RegistryKey regKey = root.OpenSubKey(loc.Key, false)) {
                        if (regKey != null) {
                            result = regKey.GetValue(loc.Value, null);
                        }
                    }
                }
            }

            return result ?? retIfNotFound;
        }

        public object GetRegValue(string pathWithVal) {
            return GetRegValue(pathWithVal, string.Empty);
        }

        public object GetRegValue(string keyPath, string value, object retIfNotFound) {
            RegistryLocation loc = ParseRegPath(keyPath, false);

            object result = null;

            using (RegistryKey root = this.GetRootKey(loc.Hive)) {
                // Handle scenario where the item is in the root of the hive (and as a result there is no key to open)
                if (loc.Key == null) {
                    result = root.GetValue(value, null);
                }
                else {
                    using (RegistryKey regKey = root.OpenSubKey(loc.Key, false)) {
                        if (regKey != null) {
                            result = regKey.GetValue(value, null);
                        }
                    }
                }
            }

            return result ?? retIfNotFound;
        }

        public void SetRegValue(string pathWithVal, object data, RegistryValueKind dataType) {
            RegistryLocation loc = ParseRegPath(pathWithVal);

            using (RegistryKey root = this.GetRootKey(loc.Hive)) {
                // Handle scenario where the item is in the root of the hive (and as a result there is no key to open)
                if (loc.Key == null) {
                    root.SetValue(loc.Value, data, dataType);
                }
                else {
                    if (RegKeyExists(loc)) {
                        using (RegistryKey regKey = root.OpenSubKey(loc.Key, true)) {
                            regKey.SetValue(loc.Value, data, dataType);
                        }
                    }
                    else {
                        using (RegistryKey regKey = CreateRegKey(loc)) {
                            regKey.SetValue(loc.Value, data, dataType);
                        }
                    }
                }
            }
        }

        public void SetRegValue(string pathWithVal, object data) {
            this.SetRegValue(pathWithVal, data, RegistryValueKind.String);
        }

        public void SetRegValue(string keyPath, string value, object data, RegistryValueKind dataType) {
            RegistryLocation loc = ParseRegPath(keyPath, false);

            using (RegistryKey root = this.GetRootKey(loc.Hive)) {
                // Handle scenario where the item is in the root of the hive (and as a result there is no key to open)
                if (loc.Key == null) {
                    root.SetValue(value, data, dataType);
                }
                else {
                    if (RegKeyExists(loc)) {
                        using (RegistryKey regKey = root.OpenSubKey(loc.Key, true)) {
                            regKey.SetValue(value, data, dataType);
                        }
                    }
                    else {
                        using (RegistryKey regKey = CreateRegKey(loc)) {
                            regKey.SetValue(value, data, dataType);
                        }
                    }
                }
            }
        }

        public void CreateRegKey(string keyPath) {
            RegistryLocation loc = ParseRegPath(keyPath, false);
            RegistryKey newKey = this.CreateRegKey(loc);
            if (newKey != null) {
                newKey.Dispose();
            }
        }

        private RegistryKey CreateRegKey(RegistryLocation regLoc) {
            using (RegistryKey root = GetRootKey(regLoc.Hive)) {
                return root.CreateSubKey(regLoc.Key);
            }
        }

        public void DeleteRegKey(string keyPath) {
            // Always attempted to delete a complete sub-tree
            RegistryLocation loc = ParseRegPath(keyPath, false);

            // Only attempt to delete a key if it exists
            if (!RegKeyExists(keyPath))
                return;

            using (RegistryKey root = GetRootKey(loc.Hive)) {
                root.DeleteSubKeyTree(loc.Key);
            }
        }

        public void DeleteRegValue(string pathWithVal) {
            RegistryLocation loc = ParseRegPath(pathWithVal);

            using (RegistryKey root = GetRootKey(loc.Hive)) {
                // Handle scenario where the item is in the root of the hive (and as a result there is no key to open)
                if (loc.Key == null) {
                    root.DeleteValue(loc.Value);
                }
                else {
                    using (RegistryKey regKey = root.OpenSubKey(loc.Key, true)) {
                        if ((regKey != null) && (regKey.GetValue(loc.Value, null) != null)) {
                            regKey.DeleteValue(loc.Value);
                        }
                    }
                }
            }
        }

        public List<string> GetRegSubKeys(string keyPath) {
            RegistryLocation loc = ParseRegPath(keyPath, false);

            using (RegistryKey root = this.GetRootKey(loc.Hive)) {
                // Handle scenario where the item is in the root of the hive (and as a result there is no key to open)
                if (loc.Key == null) {
                    return new List<string>(root.GetSubKeyNames());
                }
                else {
                    using (RegistryKey regKey = root.OpenSubKey(loc.Key, false)) {
                        if (regKey == null)
                            throw new SystemException("Registry Key Path Invalid");
                        return new List<string>(regKey.GetSubKeyNames());
                    }
                }
            }
        }

        public List<string> GetRegKeyValues(string keyPath) {
            RegistryLocation loc = ParseRegPath(keyPath, false);

            using (RegistryKey root = this.GetRootKey(loc.Hive)) {
                // Handle scenario where the item is in the root of the hive (and as a result there is no key to open)
                if (loc.Key == null) {
                    return new List<string>(root.GetValueNames());
                }
                else {
                    using (RegistryKey regKey = root.OpenSubKey(loc.Key, false)) {
                        if (regKey == null)
                            throw new SystemException("Registry Key Path Invalid");
                        return new List<string>(regKey.GetValueNames());
                    }
                }
            }
        }

        public RegistryValueKind GetRegValueType(string pathWithVal) {
            RegistryLocation loc = ParseRegPath(pathWithVal);
            return this.GetRegValueType(loc);
        }

        public RegistryValueKind GetRegValueType(string keyPath, string value) {
            RegistryLocation loc = ParseRegPath(keyPath, false);
            loc.Value = value;
            return this.GetRegValueType(loc);
        }

        private RegistryValueKind GetRegValueType(RegistryLocation regLoc) {
            using (RegistryKey root = GetRootKey(regLoc.Hive)) {
                if (regLoc.Key == null) {
                    return root.GetValueKind(regLoc.Value);
                }
                else {
                    using (RegistryKey regKey = root.OpenSubKey(regLoc.Key, false)) {
                        if (regKey == null)
                            throw new SystemException("Registry Key Path Invalid");
                        return regKey.GetValueKind(regLoc.Value);
                    }
                }
            }
        }

        public bool RegKeyExists(string keyPath) {
            RegistryLocation loc = ParseRegPath(keyPath, false);
            return this.RegKeyExists(loc);
        }

        private bool RegKeyExists(RegistryLocation regLoc) {
            using (RegistryKey root = GetRootKey(regLoc.Hive)) {
                if (regLoc.Key == null) {
                    return root != null;
                }
                else {
                    using (RegistryKey regKey = root.OpenSubKey(regLoc.Key, false)) {
                        return regKey != null;
                    }
                }
            }
        }

        #region Private Methods
        private RegistryKey GetRootKey(RegistryHive hive) {
            return RegistryKey.OpenBaseKey(hive, _view);
        }

        private RegistryLocation ParseRegPath(string path) {
            return ParseRegPath(path, true);
        }

        private RegistryLocation ParseRegPath(string path, bool pathIncludesValue) {
            //docs.microsoft.com/en-us/archive/blogs/vbteam/visual-basic-and-the-windows-registry-part-3
            // "\"...Like all strings in .NET, Path are immutable, so any of the Trim methods 
            // "simply return a new string that is the trimmed version of the string that was passed in."

            path = path.Trim();

            // Cannot register this hive by itself (or a blank string)
            if (string.IsNullOrEmpty(path) || path == @"/" || path == @"\")
                throw new ArgumentException("Undefined Registry Path.", "path");

            char[] sep = new char[] { '\\' };

            // Normalize the path to use '\' as the separator
            path = path.Replace('/', '\\');

            // Remove any leading or trailing separators
            path = path.TrimStart(sep);
            path = path.TrimEnd(sep);

            string[] split = path.Split(sep);
            int splitUpperBound = split.GetUpperBound(0);

            RegistryLocation regLoc = new RegistryLocation();
            TranslateHive(split[0], ref regLoc);

            int pathPrefixLength = split[0].Length;

            if (pathIncludesValue) {
                // Normal case where the value supplied is the name of the value (e.g. "HKLM\Key\ValueName")
                if (splitUpperBound > 1) {
                    regLoc.Value = split[splitUpperBound];

                    // Accounts for any trailing path characters after hive root or root-relative key path.
                    regLoc.Key = path.Substring(pathPrefixLength + 1,
                                        path.Length - pathPrefixLength - regLoc.Value.Length - 2);
                }
                else if (splitUpperBound > 0) {
                    regLoc.Value = split[splitUpperBound];
                }
                // else, no key and no value given
            }
            else {
                // Special case... the value supplied is the key name (e.g. "HKLM\NewKey")
                if (splitUpperBound > 0) {
                    regLoc.Value = string.Empty;

                    // Accounts for any trailing path characters after hive root or root-relative key path.
                    regLoc.Key = path.Substring(pathPrefixLength + 1,
                                        path.Length - pathPrefixLength - 1);
                }
            }

            return regLoc;
        }

        private void TranslateHive(string name, ref RegistryLocation loc) {
            switch (name.ToUpper()) {
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    loc.Root = "HKEY_LOCAL_MACHINE";
                    loc.Hive = RegistryHive.LocalMachine;
                    break;
                case "HKEY_CLASSES_ROOT":
                case "HKCR":
                    loc.Root = "HKEY_CLASSES_ROOT";
                    loc.Hive = RegistryHive.ClassesRoot;
                    break;
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    loc.Root = "HKEY_CURRENT_USER";
                    loc.Hive = RegistryHive.CurrentUser;
                    break;
                case "HKEY_CURRENT_CONFIG":
                case "HKCC":
                    loc.Root = "HKEY_CURRENT_CONFIG";
                    loc.Hive = RegistryHive.CurrentConfig;
                    break;
                case "HKEY_USERS":
                case "HKU":
                    loc.Root = "HKEY_USERS";
                    loc.Hive = RegistryHive.Users;
                    break;
                case "HKEY_PERFORMANCE_DATA":
                case "HKPD":
                    loc.Root = "HKEY_PERFORMANCE_DATA";
                    loc.Hive = RegistryHive.PerformanceData;
                    break;
                default:
                    throw new ArgumentException("Unrecognized Registry Hive Identifier");
            }
        }
        #endregion
    }
}

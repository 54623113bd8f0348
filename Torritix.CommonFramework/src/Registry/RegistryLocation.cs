/*
 * A parsed registry path: the hive, the hive's full name, the subkey path and the value name.
 */
using Microsoft.Win32;

namespace Torritix.CommonFramework.Registry {
    internal struct RegistryLocation {
        public RegistryHive Hive;
        public string Root;
        public string Key;
        public string Value;
    }
}

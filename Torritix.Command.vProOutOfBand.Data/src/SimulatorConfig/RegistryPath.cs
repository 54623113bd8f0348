/*
 * Builds registry path strings, each derived from the root key.
 */
using System;

namespace Torritix.Command.vProOutOfBand.Data.SimulatorConfig
{
    public static class RegistryPath
    {
        public static String RootKey = @"HKLM\Software\Wow6432Node\Torritix\AMTPlugin";
        /// <summary>
        /// Doubled braces leave a literal {0} placeholder after the root.
        /// </summary>
        public static String ValueFromRootFormat = $"{RootKey}\\{{0}}";
        public static String BackEndSimulationMode = string.Format(ValueFromRootFormat, "SimConfigData");
    }
}

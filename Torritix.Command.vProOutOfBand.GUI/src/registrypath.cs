/*
 * Defines full registry value paths and the generic helpers that read and write them through
 * SystemRegistry. Each path is a root key plus a value path: machine-wide under HKLM for install
 * data, and per-user under HKCU in the nested UserInterface class. ReadValue converts the stored
 * object to the requested type and returns the caller's default when the value is absent or will
 * not convert. SaveValue chooses the registry value kind from the type argument.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using Torritix.CommonFramework.Registry;

namespace Torritix.Command.vProOutOfBand.GUI
{
    public static class RegistryPath
    {
        public static readonly string RootKey = "HKLM\\Software\\Torritix\\CommandIntelvProOutOfBand";
        /// <summary>
        /// Joins the root with a value name; for example, "InstallPath" gives RootKey followed by
        /// \InstallPath.
        /// </summary>
        public static readonly string ValueFromRootFormat = RootKey + @"\{0}";
        // CVPRO_INSTALL_REGKEY 
        public static readonly string InstallPath = String.Format(RegistryPath.ValueFromRootFormat, "InstallPath");

        // Path for External Bios attribute list CSV file. Can be local or in shared share
        public static readonly string ExternalBiosAttributesConfig = String.Format(RegistryPath.ValueFromRootFormat, "ExternalBiosAttributesConfig");

		public static T ReadValue<T>(string path, T defval)
		{
			T ret = defval;

			var reg = new SystemRegistry();
			object objValue = reg.GetRegValue(path);

            // A missing value returns the default before any conversion is tried.
            if (objValue == null)
            {
                return defval;
            }

			if (typeof(T) == typeof(string))
			{
				// Strings take the stored object's ToString, and this branch has no fallback to
				// the default.
				ret = (T)((object)(objValue.ToString()));
			}
			else if (typeof(T) == typeof(bool))
			{
				try
				{
					// Convert.ToBoolean accepts a stored 1 or the text "True", while text such as
					// "yes" throws and so returns the default.
					ret = (T)((object)Convert.ToBoolean(objValue));
				}
				catch
				{
					return defval;
				}
			}
			else if (typeof(T) == typeof(int))
			{
				try
				{
					// An out-of-range number such as 5000000000, or text that is not a number,
					// throws here and returns the default.
					ret = (T)((object)Convert.ToInt32(objValue));
				}
				catch
				{
					return defval;
				}
			}
			else if (typeof(T) == typeof(double))
			{
				try
				{
					ret = (T)((object)Convert.ToDouble(objValue));
				}
				catch
				{
					return defval;
				}
			}
			else if (typeof(T).BaseType == typeof(Enum))
			{
                try
                {
                    // Enum.Parse accepts a member name such as "Secondary" and also a numeric
                    // string such as "1".
                    ret = (T)Enum.Parse(typeof(T), objValue.ToString());
                }
                catch
                {
                    // Enum.Parse throws ArgumentException if the
                    // value not found in the enum type. Handling this
                    // scenario to return default value.
                    return defval;
                }
            }
			else if (typeof(T) == typeof(object))
			{
				// For object, the raw stored value is returned with no conversion.
				ret = (T)objValue;
			}
			else
			{
				// Unsupported types throw instead of returning the default, because this branch
				// has no catch around it.
				throw new NotImplementedException(String.Format("Data type currently {0} not supported", typeof(T)));
			}

			return ret;
		}

		public static void SaveValue<T>(string valuePath, T value)
		{
			var reg = new SystemRegistry();

			var regPath = valuePath.ToString();

            if (typeof(T) == typeof(string))
			{
				reg.SetRegValue(regPath, value, RegistryValueKind.String);
			}
            else if (typeof(T) == typeof(int) || typeof(T) == typeof(double))
			{
				reg.SetRegValue(regPath, value, RegistryValueKind.DWord);
			}
			else
			{
				// Every other type, including bool, enums and nullable types, is passed with
				// RegistryValueKind.Unknown.
				reg.SetRegValue(regPath, value, RegistryValueKind.Unknown);
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "I like the nested structure")]
        public static class UserInterface
        {
            /// <summary>
            /// Per-user settings use their own HKCU root, separate from the machine-wide root of
            /// the outer class.
            /// </summary>
            public static readonly string RootKey = @"HKCU\Software\Torritix\CommandIntelvProOutOfBand\UI";
            public static readonly string ValueFromRootFormat = RootKey + @"\{0}";
            /// <summary>
            /// Values with a backslash in their name sit in subkeys; for example, this one resolves
            /// to the UI key, then Window, then Width.
            /// </summary>
            public static readonly string WindowWidth = String.Format(RegistryPath.UserInterface.ValueFromRootFormat, @"Window\Width");
            public static readonly string WindowHeight = String.Format(RegistryPath.UserInterface.ValueFromRootFormat, @"Window\Height");
            public static readonly string WindowState = String.Format(RegistryPath.UserInterface.ValueFromRootFormat, @"Window\State");
            public static readonly string KvmVideoOutput = String.Format(RegistryPath.UserInterface.ValueFromRootFormat, @"KVM\VideoOutput");
            public static readonly string KvmPromptForConsent = String.Format(RegistryPath.UserInterface.ValueFromRootFormat, @"KVM\PromptForConsent");
            public static readonly string SimulationMode = String.Format(RegistryPath.UserInterface.ValueFromRootFormat, @"SimConfigData");
            public static readonly string LanguageOverride = String.Format(RegistryPath.UserInterface.ValueFromRootFormat, @"Localization\Language");
            public static readonly string LoadExternalResources = String.Format(RegistryPath.UserInterface.ValueFromRootFormat, @"Localization\External");
            public static readonly string IsIntegrationSuite = String.Format(RegistryPath.UserInterface.ValueFromRootFormat, @"Dev\IsIntegrationSuite");
            public static readonly string FirstLaunch = String.Format(RegistryPath.UserInterface.ValueFromRootFormat, @"FirstLaunch");
        }
	}
}

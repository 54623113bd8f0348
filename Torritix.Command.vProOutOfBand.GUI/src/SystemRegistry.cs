namespace Torritix.Command.vProOutOfBand.GUI
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Microsoft.Win32;
   
   /// <summary>
   /// Helper class to access the system registry.
   /// </summary>
   /// <remarks>Minimal error checking is performed.</remarks>
    public class SystemRegistry
   {
      /// <summary>
      /// Left at RegistryView.Default by the parameterless constructor; every hive is opened with
      /// this view.
      /// </summary>
      private RegistryView _view;

      /// <summary>
      /// Default constructor. Uses the default registry view.
      /// </summary>
      public SystemRegistry()
      {
      }

      /// <summary>
      /// Lets callers choose the 32-bit or 64-bit registry view, which is then used for every hive
      /// this instance opens.
      /// </summary>
      public SystemRegistry(RegistryView view)
      {
         _view = view;
      }
      /// <summary>
      /// This method accesses a registry key directly with the full path. The last backslash character seperating the key path from the value
      /// is used to retreive a given registry value.
      /// </summary>
      /// <param name="pathWithVal">Path to a registry key and including the value to be retreived.</param>
      /// <param name="retIfNotFound">Value to be returned if the registry path/value is not found. Commonly used as String.Empty or 0.</param>
      /// <returns>Requested registry value or retIfNotFound if the value is not in the registry.</returns>
      public object GetRegValue(string pathWithVal, object retIfNotFound)
      {
         // The last path segment is taken as the value name and everything between the hive and it
         // as the key.
         RegistryLocation regLoc = ParseRegPath(pathWithVal, true);
         object retVal = null;

         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            // A null Key means the path held only a hive and a value name, so the value is read
            // from the hive root.
            if (regLoc.Key == null)
            {
               // A null default is passed so that a missing value can be told apart and replaced
               // by retIfNotFound below.
               retVal = rootKey.GetValue(regLoc.Value, null);
            }
            else
            {
               using (RegistryKey subKey = rootKey.OpenSubKey(regLoc.Key))
               {
                  // A missing key is not an error here; it also ends in retIfNotFound.
                  if (subKey != null)
                  {
                     retVal = subKey.GetValue(regLoc.Value, null);
                  }
               }
            }
         }

         // A stored registry value is never null, so null can only mean the key or value was not
         // found.
         return (retVal == null) ? retIfNotFound : retVal;
      }


      /// <summary>
      /// This method accesses a registry key directly with the full path. The last backslash character seperating the key path from the value
      /// is used to retreive a given registry value.
      /// </summary>
      /// <param name="pathWithVal">Path to a registry key and including the value to be retreived.</param>
      /// <returns>The value of the given registry key. An empty string will be returned if the key or value does not exist.</returns>
      public object GetRegValue(string pathWithVal)
      {
         return GetRegValue(pathWithVal, string.Empty);
      }

      /// <summary>
      /// Get a registry value given the path of the key, the name of the value you want, and a default if the value doesn't exist.
      /// </summary>
      /// <param name="keyPath">The path of the registry key.</param>
      /// <param name="value">The name of the registry value you want to read.</param>
      /// <param name="retIfNotFound">Value returned if the path or value aren't in the registry.</param>
      /// <returns>The value associated with that key in the registry or the 'retIfNotFound'.</returns>
      public object GetRegValue(string keyPath, string value, object retIfNotFound)
      {
         // Parsed as a key path only, so the value name comes from the separate parameter.
         RegistryLocation regLoc = ParseRegPath(keyPath, false);
         object retVal = null;

         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            if (regLoc.Key == null)
            {
               retVal = rootKey.GetValue(value, null);
            }
            else
            {
               using (RegistryKey subKey = rootKey.OpenSubKey(regLoc.Key))
               {
                  if (subKey != null)
                  {
                     retVal = subKey.GetValue(value, null);
                  }
               }
            }
         }

         return (retVal == null) ? retIfNotFound : retVal;
      }


      /// <summary>
      /// This method sets the value of the given registry value. A missing key is created.
      /// </summary>
      /// <param name="pathWithVal">A string with the path to a registry key and including the value to be set.</param>
      /// <param name="data">An object of data to place in the registry value. Its type should match the given RegistryValueKind designation.</param>
      /// <param name="dataType">A RegistryValueKind designation as to what kind of data this registry value should allow. 
      /// If there is a type mismatch subsequent operations in Windows Explorer and other programs will not work as expected.</param>
      public void SetRegValue(string pathWithVal, object data, RegistryValueKind dataType)
      {
         RegistryLocation regLoc = ParseRegPath(pathWithVal, true);
         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            if (regLoc.Key == null)
            {
               rootKey.SetValue(regLoc.Value, data, dataType);
            }
            else
            {
               // An existing key is opened writable; otherwise CreateSubKey creates it together
               // with any missing parent keys.
               if (RegKeyExists(regLoc) == true)
               {
                  using (RegistryKey subKey = rootKey.OpenSubKey(regLoc.Key, true))
                  {
                     subKey.SetValue(regLoc.Value, data, dataType);
                  }
               }
               else
               {
                  using (RegistryKey subKey = CreateRegKey(regLoc))
                  {
                     subKey.SetValue(regLoc.Value, data, dataType);
                  }
               }
            }

         }
      }



      /// <summary>
      /// Create a new registry value with the given data from a string representation of the path.
      /// </summary>
      /// <param name="pathWithVal">A string representation of the registry path. For example: Registry.CreateRegEntry(@"\HKey_Local_Machine\Software\Microsoft\Windows\CurrentVersion\Applets\" + MyProject.ThisProject.sProjectName + @"\LastRun", DateTime.Today.ToOADate())</param>
      /// <param name="data">An object of data to place in the registry value. Its type should match the given RegistryValueKind designation.</param>
      public void SetRegValue(string pathWithVal, object data)
      {
         // The value is always written as a string kind, whatever the type of data.
         SetRegValue(pathWithVal, data, RegistryValueKind.String);
      }

      /// <summary>
      /// Create a new registry value with the given data, Key vs. full Value path is used in this overload.
      /// </summary>
      /// <param name="keyPath">A string representation of the registry path. For example: Registry.CreateRegEntry(@"\HKey_Local_Machine\Software\Microsoft\Windows\CurrentVersion\Applets\" + MyProject.ThisProject.sProjectName + @"\LastRun", DateTime.Today.ToOADate())</param>
      /// <param name="value">The value for the given key.</param>
      /// <param name="data">An object of data to place in the registry value. Its type should match the given RegistryValueKind designation.</param>
      /// <param name="dataType">A RegistryValueKind designation as to what kind of data this registry value should allow. 
      /// If there is a type mismatch subsequent operations in Windows Explorer and other programs will not work as expected.</param>
      public void SetRegValue(string keyPath, string value, object data, RegistryValueKind dataType)
      {
         RegistryLocation regLoc = ParseRegPath(keyPath, false);
         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            if (regLoc.Key == null)
            {
               rootKey.SetValue(value, data, dataType);
            }
            else
            {
               if (RegKeyExists(regLoc) == true)
               {
                  using (RegistryKey subKey = rootKey.OpenSubKey(regLoc.Key, true))
                  {
                     subKey.SetValue(value, data, dataType);
                  }
               }
               else
               {
                  using (RegistryKey subKey = CreateRegKey(regLoc))
                  {
                     subKey.SetValue(value, data, dataType);
                  }
               }
            }

         }
      }


      /// <summary>
      /// Creates a new registry key.
      /// </summary>
      /// <param name="keyPath">A string path to the regitry key to be created.</param>
      public void CreateRegKey(string keyPath)
      {
         RegistryLocation regLoc = ParseRegPath(keyPath, false);
         // Only the side effect of creating the key matters, so the returned handle is closed at
         // once.
         RegistryKey subKey = CreateRegKey(regLoc);

         if (subKey != null)
         {
            subKey.Dispose();
         }
      }

      /// <summary>
      /// The caller owns the returned key and must dispose it. Disposing the root key does not
      /// close this separate handle.
      /// </summary>
      private RegistryKey CreateRegKey(RegistryLocation regLoc)
      {
         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            // CreateSubKey also opens the key when it already exists, and the key comes back
            // writable.
            return rootKey.CreateSubKey(regLoc.Key);
         }
      }


      /// <summary>
      /// Removes a registry key and all its subkeys.
      /// </summary>
      /// <remarks>Minimal error checking is performed.</remarks>
      /// <param name="keyPath">A string path to the regitry key to be removed.</param>
      public void DeleteRegKey(string keyPath)
      {
         RegistryLocation regLoc = ParseRegPath(keyPath, false);
         // A missing key is a no-op rather than an error.
         if (RegKeyExists(keyPath) == false)
         {
            return;
         }

         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            rootKey.DeleteSubKeyTree(regLoc.Key);
         }
      }

      /// <summary>
      /// Deletes the specified registry value if it exists.
      /// </summary>
      /// <param name="pathWithVal">A string representation of the registry path with val included.</param>
      public void DeleteRegValue(string pathWithVal)
      {
         RegistryLocation regLoc = ParseRegPath(pathWithVal, true);

         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            if (regLoc.Key == null)
            {
               // No existence check is made on this path. DeleteValue(string) throws
               // ArgumentException when the value does not exist.
               rootKey.DeleteValue(regLoc.Value);
            }
            else
            {
               using (RegistryKey subKey = rootKey.OpenSubKey(regLoc.Key, true))
               {
                  // Checked first because DeleteValue(string) throws when the value is missing, so
                  // a missing key or value does nothing.
                  if (subKey != null && subKey.GetValue(regLoc.Value, null) != null)
                  {
                     subKey.DeleteValue(regLoc.Value);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Get the sub keys of a given key path in list form.
      /// </summary>
      /// <param name="keyPath">A string representation of the registry path.</param>
      /// <returns>A List of sub key names.</returns>
      public List<string> GetRegSubKeys(string keyPath)
      {
         RegistryLocation regLoc = ParseRegPath(keyPath, false);
         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            if (regLoc.Key == null)
            {
               return new List<string>(rootKey.GetSubKeyNames());
            }
            using (RegistryKey subKey = rootKey.OpenSubKey(regLoc.Key))
            {
               if (subKey == null)
               {
                  // Unlike GetRegValue, a missing key throws here instead of yielding a default.
                  throw new SystemException("Registry Key Path Invalid");
               }
               else
               {
                  return new List<string>(subKey.GetSubKeyNames());
               }
            }
         }
      }

      /// <summary>
      /// Get the names of the values in a given key.
      /// </summary>
      /// <param name="keyPath">Path to the key that will be examined for values.</param>
      /// <returns>A List of strings.</returns>
      public List<string> GetRegKeyValues(string keyPath)
      {
         RegistryLocation regLoc = ParseRegPath(keyPath, false);
         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            if (regLoc.Key == null)
            {
               return new List<string>(rootKey.GetValueNames());
            }
            using (RegistryKey subKey = rootKey.OpenSubKey(regLoc.Key))
            {
               if (subKey == null)
               {
                  throw new SystemException("Registry Key Path Invalid");
               }
               else
               {
                  return new List<string>(subKey.GetValueNames());
               }
            }
         }
      }

      /// <summary>
      /// Used to retreive which registry value type the data in the registry is listed under.
      /// </summary>
      /// <param name="pathWithVal">A string representation of the registry path. For example: Registry.GetRegEntryDataType(@"\HKEY_LOCAL_MACHINE\SOFTWARE\Autodesk\HSMWorks\IP")</param>
      /// <returns>A RegistryValueKind value of the value's type.</returns>
      /// <remarks>Use SetRegValue() with dataType extension to change the type of a given key.</remarks>
      public RegistryValueKind GetRegValueType(string pathWithVal)
      {
         RegistryLocation regLoc = ParseRegPath(pathWithVal, true);

         return GetRegValueType(regLoc);
      }


      /// <summary>
      /// Used to retreive which registry value type the data in the registry is listed under where the value in this key is different than that given in the path.
      /// </summary>
      /// <param name="keyPath">A string representation of the registry path. For example: Registry.GetRegEntryDataType(@"\HKEY_LOCAL_MACHINE\SOFTWARE\Autodesk\HSMWorks\IP")</param>
      /// <param name="value">A value under the key path that will be examined.</param>
      /// <returns>A RegistryValueKind value of the value's type.</returns>
      public RegistryValueKind GetRegValueType(string keyPath, string value)
      {
         RegistryLocation regLoc = ParseRegPath(keyPath, false);
         // Replaces the empty Value that ParseRegPath sets for key-only paths.
         regLoc.Value = value;
         return GetRegValueType(regLoc);
      }

      private RegistryValueKind GetRegValueType(RegistryLocation regLoc)
      {
         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            if (regLoc.Key == null)
            {
               // GetValueKind throws when the named value does not exist.
               return rootKey.GetValueKind(regLoc.Value);
            }
            using (RegistryKey subKey = rootKey.OpenSubKey(regLoc.Key))
            {
               if (subKey == null)
               {
                  throw new SystemException("Registry Key Path Invalid");
               }
               return subKey.GetValueKind(regLoc.Value);
            }
         }
      }


      /// <summary>
      /// Evaluates whether a key exists at the given path.
      /// </summary>
      /// <param name="keyPath">A string path to the registry key to detect.</param>
      /// <returns>True/False depending on whether the key exists.</returns>
      public bool RegKeyExists(string keyPath)
      {
         RegistryLocation regLoc = ParseRegPath(keyPath, false);

         return RegKeyExists(regLoc);
      }

      private bool RegKeyExists(RegistryLocation regLoc)
      {
         using (RegistryKey rootKey = GetRootKey(regLoc.Hive))
         {
            if (regLoc.Key == null)
            {
               // A hive-only path counts as existing because OpenBaseKey returned a key.
               return rootKey != null;
            }


            using (RegistryKey subKey = rootKey.OpenSubKey(regLoc.Key))
            {
               return subKey != null;
            }
         }
      }


      /// <summary>
      /// Each call opens a new handle, and every caller disposes it through a using block.
      /// </summary>
      private RegistryKey GetRootKey(RegistryHive hive)
      {
         return RegistryKey.OpenBaseKey(hive, _view);
      }

      private RegistryLocation ParseRegPath(string path)
      {
         return ParseRegPath(path, true);
      }

      /// <summary>
      /// Example: "HKLM/Software/Foo/Bar" becomes "HKLM\Software\Foo\Bar" (21 chars). With
      /// pathIncludesValue, Value is "Bar" and Key is Substring(5, 21-4-3-2=12), giving
      /// "Software\Foo". Without it, Key is Substring(5, 21-4-1=16), giving "Software\Foo\Bar".
      /// </summary>
      private RegistryLocation ParseRegPath(string path, bool pathIncludesValue)
      {
         path = path.Trim();
         // A lone separator would leave no hive name once the separators are trimmed.
         if (string.IsNullOrEmpty(path) || path == "/" || path == "\\")
         {
            throw new ArgumentException("Undefined Registry Path.", "path");
         }
         char[] slashChars = {'\\'};
         // Both forward and back slashes are accepted as separators.
         path = path.Replace('/', '\\');
         // Leading and trailing separators are stripped so Split gives no empty first or last
         // segment.
         path = path.TrimStart(slashChars);
         path = path.TrimEnd(slashChars);

         string []regArray = path.Split(slashChars);
         // max is the segment count minus one. 0 means hive only, and 1 means hive plus one name.
         int max = regArray.GetUpperBound(0);
         RegistryLocation regLoc = new RegistryLocation();

         // The first segment must name a hive, or an ArgumentException is thrown.
         TranslateHive(regArray[0], ref regLoc);

         // The key text starts at pathPos + 1, just after the separator that follows the hive
         // name.
         int pathPos = regArray[0].Length;

         if (pathIncludesValue)
         {
            // With three or more segments there is a key as well as a value. With two, such as
            // "HKLM\Bar", only Value is set and Key stays null, which means the hive root.
            if (max > 1)
            {
               regLoc.Value = regArray[max];
               // The -2 accounts for the separator after the hive and the separator before the
               // value name.
               regLoc.Key = path.Substring(pathPos + 1, path.Length - pathPos - regLoc.Value.Length - 2);
            }
            else if (max > 0)
            {
               regLoc.Value = regArray[max];
            }
         }
         else
         {
            if (max > 0)
            {
               // Key-only paths carry an empty value name, which points at the key's default
               // value.
               regLoc.Value = string.Empty;
               regLoc.Key = path.Substring(pathPos + 1, path.Length - pathPos - 1);
            }
         }

         return regLoc;
      }


      private void TranslateHive(string name, ref RegistryLocation loc)
      {
         // Both full names and short forms are matched, ignoring case.
         switch (name.ToUpper())
         {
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
   }
}

namespace Torritix.Command.vProOutOfBand.Utils.Files
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using Torritix.CommonFramework.Logging;

   /// <summary>
   /// Temporary Directory class
   /// </summary>
   /// <remarks>
   /// This class creates a new temporary directory and cleans-up after itself once it goes out of scope.
   /// </remarks>
   public class TemporaryDirectory : IDisposable
   {
      /// <summary>
      /// Stores the single path common to all directories created by this instance of the program
      /// </summary>
      private static string __basePath = string.Empty;

      /// <summary>
      /// List of TemporaryDirectory objects created by this instance
      /// </summary>
      private static List<TemporaryDirectory> __TemporaryDirectoriesList = new List<TemporaryDirectory>();

      /// <summary>
      /// Full path to the temporary directory 
      /// </summary>
      private string _directory;

      /// <summary>
      /// Objects managing the temporary directory
      /// </summary>
      private DirectoryInfo _dirInfo;

      /// <summary>
      /// Require access to the object doing the disposal for cleanup of all directories in the static list
      /// </summary>
      /// <param name="newDirectory">the class that is being disposed</param>
      private void Register(TemporaryDirectory newDirectory)
      {
         // An instance is listed once, so a pass over the list disposes it once.
         if (__TemporaryDirectoriesList.Contains(newDirectory))
         {
            return;
         }

         __TemporaryDirectoriesList.Add(newDirectory);
      }

      /// <summary>
      /// Clears the list of tmp directories to be disposed of
      /// </summary>
      /// <remarks>Used by unit tests</remarks>
      public static void ClearTempDirectories()
      {
         __TemporaryDirectoriesList.Clear();
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="TemporaryDirectory"/> class.
      /// </summary>
      /// <remarks>
      /// Uses default .NET file system directory for the base directory 
      /// </remarks>
      public TemporaryDirectory()
      {
         this.Initialize();
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="TemporaryDirectory"/> class.
      /// </summary>
      /// <param name="basePath">Base directory for temporary directories created by instances of this class</param>
      public TemporaryDirectory(string basePath)
      {
         // The base path is static, so setting it here also changes where later
         // default-constructed instances are created.
         __basePath = basePath;
         this.Initialize();
      }

      /// <summary>
      /// Destructor for the <see cref="TemporaryDirectory"/> class.
      /// </summary>
      /// <remarks>
      /// Disposes all registered temporary directories.
      /// </remarks>
      ~TemporaryDirectory()
      {
         // Each finalized instance disposes every registered directory, not only its own. The
         // static list keeps each registered instance reachable until ClearTempDirectories is
         // called.
         __TemporaryDirectoriesList.ForEach((TemporaryDirectory dir) =>
         {
            dir.Dispose();
         });
      }

      /// <summary>
      /// Initializes the object's fields and property
      /// </summary>
      private void Initialize()
      {
         string randomName = System.IO.Path.GetRandomFileName().ToString();
         // The random name has an 8.3 form such as "abcd1234.xyz". Dropping the extension gives a
         // directory name like "abcd1234".
         randomName = System.IO.Path.GetFileNameWithoutExtension(randomName);

         // With an empty base path, Combine returns the bare random name, so the directory is
         // created under the current working directory.
         this._directory = System.IO.Path.Combine(__basePath, randomName);
         if (!Directory.Exists(this._directory))
         {
            Directory.CreateDirectory(this._directory);
         }

         this._dirInfo = new DirectoryInfo(this._directory);
         this.Register(this);
      }

      #region IDisposable Members

      /// <summary>
      /// Full path to the directory
      /// </summary>
      public string Path { get { return this._directory; } }

      /// <summary>
      /// Disposes the directory object and the directory
      /// </summary>
      public void Dispose()
      {
         // Calling this again does nothing once the directory is gone. A failed delete is
         // swallowed, so the directory may remain.
         if (Directory.Exists(this._directory))
         {
            try
            {
               // Recursive delete throws on read-only files, so file attributes are reset first.
               this.SetFileSystemFlags(this._directory);
               Directory.Delete(this._directory, true);
            }
            catch
            {
               // Directory not cleared, this should disappear the next time the 
               // operating system deletes temporary directories
            }
         }
      }

      /// <summary>
      /// Clear file system flags from directory and its contents
      /// </summary>
      /// <param name="path">Path to directory</param>
      private void SetFileSystemFlags(string path)
      {
         string[] files = Directory.GetFiles(path);
         string[] folders = Directory.GetDirectories(path);

         foreach (string file in files)
         {
            File.SetAttributes(file, FileAttributes.Normal);
         }

         foreach (string folder in folders)
         {
            this.SetFileSystemFlags(folder);
         }
      }

      #endregion
   }
}

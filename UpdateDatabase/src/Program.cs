/*
 * Copies a SQL Server Compact database file, upgrades the copy to the format of the loaded engine,
 * then adds a nullable os_name column to one of its tables. Main runs Parse, which fills the
 * static option fields and collects unrecognised arguments, and then ValidateParameters, which
 * reads those fields and throws on the first problem it finds. Any exception from any step is
 * passed to Usage, which writes the error and the usage line to the Windows event log and shows a
 * dialog unless the silent option was seen. The process exits with 0 on success and 1 on failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

namespace UpdateDatabase
{
  class Program
  {
    /// <summary>
    /// Main casts these to the exit code, so Success is 0 and Failure is 1.
    /// </summary>
    private enum ReturnCode
    {
      Success,
      Failure
    }

    /// <summary>
    /// Arguments are lower-cased before being compared with these names, so "-Force" and "/FORCE"
    /// both match.
    /// </summary>
    private const string PARAMETER_FORCE = "force";
    private const string PARAMETER_SILENT = "silent";
    private const string PARAMETER_SOURCE = "source";
    private const string PARAMETER_TARGET = "target";

    private const string PADDING = "       ";
    private const string APPLICATION_EVENT_LOG = "Application";
    private const string CONNECTION_STRING_FORMAT = "Data Source={0};Persist Security Info=False";
    private const string SDF_EXTENSION = ".sdf";

    /// <summary>
    /// The delimiter is optional: a bare "force" is accepted just like "-force" or "/force".
    /// </summary>
    private static string[] __parameterDelimiters = new string[] { "-", "/" };

    /// <summary>
    /// Parse sets these fields, and ValidateParameters, Usage and Main read them afterwards, so
    /// Parse must run first.
    /// </summary>
    private static bool __force = false;
    private static bool __silent = false;
    private static string __sourceDatabaseFile = null;
    private static string __targetDatabaseFile = null;
    private static string __name = null;

    private static string ApplicationName
    {
      get
      {
        if (String.IsNullOrWhiteSpace(__name))
        {
          __name = Assembly.GetEntryAssembly().GetName().Name;
        }

        return __name;
      }
    }
    
    private static EventLog __eventLog = null;

    /// <summary>
    /// On first use the source is registered under the Application log if it does not exist yet;
    /// registering usually needs administrator rights, so every caller wraps writes in a try/catch.
    /// </summary>
    private static EventLog ApplicationEventLog
    {
      get
      {
        if (__eventLog == null)
        {
          if (!EventLog.SourceExists(ApplicationName))
          {
            EventLog.CreateEventSource(ApplicationName, APPLICATION_EVENT_LOG);
          }

          __eventLog = new EventLog();
          __eventLog.Source = ApplicationName;
        }

        return __eventLog;
      }
    }
   
    /// <summary>
    /// Each argument is split at its first '=' only, so "/source=C:\db.sdf" gives option "source"
    /// and value "C:\db.sdf", and any later '=' stays in the value. A source or target given
    /// without '=' gets an empty value, which validation then rejects. A repeated option is
    /// accepted and the last value wins, while "force=yes" is reported as invalid.
    /// </summary>
    private static List<string> Parse(string[] args)
    {
      List<string> invalidArgs = new List<string>();

      if ((args == null) || (args.Length == 0))
      { 
        throw new Exception("No command line arguments specified.");
      }

      foreach (var arg in args)
      {
        string tempArg = arg;

        // Only one leading delimiter is removed, so "--force" is left as "-force" and ends up in
        // the invalid list.
        if (__parameterDelimiters.Contains(tempArg.Substring(0, 1)))
        {
          tempArg = tempArg.Substring(1);
        }

        string[] parameterParts = tempArg.Split(new char[] { '=' }, 2);
        string parameter = parameterParts[0];
        string parameterString = string.Empty;

        if (parameterParts.Length > 1)
        {
          parameterString = parameterParts[1];
        }

        switch (parameter.ToLowerInvariant())
        {
          case PARAMETER_FORCE:
            if (!String.IsNullOrEmpty(parameterString))
            { 
              invalidArgs.Add(arg);
            }
            else
            { 
              __force = true;
            }
            break;

          case PARAMETER_SILENT:
            if (!String.IsNullOrEmpty(parameterString))
            {
              invalidArgs.Add(arg);
            }
            else
            {
              __silent = true;
            }
            break;

          case PARAMETER_SOURCE:
            __sourceDatabaseFile = parameterString;
            break;

          case PARAMETER_TARGET:
            __targetDatabaseFile = parameterString;
            break;

          default:
            invalidArgs.Add(arg);
            break;
        }
      }

      return invalidArgs;
    }
    
    /// <summary>
    /// The checks run in a fixed order, and only the first failing one is reported; for example,
    /// the invalid arguments "a" and "b" give "Invalid command line option(s) specified: a, b".
    /// </summary>
    private static void ValidateParameters(List<string> invalidArgs)
    {
      string message = string.Empty;

      if (invalidArgs.Count > 0)
      {
        StringBuilder invalidOptions = new StringBuilder();

        int i = 0;
        
        foreach (var invalidArg in invalidArgs)
        { 
          if (i++ > 0)
          {
            invalidOptions.Append(", ");
          }

          invalidOptions.Append(invalidArg);
        }

        message = String.Format("Invalid command line option(s) specified: {0}", invalidOptions.ToString());
      }
      else if (String.IsNullOrEmpty(__sourceDatabaseFile))
      {
        message = "A source database file must be specified.";
      }
      else if(!File.Exists(__sourceDatabaseFile))
      {
        message = String.Format("The source file does not exist: \"{0}\"", __sourceDatabaseFile);
      }
      else if ((Path.GetExtension(__sourceDatabaseFile).Length == 0) || (string.Compare(Path.GetExtension(__sourceDatabaseFile), SDF_EXTENSION, true) != 0))
      {
        message = String.Format("The source file must have a \"{0}\" extension.", SDF_EXTENSION);
      }
      else if(String.IsNullOrEmpty(__targetDatabaseFile))
      {
        message = "A target database file must be specified.";
      }
      else if ((Path.GetExtension(__targetDatabaseFile).Length == 0) || (string.Compare(Path.GetExtension(__targetDatabaseFile), SDF_EXTENSION, true) != 0))
      {
        message = String.Format("The target file must have a \"{0}\" extension.", SDF_EXTENSION);
      }
      else if(File.Exists(__targetDatabaseFile) && !__force)
      {
        message = String.Format("The target file already exists, use force option to overwrite the file: \"{0}\"", __targetDatabaseFile);
      }
      else if (Path.GetDirectoryName(__targetDatabaseFile).Length > 0 && !Directory.Exists(Path.GetDirectoryName(__targetDatabaseFile)))
      {
        message = String.Format("The target directory does not exist: \"{0}\"", Path.GetDirectoryName(__targetDatabaseFile));
      }

      if(!String.IsNullOrEmpty(message))
      {
        throw new Exception(message);
      }
    }

    /// <summary>
    /// The error block is added only for a non-blank message. If Parse throws for empty arguments,
    /// the silent option was never read, so the dialog is still shown.
    /// </summary>
    private static void Usage(string message = "")
    {
      StringBuilder text = new StringBuilder();

      if(!String.IsNullOrWhiteSpace(message))
      {
        text.Append("Error:");
        text.Append(Environment.NewLine);
        text.Append(PADDING);
        text.Append(message);
        text.Append(Environment.NewLine);
        text.Append(Environment.NewLine);
      }

      text.Append("Usage:");
      text.Append(Environment.NewLine);
      text.Append(PADDING);

      string temp = string.Format("{0} [{1}] [{2}] {3}=<oldfile{5}> {4}=<newfile{5}>", ApplicationName, PARAMETER_SILENT, PARAMETER_FORCE, PARAMETER_SOURCE, PARAMETER_TARGET, SDF_EXTENSION);
      text.Append(temp);

      // A failed log write is ignored so that the dialog can still appear.
      try
      {
        ApplicationEventLog.WriteEntry(text.ToString(), EventLogEntryType.Error);
      }
      catch (Exception)
      {
        // The event log may be unavailable without rights to register the source.
      }

      if(!__silent)
      {
        MessageBox.Show(text.ToString(), "Usage", MessageBoxButtons.OK);
      }
    }

    static int Main(string[] args)
    {
      ReturnCode result = ReturnCode.Success;

      try
      {
        List<string> invalidArgs = Parse(args);

        ValidateParameters(invalidArgs);

        //  make sure source exists ...
        string connectionString = String.Format(CONNECTION_STRING_FORMAT, __sourceDatabaseFile);

        // A source in the current format is verified before anything is written, so a damaged file
        // never overwrites an existing target even with force.
        using (SqlCeEngine engine = new SqlCeEngine(connectionString))
        {
          try
          {
            // When Verify returns false, the exception stops the run before the copy, so the
            // target is never created or overwritten.
            if (!engine.Verify())
            {
                throw new Exception(string.Format("Invalid source database file: \"{0}\"", __sourceDatabaseFile));
            }
          }
          catch (SqlCeInvalidDatabaseFormatException)
          {
            // An older-format source cannot be verified by this engine before the upgrade.
          }
        }

        // The source is copied first and only the copy is upgraded, so the source file is never
        // modified.
        File.Copy(__sourceDatabaseFile, __targetDatabaseFile, __force);

        connectionString = String.Format(CONNECTION_STRING_FORMAT, __targetDatabaseFile);

        using (SqlCeEngine engine = new SqlCeEngine(connectionString))
        {
          // The target's own connection string is given as the upgrade destination, so the
          // upgraded database stays at the target path.
          engine.Upgrade(connectionString);
        }

        {
            string temp = string.Format("Successfully upgraded \"{0}\" to \"{1}\"", __sourceDatabaseFile, __targetDatabaseFile);
            try
            {
                ApplicationEventLog.WriteEntry(temp, EventLogEntryType.Information);
            }
            catch (Exception)
            {
                // The event log may be unavailable without rights to register the source.
            }
        }

        // This runs after the upgrade. If the ALTER fails, for example because the column already
        // exists, Main returns Failure but the upgraded target stays on disk.
        using (SqlCeConnection conn = new SqlCeConnection(connectionString))
        {
            conn.Open();

            // The column is nullable, so it can be added to a table that already has rows without
            // supplying a default value.
            string sql = "ALTER TABLE Torritix_OOBSystems ADD os_name NVARCHAR(256) NULL";
            using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
            {
                cmd.ExecuteNonQuery();
            }
        }
        {
            string temp = string.Format("Successfully added column 'os_name' to '{0}'", __targetDatabaseFile);
            try
            {
                ApplicationEventLog.WriteEntry(temp, EventLogEntryType.Information);
            }
            catch (Exception)
            {
                // The event log may be unavailable without rights to register the source.
            }
        }
      }
      catch (Exception ex)
      {
        // For example, a missing source produces "Error:", the padded text "The source file does
        // not exist: ..." and then the usage line.
        Usage(ex.Message);
        result = ReturnCode.Failure;
      }

      return (int)result;
    }
  }
}

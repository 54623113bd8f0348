/*
 * Runs PowerShell script text in a fresh runspace with positional arguments, either given directly
 * or read from a file, and turns the returned PSObjects into name/value lookups. runScriptFromFile
 * reads the file and hands its text to runScript. runScript opens a runspace, builds a one-command
 * pipeline, invokes it and closes the runspace. Failures are logged and come back as a null result
 * rather than an exception. The property helpers then read values from the returned objects.
 */
using System;
using System.Collections.Generic;

using System.Data.SqlServerCe;
using System.IO;


using System.Management.Automation;
using System.Management.Automation.Runspaces;

using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.PowerShell {
    public static class PSScriptManager  {

        public static int PSSCRIPT_SUCCESS = 0;
        public static int PSSCRIPT_UNRESPONSIVE = -1;
        public static int PSSCRIPT_ERROR = -2;

        /// <summary>
        /// Returns the pipeline output, or null if any step from opening the runspace through
        /// Invoke throws, including a null arguments collection, so callers must check for null
        /// rather than catch.
        /// </summary>
        public static ICollection<PSObject> runScript(string script, ICollection<object> arguments) {

            ICollection<PSObject> psObjects = null;

            //Create the Runspace and open it.
            Runspace runspace = RunspaceFactory.CreateRunspace();

            try {
                runspace.Open();

                //Create the command string for the runspace.
                System.Management.Automation.Runspaces.Command cmd = new System.Management.Automation.Runspaces.Command(script, true);

                foreach (object arg in arguments)
                {
                    // A null parameter name makes each argument positional, bound in the order the
                    // collection enumerates.
                    cmd.Parameters.Add(new CommandParameter(null, arg));
                }

                //Create a pipeline to run the ps script, then gather results.
                //Execute pipeline.
                Pipeline invoker = runspace.CreatePipeline();
                invoker.Commands.Add(cmd);
                psObjects = invoker.Invoke();

            } catch (Exception exc) {
                //Log general error.
                Log.Write(LogLevelEnum.Error, "UPOWSH-RST1: Error executing script: \r\n" + script);
                if (runspace == null) {
                    Log.Write(LogLevelEnum.Error, "UPOWSH-RST2: Runspace is null");
                }
                Log.Write(LogLevelEnum.Error, exc, "UPOWSH-RST3");
            }
            finally {
                // Close runs whether or not the script failed; a failure to close is logged as a
                // warning and swallowed, so it cannot replace the result.
                try {
                    runspace.Close();
                } catch {
                    Log.Write(LogLevelEnum.Warning, "UPOWSH-RST4: Run space failed to close");
                }
            }

            //return collection of PSObjects.
            return psObjects;
        }

        public static ICollection<PSObject> runScriptFromFile(string scriptPath, ICollection<object> arguments) {

            string pspath = null;
            try {
                pspath = File.ReadAllText(scriptPath);
            } catch (Exception exc) {
                Log.Write(LogLevelEnum.Error, "UPOWSH-RFF1: Error reading script file: " + scriptPath);
                Log.Write(LogLevelEnum.Error, exc, "");
                return null;
            }

            return runScript(pspath, arguments);
        }

        public static IDictionary<string, object> getPSObjectProperties(PSObject psObject) {
            IDictionary<string, object> psMetadata = new Dictionary<string, object>();

            PSMemberInfoCollection<PSPropertyInfo> properties = psObject.Properties;
            foreach (PSPropertyInfo property in (properties as PSMemberInfoCollection<PSPropertyInfo>)) {
                // Add throws on a repeated key, and the dictionary compares names
                // case-sensitively.
                psMetadata.Add(property.Name, property.Value);
            }

            return psMetadata;
        }

        public static object getPSObjectProperty(PSObject psObject, string propertyName) {
            foreach (PSPropertyInfo property in psObject.Properties) {
                // == is an ordinal, case-sensitive match; null comes back both when no property
                // matches and when the matching property's value is null.
                if (property.Name == propertyName) {
                    return property.Value;
                }
            }

            return null;
        }
    }
}

/*
 * Reads and deletes system records through a data context, inserts discovered systems, writes a
 * setup.bin to a USB drive and formats that drive. Each public database method creates its own
 * context through CreateDataContext and returns null if none is available. The USB path copies an
 * embedded USBFile.exe into a temporary directory and builds its command line with createArgsList
 * and the quoting helpers. It then runs the tool and judges success from the exit code and the
 * setup.bin timestamps. FormatDrive runs an embedded PowerShell script through PSScriptManager and
 * turns its numeric return value into a FormatDriveErrorType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Torritix.CommonFramework;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.PowerShell;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Utils.Files;
using Torritix.Command.vProOutOfBand.Utils.Settings;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
	public partial class Storage : IStorage
	{
		/// <summary>
		/// Returns a LINQ to SQL query rather than a list, so rows are read only when the caller
		/// enumerates it. IsIntegrationSuite picks the source: the computer-systems view or the
		/// systems table. Both are ordered by domain, then host.
		/// </summary>
		public IEnumerable<SccmSystem> GetSccmSystems()
		{
			TorritixAMTPlugin context = CreateDataContext();
			if (context == null)
			{
				Log.Write(LogLevelEnum.error, "STORG-GSS1", "Unable to get dc");
				return null;
			}

			IEnumerable<SccmSystem> sccmSystems = null;
			if (ProgramConfigData.IsIntegrationSuite)
			{
				Log.Write(LogLevelEnum.normal, "STORG-GSS2", "retrieve sccmSystems from view");
				sccmSystems = from s in context.v_TORRITIX_AMT_GS_COMPUTER_SYSTEMs
				              orderby s.DomainName, s.HostName
				              select new SccmSystem(s.HostName, s.DomainName, s.Model, s.ServiceTag, s.OSName);
				// A query expression yields a non-null query object, so this message is written
				// before any row has been read.
				if (sccmSystems != null)
				{
					Log.Write(LogLevelEnum.error, "STORG-GSS3", "sccmSystems data retrieved successfully");
				}
			}
			else
			{
				sccmSystems = from s in context.Torritix_OOBSystems
				              orderby s.Domain, s.Host
				              select new SccmSystem(s.Host, s.Domain, s.Machine_model, s.Service_tag, s.Os_name);
			}


			return sccmSystems;
		}

		/// <summary>
		/// Also a deferred query over the systems table, ordered by host. Initialized is passed to
		/// DiscoveredSystem as its string form, such as "0".
		/// </summary>
		public IEnumerable<DiscoveredSystem> GetDiscoveredSystems()
		{
			TorritixAMTPlugin context = CreateDataContext();
			if (context == null)
			{
				Log.Write(LogLevelEnum.error, "STORG-GDS1", " Unable to get dc");
				return null;
			}

			IEnumerable<DiscoveredSystem> discoveredSystems = null;

			discoveredSystems = from s in context.Torritix_OOBSystems
			                    orderby s.Host
			                    select new DiscoveredSystem(s.Network_address, s.Fw_version, s.Network_address, s.Machine_model, s.Service_tag, s.Os_name, s.Initialized.ToString());
			if (discoveredSystems != null)
			{
				Log.Write(LogLevelEnum.normal, "STORG-GDS2", "discoveredSystems data retrieved successfully");
			}
			Log.Write(LogLevelEnum.error, "STORG-GDS3", " Exiting");
			return discoveredSystems;
		}

		/// <summary>
		/// Each host string is looked up with getSystemRecord, and hosts with no record are
		/// skipped. One exception ends the loop for all remaining hosts and is only logged.
		/// </summary>
		public void CleanTorritix_OOBSystems(List<string> systems)
		{
			TorritixAMTPlugin context = CreateDataContext();
			try
			{
				foreach (string host in systems)
				{
					//search the database with the address

					var rec = getSystemRecord(context, host);
					if (rec != null)
					{
						// Report and client rows that point at the system are removed before the
						// system row itself. DeleteClients submits on this shared context, and
						// DeleteSystem then deletes the system row through a context of its own.
						removeBatteryReportRecords(context, rec.Pk_id);
						removeHardwareInventoryReportRecords(context, rec.Pk_id);
						removeProvisioningReportRecord(context, rec.Pk_id);
						removeIntelManageabilityReportRecord(context, rec.Pk_id);
						DeleteClients(rec.Pk_id, context);
						DeleteSystem(rec.Pk_id);
					}
				}
			}
			catch
			{
				Log.Write(LogLevelEnum.normal, "STORG-COS1", " Error occurred deleting systems");
			}
		}

		/// <summary>
		/// Builds the host list from the NetworkAddress of every system GetSccmSystems returns and
		/// hands it to CleanTorritix_OOBSystems. If GetSccmSystems returns null, the foreach throws
		/// and the catch logs it.
		/// </summary>
		public void ClearTorritix_OOBSystems()
		{
			TorritixAMTPlugin context = CreateDataContext();
			List<string> systems = new List<string>();
			try
			{
				IEnumerable<SccmSystem> sccmSystems = GetSccmSystems();

				foreach (SccmSystem system in sccmSystems)
				{
					systems.Add(system.NetworkAddress.ToString());
				}

				CleanTorritix_OOBSystems(systems);
			}
			catch
			{
				Log.Write(LogLevelEnum.normal, "STORG-COS2", " Error occurred clearing systems");
			}
		}

		/// <summary>
		/// Deletes every client row whose Fk_system_id equals systemID and submits at once. Returns
		/// true even when no row matched, and false on a null context or any exception.
		/// </summary>
		private bool DeleteClients(int systemID, TorritixAMTPlugin dc)
		{
			bool success = false;
			try
			{
				Log.Write(LogLevelEnum.error, "STORG-DCT1", "systemID: {0}", systemID);

				if (dc == null)
				{
					return false;
				}

				IEnumerable<Torritix_OOBClients> clients = dc.Torritix_OOBClients.Where(c => c.Fk_system_id == systemID);

				dc.Torritix_OOBClients.DeleteAllOnSubmit(clients);
				dc.SubmitChanges();
				success = true;
				Log.Write(LogLevelEnum.error, "STORG-DCT2", " Exiting");
			}
			catch (Exception)
			{
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Opens a separate context and looks the record up by numeric id. It removes and submits
		/// only when the record is found, and returns true when it is already missing.
		/// </summary>
		private bool DeleteSystem(int systemID)
		{
			bool success = false;
			try
			{
				Log.Write(LogLevelEnum.error, "STORG-DST1", "systemID: {0}", systemID);

				TorritixAMTPlugin context = CreateDataContext();
				if (context == null)
				{
					return false;
				}

				Torritix_OOBSystems res = getSystemRecord(context, systemID);
				if (res != null)
				{
					removeSystemRecord(context, systemID);
					context.SubmitChanges();
				}

				success = true;
				Log.Write(LogLevelEnum.normal, "STORG-DST2", "Delete system success");
			}
			catch (Exception ex)
			{
				Log.Write(LogLevelEnum.error, ex, "STORG-DST3");
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Inserts one new system row per discovered client with blank model, asset, BIOS and
		/// service fields. All rows are sent in a single SubmitChanges. An exception there is
		/// logged and rethrown, so no query is returned.
		/// </summary>
		public IEnumerable<SccmSystem> SetSbsSystems(List<DiscoveredSystem> DiscoveredClients)
		{
			TorritixAMTPlugin context = CreateDataContext();
			if (context == null)
			{
				Log.Write(LogLevelEnum.error, "STORG-SSS1", "Unable to get dc");
				return null;
			}
			try
			{
				foreach (var system in DiscoveredClients)
				{
					var TorritixSystem = new Torritix_OOBSystems();
					// The entity can be registered before its fields are set because LINQ to SQL
					// reads the values only at SubmitChanges.
					context.Torritix_OOBSystems.InsertOnSubmit(TorritixSystem);

					// Splits at the first dot only, so "pc1.corp.example.com" gives Host "pc1" and
					// Domain "corp.example.com". A name with no dot gets an empty domain.
					string[] Host = system.HostName.Split(new char[] { '.' }, 2, StringSplitOptions.None);
					TorritixSystem.Domain = Host.Length > 1 ? Host[1] : String.Empty;
					TorritixSystem.Host = Host[0];
					TorritixSystem.Machine_model = "";
					TorritixSystem.Last_updated = DateTime.Now;
					// The full unsplit name is kept here, such as "pc1.corp.example.com", while
					// Host keeps only "pc1".
					TorritixSystem.Network_address = system.HostName.ToString();
					TorritixSystem.Asset_tag = "";
					TorritixSystem.Bios_version = "";
					TorritixSystem.Fw_version = system.AmtVersion.ToString();
					TorritixSystem.Service_tag = "";
					TorritixSystem.Initialized = 0;
				}
				Log.Write(LogLevelEnum.error, "STORG-SSS3", "submitting changes");
				context.SubmitChanges();
			}
			catch (Exception ex)
			{
				Log.Write(LogLevelEnum.normal, ex, "STORG-SSS2: ");
				throw ex;
			}
			// The returned query covers every row in the table, including rows that existed before
			// this call, and reports "N/A" as the OS name.
			IEnumerable<SccmSystem> sccmSystems = from s in context.Torritix_OOBSystems
			                                      orderby s.Domain, s.Host
			                                      select new SccmSystem(s.Host, s.Domain, s.Machine_model, s.Service_tag, "N/A");
			Log.Write(LogLevelEnum.error, "STORG-SSS3", "Returning systems ");
			return sccmSystems;
		}

		/// <summary>
		/// Returns false only from the early returns below: a nonzero exit code, no setup.bin
		/// afterwards, or an existing setup.bin whose creation and write times did not change.
		/// Every other path reaches the final return true.
		/// </summary>
		public bool ExportCertificateHash(string currentPassword, string newPassword,
		                                  string usbDrive, string setupVersion,
		                                  FileSystemType? fileSystem, bool startOOBProv, int maxSystems, bool enableUCPolicyConfig,
		                                  Certificate certificates)
		{
			string certificatesString = string.Empty;
			// Uses the Certificate's ToString for the log line. With null certificates the logged
			// value is a single space.
			certificatesString += certificates + " ";

			Log.Write(LogLevelEnum.error,
			          "STORG-ECH1: \r\nusbDrive: {0}\r\nsetupVersion: {1}\r\nfileSystem: {2}\r\nstartOOBProv: {3}\r\nmaxSystems: {4}\r\ncertificates: {5}",
			          usbDrive, setupVersion, fileSystem, startOOBProv, maxSystems, certificatesString);
			bool success = true;

			// Strips one trailing backslash from the drive path before it is combined with
			// "setup.bin".
			if (usbDrive.EndsWith(@"\"))
			{
				usbDrive = usbDrive.Substring(0, usbDrive.Length - 1);
			}

			if (success)
			{
				//Export the certificate hash to USB
				var list = new List<object>();

				// USBFile.exe and its working directory exist only inside this using block. The
				// process must finish before the block ends.
				using (var embeddedFileDir = new TemporaryDirectory(Defs.UserSettings.TempDownloadDirectory))
					//Create a temp directory to store USBFile files.
				{
					// Get the directory
					string path = embeddedFileDir.Path;

					//Write down the USBFile.exe from resource to above mentioned temp location
					WriteEmbeddedResourceToFileSystem("Torritix.Command.vProOutOfBand.Data.Resources.USBFile.exe",
					                                  Path.Combine(path, "USBFile.exe"));

					Assembly assembly = Assembly.GetExecutingAssembly();
					string resourceName = "Torritix.Command.vProOutOfBand.Data.Resources.ExportCertificateHash.ps1";
					string scriptToExecute = string.Empty;
					// GetManifestResourceStream returns null for an unknown resource name, and the
					// StreamReader constructor then throws.
					using (Stream stream = assembly.GetManifestResourceStream(resourceName))
						using (StreamReader reader = new StreamReader(stream))
						{
							scriptToExecute = reader.ReadToEnd();
						}

					//Prepare the USBFile.exe process
					var process = new ProcessStartInfo();
					// Only the extracted USBFile.exe in the temporary directory is run, and that
					// directory is also the working directory.
					process.FileName = Path.Combine(path, "USBFile.exe");

					//Prepare the argument list for USBFile.exe
					string argsList = createArgsList(path, currentPassword, newPassword, usbDrive, setupVersion,
					                                 (startOOBProv == true ? "1" : "0"),
					                                 maxSystems.ToString(), (enableUCPolicyConfig == true ? "1" : "0"), certificates == null ? null : certificates.CertificatePath,
					                                 certificates == null ? null : certificates.FriendlyName, certificates == null ? null : certificates.HashAlgorithmStrings[(int)certificates.HashAlgorithm.GetValueOrDefault()]);

					// With null certificates, all three certificate values are null, so
					// createArgsList leaves out -hash. Otherwise the algorithm text comes from
					// HashAlgorithmStrings, indexed by the enum value, or by 0 when HashAlgorithm
					// is unset.
					process.Arguments = argsList;
					process.CreateNoWindow = true;
					// Redirecting stdout and stderr requires UseShellExecute to be false, which is
					// set just below.
					process.RedirectStandardError = true;
					process.RedirectStandardOutput = true;
					process.UseShellExecute = false;
					process.WindowStyle = ProcessWindowStyle.Hidden;
					process.WorkingDirectory = path;
					process.Verb = "runas";

					//Things to check whether the file got created or not.
					DateTime oldCreationDate = DateTime.Now;
					// These Now values are only placeholders. They are compared only when
					// setup.bin already existed, and in that case both are overwritten below.
					DateTime oldLastAccessDate = DateTime.Now;
					bool isSetUpBINExists = false;

					//Fetch existing setup.bin timestamps
					if (File.Exists(Path.Combine(usbDrive, "setup.bin")))
					{
						isSetUpBINExists = true;
						FileInfo existingFileInfo = new FileInfo(Path.Combine(usbDrive, "setup.bin"));
						oldCreationDate = existingFileInfo.CreationTime;
						// oldLastAccessDate holds the file's LastWriteTime, not its access time.
						// The comparison below checks the same property.
						oldLastAccessDate = existingFileInfo.LastWriteTime;
					}

					//Start the command line process of creating setup.bin which include hash
					using (Process cmd = Process.Start(process))
					{
						//Read the error output if any, alongside the standard output
						cmd.BeginErrorReadLine();

						//Any terminal error thrown by USBFile.exe will be read here as standardOutStr
						string standardOutStr = cmd.StandardOutput.ReadToEnd();

						//Wait until process is completed
						cmd.WaitForExit();
						// Stdout is read to the end before waiting, and stderr is drained
						// asynchronously. This keeps USBFile.exe from stalling on a full pipe,
						// which would leave WaitForExit waiting for good.
						if (cmd.HasExited)
						{
							//Get the exit code of process
							int exitCode = cmd.ExitCode;
							// Exit code 0 alone does not count as success. setup.bin must also be
							// present on the drive.
							if (exitCode == 0)
							{
								//Check if setup.bin is there in USB drive, if it is there then it was a success scenario, else it was a failure.
								if (File.Exists(Path.Combine(usbDrive, "setup.bin")))
								{
									// For example, if the old file was created at 10:00 and last
									// written at 10:05 and both times are unchanged after the run,
									// the tool wrote nothing new and the result is false.
									if (isSetUpBINExists) //If setup.bin was there in USB drive
									{
										FileInfo newFileInfo = new FileInfo(Path.Combine(usbDrive, "setup.bin"));
										//If created and modified time stamps are changed then new file has been created
										if (newFileInfo.CreationTime != oldCreationDate ||
										    newFileInfo.LastWriteTime != oldLastAccessDate)
										{
											success = true;
											Log.Write(LogLevelEnum.error, "STORG-CH01",
											          "Successfully added setup.bin to USB");
											return success;
										}
											//File timestamps not changed, hence no new file has been downloaded
										else
										{
											success = false;
											Log.Write(LogLevelEnum.error,
											          "STORG-CH01: Provision was not successful.No new setup.bin added to USB \n {0}",
											          standardOutStr);
											return success;
										}
									}
									else //Setup.bin was not there in USB drive, so it has been newly created
									{
										// No earlier setup.bin existed, so its presence now is
										// taken as success. Control falls through to the final log
										// and return true.
										success = true;
									}
								}
								else
								{
									//There was no setup.bin added to the drive
									success = false;
									Log.Write(LogLevelEnum.error,
									          "STORG-CH01: provision was not successful. Below is the USBFile error message. \n {0}",
									          standardOutStr);
									return success;
								}
							}
							else
							{
								//Exit code was failure
								success = false;
								Log.Write(LogLevelEnum.error,
								          "STORG-CH01: provision was not successful. Below is the USBFile error message \n {0}",
								          standardOutStr);
								return success;
							}
						}
						else
						{
							//process exited with some internal so cannot say success at this stage. Keep success = true so that the process is still continued.
							success = true;
						}
					}
				}

				//Log message saying completed
				Log.Write(LogLevelEnum.error, "STORG-ECH2: result: {0}", success);
			}
			// Reached only after the success paths, so the value is always true.
			return true;
		}

		/// <summary>
		/// Reads its values by position, so the order must match the call in ExportCertificateHash.
		/// For example, with passwords admin and "P@ss word", version 3, prov "1", max "5", consent
		/// "0" and no certificate, the result ends with: admin "P@ss word" -v 3 -amt -ztc 1 -prov 1
		/// -consume 1 -nrec 5 -userConsentPolicy 0.
		/// </summary>
		private string createArgsList(params string[] values)
		{
			//Source Path
			string sourcePath = values[0];
			string currentPassword = values[1];
			string newPassword = values[2];
			string usbDrivePath = values[3];
			string setupVersion = values[4];
			string startOOBProv = values[5];
			string maxSystemsCount = values[6];
			string enableUnconfiguration = values[7];
			string certificatePath = values[8];
			string certFriendlyName = values[9];
			string certHashAlgo = values[10];

			//Basic arguments
			string argStr = string.Format(" -create {0} {1} {2} -v {3} -amt -ztc 1 -prov {4}", EnclosedArgument(usbDrivePath + "setup.bin"), QuoteArgument(currentPassword), QuoteArgument(newPassword), QuoteArgument(setupVersion), startOOBProv);
			// "0" leaves out -consume and -nrec, while any other number, negative ones included,
			// adds them. A non-numeric string would make Convert.ToInt32 throw a FormatException.
			if (maxSystemsCount != null && Convert.ToInt32(maxSystemsCount) != 0)
			{
				argStr += string.Format(" -consume 1 -nrec {0}", maxSystemsCount);
			}

			argStr += string.Format(" -userConsentPolicy {0}", enableUnconfiguration);

			// -hash is added only when a certificate path is given. A null friendly name then
			// becomes "" through EnclosedArgument.
			if (certificatePath != null)
				argStr += string.Format(" -hash {0} {1} {2}", EnclosedArgument(certificatePath), EnclosedArgument(certFriendlyName), certHashAlgo);


			return argStr;
		}

		//Quote a command line argument only when it holds whitespace or quotes
		private static string QuoteArgument(string value)
		{
			// Null or empty values are returned as they are, and string.Format writes them as
			// nothing. Both regexes follow the Windows argument-parsing rules. Backslashes before
			// a quote are doubled and the quote is escaped, so a"b becomes "a\"b". Trailing
			// backslashes are doubled so they do not escape the closing quote.
			if (string.IsNullOrEmpty(value) || value.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
				return value;
			string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
			escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
			return "\"" + escaped + "\"";
		}

		//Always enclose a command line argument in quotes, escaping embedded quotes
		private static string EnclosedArgument(string value)
		{
			// Always quotes, with the same escaping as QuoteArgument. A null or empty value
			// becomes "".
			string escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
			escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
			return "\"" + escaped + "\"";
		}

		/// <summary>
		/// Passes the trimmed drive and "fat" or "fat32" to the script. Any value other than FAT,
		/// null included, selects fat32. res stays -1 when nothing can be parsed. Casting an int to
		/// an enum accepts any number, so -1 or an unknown code comes back as a
		/// FormatDriveErrorType value with no named member.
		/// </summary>
		public FormatDriveErrorType FormatDrive(string usbDrive, FileSystemType? fileSystem)
		{
			Log.Write(LogLevelEnum.normal, "STORG-FTD1",
			          "Starting drive format for usbDrive: " + usbDrive + Log.STR_DELIM + "fileSystem: " +
			          fileSystem);

			bool success = false;
			int res = -1;

			//Remove trailing '\\' if any. Remove-Item failed without this measure.
			if (usbDrive.EndsWith(@"\"))
				usbDrive = usbDrive.Substring(0, usbDrive.Length - 1);
			ICollection<object> args = new List<object>();
			args.Add(usbDrive);
			args.Add(fileSystem == FileSystemType.FAT ? "fat" : "fat32");

			// Get the current assembly
			Assembly assembly = Assembly.GetExecutingAssembly();
			string resourceName = "Torritix.Command.vProOutOfBand.Data.Resources.FormatDrive.ps1";
			string scriptToExecute = string.Empty;

			using (Stream stream = assembly.GetManifestResourceStream(resourceName))
				using (StreamReader reader = new StreamReader(stream))
				{
					scriptToExecute = reader.ReadToEnd();
				}

			ICollection<PSObject> ret = PSScriptManager.runScript(scriptToExecute, args);
			// SingleOrDefault throws InvalidOperationException if the script returns more than one
			// object. An empty result gives null and leaves res at -1.
			var psObject = ret != null ? ret.SingleOrDefault() : null;
			if (psObject != null)
			{
				// A ReturnValue property is preferred. The object's own string form is parsed only
				// when that property is null.
				object tempValue = PSScriptManager.getPSObjectProperty(psObject,"ReturnValue");
				if (tempValue != null)
				{
					if (int.TryParse(tempValue.ToString(), out res))
					{
						success = (res == 0);
					}
				}
				else if (int.TryParse(psObject.ToString(), out res))
				{
					success = (res == 0);
				}
			}
			Log.Write(LogLevelEnum.error, "STORG-FTD5", "result: " + success);
			Log.Write(LogLevelEnum.error, "STORG-FTD6", " Exiting FormatDrive with result: " + success);

			return (FormatDriveErrorType)res;
		}

		#region EmbeddedFile_Helper

		//Dump the file to the given destination
		private void WriteEmbeddedResourceToFileSystem(string resourceName, string destPath)
		{
			// Copies the resource in 10240-byte chunks into memory and then writes the whole file
			// at once. Reading continues only while a chunk fills the buffer completely.
			Assembly assembly = Assembly.GetExecutingAssembly();
			int bufferSize = 10240;
			byte[] buffer = new byte[bufferSize];

			using (BinaryReader br = new BinaryReader(assembly.GetManifestResourceStream(resourceName)))
			{
				using (MemoryStream ms = new MemoryStream())
				{
					int bytesRead = 0;
					do
					{
						bytesRead = br.Read(buffer, 0, bufferSize);
						if (bytesRead > 0)
						{
							ms.Write(buffer, 0, bytesRead);
						}
					} while (bytesRead == bufferSize);

					File.WriteAllBytes(destPath, ms.ToArray());
					// Pauses between 2048 and 4095 ms after the write, then returns.
					Sleep(2048, 4096, "Write File: " + destPath);
				}
			}
		}

		/// <summary>
		/// Random.Next excludes max, so the wait ranges from min to max minus one milliseconds.
		/// msgDebug is not used by this method.
		/// </summary>
		private void Sleep(int min, int max, string msgDebug)
		{
			Random r = new Random();
			int random = r.Next(min, max);
			Thread.Sleep(random);
		}

		#endregion
	}
}

/*
 * Reads scheduled out-of-band tasks and stored device reports from the database, and writes
 * reports back, through a LINQ to SQL data context. The getTask builders turn a generic task row
 * into a typed task object. For BIOS password and power tasks they first read a per-task detail
 * row, and return null when that row is missing. GetReportContent and SetReportContent each create
 * a data context and hand it to the get or set helper for the requested report type. The getters
 * look up each network address's system row and map report columns onto report objects, skipping
 * systems that are not initialized or have no report rows. The setters upsert the system row,
 * insert or overwrite the report rows, and commit everything with submitChanges.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Data.Reports;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    ////////////////////////////////////////////////////////////////////////
    public partial class Storage : IStorage
    {
        // Pull the BIOS password record for the specified task from the database and
        // translate into a ConfigureBIOSPassword task to facilitate processing.
        private Tasks.Task getTaskConfigureBIOSPassword(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            // Stays null when no BIOS password detail row exists, so callers must be ready for a
            // null task.
            Tasks.ConfigureBIOSPassword task = null;

            // The BIOS settings live in their own table, keyed by the task row's primary key
            // rather than stored on the task row itself.
            Torritix_OOBBIOSConfigPasswords biosPwdRec = getBIOSConfigPasswordRecord(dc, taskRec.Pk_id);
            if (biosPwdRec != null)
            {
                task = new Tasks.ConfigureBIOSPassword();
                // The common fields from the task row are filled before the BIOS-specific fields
                // below are copied in.
                initializeTask(dc, taskRec, task);

                // A flag column counts as true only when it is exactly 1, so 0, 2 or any other
                // value gives false.
                task.AdminPasswordSet = (biosPwdRec.Admin_password_set == 1);
                // The password is copied in its stored, still-encrypted form; nothing here
                // decrypts it.
                task.AdminPasswordEncrypted = biosPwdRec.Admin_password;
                task.AdminPasswordLengthSet = (biosPwdRec.Admin_password_length_set == 1);
                // Nullable.Value throws InvalidOperationException when the column is null, so
                // every BIOS password row must carry min and max lengths for both passwords.
                task.AdminPasswordMin = biosPwdRec.Admin_password_min.Value;
                task.AdminPasswordMax = biosPwdRec.Admin_password_max.Value;
                task.AdminPasswordClear = biosPwdRec.Admin_password_clear == 1;

                task.SystemPasswordSet = (biosPwdRec.System_password_set == 1);
                task.SystemPasswordEncrypted = biosPwdRec.System_password;
                task.SystemPasswordLengthSet = (biosPwdRec.System_password_length_set == 1);
                task.SystemPasswordMin = biosPwdRec.System_password_min.Value;
                task.SystemPasswordMax = biosPwdRec.System_password_max.Value;
                task.SystemPasswordClear = biosPwdRec.System_password_clear == 1;

                task.ContinueOnError = (biosPwdRec.Continue_on_error == 1);
                task.Reboot = (biosPwdRec.Reboot == 1);
            }
            else
            {
                // After logging, the method returns null and no partially filled task is produced.
                Log.Write(LogLevelEnum.Error, "STORG-GTP1: Unable to locate BIOS password configuration record" +
                    " for task: {0}", taskRec.Pk_id);
            }

            return task;
        }

        // Pull the power command record for the specified task from the database and
        // translate into a MangePower task to facilitate processing.
        private Tasks.Task getTaskManagePower(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Tasks.ManagePower task = null;

            // The power command detail row is looked up by the task's primary key, the same way
            // the BIOS password row is.
            Torritix_OOBPowerCommands powerCmdRec = getPowerCommandRecord(dc, taskRec.Pk_id);
            if (powerCmdRec != null)
            {
                task = new Tasks.ManagePower();
                initializeTask(dc, taskRec, task);
                // Enum.ToObject does not check that the stored number is a defined PowerCommand,
                // so an unknown number becomes an unnamed enum value rather than an error.
                task.PowerCommand = (Tasks.PowerCommand)Enum.ToObject(typeof(Tasks.PowerCommand), powerCmdRec.Power_command);
            }
            else
            {
                Log.Write(LogLevelEnum.Error, "STORG-GTN1: Unable to locate power command record" +
                    " for task: {0}", taskRec.Pk_id);
            }

            return task;
        }

        // Create a WipeHdd task and initialize from the task record
        private Tasks.Task getTaskWipeHdd(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            // No detail row is read for this kind, so the task is always created and never null;
            // the other simple builders below follow the same pattern.
            Tasks.WipeHdd task = new Tasks.WipeHdd();
            initializeTask(dc, taskRec, task);
            return task;
        }

        // Create a RetrieveHdd task and initialize from the task record
        private Tasks.Task getTaskRetrieveHdd(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Tasks.RetrieveHdd task = new Tasks.RetrieveHdd();
            initializeTask(dc, taskRec, task);
            return task;
        }

        // Create a QueryIntelManageability task and initialize from the task record
        private Tasks.Task getTaskQueryIntelManageability(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Tasks.QueryIntelManageability task = new Tasks.QueryIntelManageability();
            initializeTask(dc, taskRec, task);
            return task;
        }

        // Create a QueryProvisioning task and initialize from the task record
        private Tasks.Task getTaskQueryProvisioning(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Tasks.QueryProvisioning task = new Tasks.QueryProvisioning();
            initializeTask(dc, taskRec, task);
            return task;
        }

        // Create a QueryBatteryHealth task and initialize from the task record
        private Tasks.Task getTaskQueryBatteryHealth(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Tasks.QueryBatteryHealth task = new Tasks.QueryBatteryHealth();
            initializeTask(dc, taskRec, task);
            return task;
        }

        // Create a QueryHardwareInventory task and initialize from the task record
        private Tasks.Task getTaskQueryHardwareInventory(TorritixAMTPlugin dc, Torritix_OOBTasks taskRec)
        {
            Tasks.QueryHardwareInventory task = new Tasks.QueryHardwareInventory();
            initializeTask(dc, taskRec, task);
            return task;
        }

        ////////////////////////////////////////////////////////////////////
        // Generate a report from the database for a list network address

        public ICollection<Report> GetReportContent(Report.ReportType reportType, ICollection<string> networkAddresses)
        {
            // networkAddresses must not be null, because its Count is read here before anything
            // checks it.
            Log.Write(LogLevelEnum.Info, "STORG-GRC1: reportType: " + reportType + Log.STR_DELIM +
                "network address count: " + networkAddresses.Count);

            ICollection<Report> lstReports = null;

            // One context per call, shared by every per-address lookup the chosen helper makes for
            // this request.
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                // Returning null here, rather than an empty list, lets callers tell a failed
                // context from a request that matched no systems.
                return null;
            }

            // Each case delegates to a helper that returns a list, possibly empty; only the
            // default path leaves lstReports null.
            switch (reportType)
            {
                case (Report.ReportType.IntelManageability):
                    lstReports = getContentIntelManageability(dc, networkAddresses);
                    break;
                case (Report.ReportType.Provisioning):
                    lstReports = getContentProvisioning(dc, networkAddresses);
                    break;
                case (Report.ReportType.BatteryHealth):
                    lstReports = getContentBatteryHealth(dc, networkAddresses);
                    break;
                case (Report.ReportType.HardwareInventory):
                    lstReports = getContentHardwareInventory(dc, networkAddresses);
                    break;
                // Other report types fall through with lstReports still null, so the caller
                // receives null just as when no context could be created.
                default:
                    // no-report defined/created for other Report types.
                    break;
            }

            if (lstReports != null)
            {
                Log.Write(LogLevelEnum.Info, "STORG-GRC2: report count: {0}", lstReports.Count);
            }
            return lstReports;
        }

        ////////////////////////////////////////////////////////////////////
        // Store the specified report to the database

        public bool SetReportContent(Report report)
        {
            bool result = false;

            // The setter builds its own context; every change a helper queues on it is committed
            // by that helper's submitChanges call.
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.Info, "STORG-SRC1: dc not created, returning false");
                return false;
            }

            Log.Write(LogLevelEnum.Info, "STORG-SRC1: dc created");

            // The report is cast to the concrete class named by reportType; if the object is of
            // another class, the cast throws InvalidCastException.
            switch (report.reportType)
            {
                case (Report.ReportType.IntelManageability):
                    {
                        result = setContentIntelManageability(dc, (Reports.IntelManageability.IntelManageability)report);
                    }
                    break;
                case (Report.ReportType.Provisioning):
                    {
                        result = setContentProvisioning(dc, (Reports.Provisioning.Provisioning)report);
                    }
                    break;
                case (Report.ReportType.BatteryHealth):
                    {
                        result = setContentBatteryHealth(dc, (Reports.BatteryHealth.BatteryHealth)report);
                    }
                    break;
                case (Report.ReportType.HardwareInventory):
                    {
                        result = setContentHardwareInventory(dc, (Reports.HardwareInventory.HardwareInventory)report);
                    }
                    break;
                // Unhandled types leave result false without touching the database.
                default:
                    // no standard functionality defined/created for other report types.
                    break;
            }

            Log.Write(LogLevelEnum.Info, "STORG-SRC2: result: " + result);
            return result;
        }

        ////////////////////////////////////////////////////////////////////
        #region Intel Manageability Report

        private ICollection<Report> getContentIntelManageability(TorritixAMTPlugin dc, ICollection<string> networkAddresses)
        {
            // Reports are added in the order of the input addresses, at most one per address, so
            // the list can be shorter than the input.
            ICollection<Report> lstReports = new List<Report>();

            foreach (string networkAddress in networkAddresses)
            {
                Torritix_OOBSystems sysRec = getSystemRecord(dc, networkAddress);
                // Initialized is nullable and null reads as 0, so only systems explicitly marked 1
                // are reported. Addresses with no system row are skipped without any log entry.
                if (sysRec != null && sysRec.Initialized.GetValueOrDefault() == 1)
                {
                    Torritix_OOBIntelManageabilityReports reportRec = getIntelManageabilityReportRecord(dc, sysRec.Pk_id);
                    if (reportRec != null)
                    {
                        Reports.IntelManageability.IntelManageability report = new Reports.IntelManageability.IntelManageability(networkAddress);
                        report.SystemInfo = getSystemInfo(sysRec);

                        report.IntelManageabilityInfo = new Reports.IntelManageability.IntelManageabilityInfo();
                        report.IntelManageabilityInfo.LastUpdated = reportRec.Last_updated;
                        report.IntelManageabilityInfo.ManagementType = (ManagementType)Enum.ToObject(typeof(ManagementType), reportRec.Management_type);
                        report.IntelManageabilityInfo.UserConsent = (UserConsent)Enum.ToObject(typeof(UserConsent), reportRec.User_consent);
                        report.IntelManageabilityInfo.UserConsentTimeout = reportRec.User_consent_timeout;
                        // Here any nonzero byte means enabled, unlike the exact == 1 test used for
                        // the BIOS flags.
                        report.IntelManageabilityInfo.KVMEnabled = !(reportRec.Kvm_enabled == 0);
                        report.IntelManageabilityInfo.SolEnabled = !(reportRec.Sol_enabled == 0);
                        report.IntelManageabilityInfo.IderEnabled = !(reportRec.Ider_enabled == 0);

                        // The try block guards only the power package lookup, so a bad index
                        // cannot stop the report from being added.
                        try
                        {
                            // Mobile = 3
                            if ((MachineType)sysRec.Machine_type.GetValueOrDefault() == MachineType.Mobile)
                            {
                                // Power_package is an index into the name list chosen by the
                                // stored machine type. For example, a stored 2 on a mobile system
                                // yields MobilePowerPackages[2]. An index past the end of the list
                                // throws and lands in the catch block.
                                report.IntelManageabilityInfo.PowerPackage = Tasks.ConfigureIntelManageability.MobilePowerPackages[(int)reportRec.Power_package];
                            }
                            else
                            {
                                report.IntelManageabilityInfo.PowerPackage = Tasks.ConfigureIntelManageability.DesktopPowerPackages[(int)reportRec.Power_package];
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Write(LogLevelEnum.Error, ex);
                            Log.Write(LogLevelEnum.Error, "STORG-GCJ1: Bad value for power_package: {0}", reportRec.Power_package);
                            // After logging, the report still goes out, with an empty power
                            // package name.
                            report.IntelManageabilityInfo.PowerPackage = string.Empty;
                        }

                        lstReports.Add(report);
                    }
                }
            }

            return lstReports;
        }

        ////////////////////////////////////////////////////////////////////

        private bool setContentIntelManageability(TorritixAMTPlugin dc, Reports.IntelManageability.IntelManageability report)
        {
            bool result = false;
            // Both parts are required; if either is null the method returns false before any
            // database work.
            if ((report.SystemInfo != null) && (report.IntelManageabilityInfo != null))
            {
                // setSystemInfo supplies the system row, whether newly created or existing, whose
                // Pk_id keys the report row lookup.
                Torritix_OOBSystems sysRec = setSystemInfo(dc, report.SystemInfo);
                if (sysRec != null)
                {
                    Torritix_OOBIntelManageabilityReports reportRec = getIntelManageabilityReportRecord(dc, sysRec.Pk_id);
                    if (reportRec == null)
                    {
                        // Create a new record and link to the parent system record
                        reportRec = new Torritix_OOBIntelManageabilityReports();
                        // InsertOnSubmit queues the new row, and adding it to the system's
                        // association sets its link to the parent. Both take effect at
                        // submitChanges.
                        dc.Torritix_OOBIntelManageabilityReports.InsertOnSubmit(reportRec);
                        sysRec.Torritix_OOBIntelManageabilityReports.Add(reportRec);
                    }

                    if (reportRec != null)
                    {
                        // Each save stamps the row with the current local time, replacing the
                        // previous value.
                        reportRec.Last_updated = System.DateTime.Now;
                        reportRec.Management_type = (byte)report.IntelManageabilityInfo.ManagementType;
                        reportRec.User_consent = (byte)report.IntelManageabilityInfo.UserConsent;
                        // In an unchecked context, a timeout above 32767 wraps to a negative Int16
                        // instead of failing.
                        reportRec.User_consent_timeout = (Int16)report.IntelManageabilityInfo.UserConsentTimeout;
                        reportRec.Kvm_enabled = (byte)(report.IntelManageabilityInfo.KVMEnabled ? 1 : 0);
                        reportRec.Sol_enabled = (byte)(report.IntelManageabilityInfo.SolEnabled ? 1 : 0);
                        reportRec.Ider_enabled = (byte)(report.IntelManageabilityInfo.IderEnabled ? 1 : 0);
                        // Zero is the fallback stored when no name in the list matches the
                        // report's power package.
                        reportRec.Power_package = 0;

                        // The list is chosen from the report's machine type, matching the read
                        // path, which picks by the stored machine type.
                        IList<string> packageNames = report.SystemInfo.MachineType == MachineType.Mobile
                            ? Tasks.ConfigureIntelManageability.MobilePowerPackages
                            : Tasks.ConfigureIntelManageability.DesktopPowerPackages;
                        // Stores the index of the matching name. The loop does not stop at a
                        // match, so with duplicate names the last match wins. With names A, B, C
                        // and PowerPackage C, the value 2 is stored; with D, the 0 set above
                        // stays, and it reads back as the first name.
                        for (int i = 0; i < packageNames.Count(); i++)
                        {
                            if (packageNames[i] == report.IntelManageabilityInfo.PowerPackage)
                            {
                                reportRec.Power_package = (byte)i;
                            }
                        }

                        // This single call commits the pending system row changes together with
                        // the report row, and its outcome is the method's result.
                        result = submitChanges(dc);
                    }
                }
            }

            return result;
        }

        #endregion Intel Manageability Report

        ////////////////////////////////////////////////////////////////////
        #region Provisioning Report

        private ICollection<Report> getContentProvisioning(TorritixAMTPlugin dc, ICollection<string> networkAddresses)
        {
            ICollection<Report> lstReports = new List<Report>();

            foreach (string networkAddress in networkAddresses)
            {
                Torritix_OOBSystems sysRec = getSystemRecord(dc, networkAddress);
                // The same filter as the manageability report: a system row must exist and be
                // marked initialized.
                if (sysRec != null && sysRec.Initialized.GetValueOrDefault() == 1)
                {
                    Torritix_OOBProvisioningReports reportRec = getProvisioningReportRecord(dc, sysRec.Pk_id);
                    if (reportRec != null)
                    {
                        Reports.Provisioning.Provisioning report = new Reports.Provisioning.Provisioning(networkAddress);
                        report.SystemInfo = getSystemInfo(sysRec);

                        report.ProvisioningInfo = new Reports.Provisioning.ProvisioningInfo();
                        report.ProvisioningInfo.LastUpdated = reportRec.Last_updated;
                        report.ProvisioningInfo.Mode = (ProvisioningMode)Enum.ToObject(typeof(ProvisioningMode), reportRec.Mode);
                        report.ProvisioningInfo.IpAddress = reportRec.Ip_address;
                        report.ProvisioningInfo.Fqdn = reportRec.Fqdn;
                        // Prov_date must be non-null, otherwise .Value throws
                        // InvalidOperationException.
                        report.ProvisioningInfo.ProvDT = reportRec.Prov_date.Value;
                        // Any nonzero byte maps to true for this and the other flag columns in
                        // this report.
                        report.ProvisioningInfo.Dns = (reportRec.Dns != 0) ? true : false;
                        report.ProvisioningInfo.HostInitiated = (reportRec.Host_initiated != 0) ? true : false;
                        report.ProvisioningInfo.HashData = reportRec.Hash_data;
                        // As with the other enum columns, the stored byte is converted without
                        // checking that it is a defined value.
                        report.ProvisioningInfo.hashAlgorithm = (HashAlgorithmType)Enum.ToObject(typeof(HashAlgorithmType), reportRec.Hash_algorithm);
                        report.ProvisioningInfo.IsDefault = (reportRec.Is_default != 0) ? true : false;
                        report.ProvisioningInfo.CaSerialNumber = reportRec.Ca_serial_number;
                        report.ProvisioningInfo.TimeValidityPass = (reportRec.Time_validity_pass != 0) ? true : false;

                        lstReports.Add(report);
                    }
                }
            }

            return lstReports;
        }

        private bool setContentProvisioning(TorritixAMTPlugin dc, Reports.Provisioning.Provisioning report)
        {
            bool result = false;
            // A report missing its system info or provisioning info is rejected with false and no
            // writes.
            if ((report.SystemInfo != null) && (report.ProvisioningInfo != null))
            {
                Torritix_OOBSystems sysRec = setSystemInfo(dc, report.SystemInfo);
                if (sysRec != null)
                {
                    // Same upsert pattern as the manageability report: reuse the existing row for
                    // the system, or create and link a new one.
                    Torritix_OOBProvisioningReports reportRec = getProvisioningReportRecord(dc, sysRec.Pk_id);
                    if (reportRec == null)
                    {
                        // Create a new record and link to the parent system record
                        reportRec = new Torritix_OOBProvisioningReports();
                        dc.Torritix_OOBProvisioningReports.InsertOnSubmit(reportRec);
                        sysRec.Torritix_OOBProvisioningReports.Add(reportRec);
                    }

                    if (reportRec != null)
                    {
                        reportRec.Last_updated = System.DateTime.Now;
                        reportRec.Mode = (byte)report.ProvisioningInfo.Mode;
                        reportRec.Ip_address = report.ProvisioningInfo.IpAddress;
                        reportRec.Fqdn = report.ProvisioningInfo.Fqdn;
                        // The provisioning date is written back as given, so a report read from
                        // the database and saved again keeps its date.
                        reportRec.Prov_date = report.ProvisioningInfo.ProvDT;
                        reportRec.Dns = (byte)(report.ProvisioningInfo.Dns ? 1:0);
                        reportRec.Host_initiated = (byte)(report.ProvisioningInfo.HostInitiated ? 1 : 0);
                        reportRec.Hash_data = report.ProvisioningInfo.HashData;
                        reportRec.Hash_algorithm = (byte)report.ProvisioningInfo.hashAlgorithm;
                        reportRec.Is_default = (byte)(report.ProvisioningInfo.IsDefault ? 1 : 0);
                        reportRec.Ca_serial_number = report.ProvisioningInfo.CaSerialNumber;
                        reportRec.Time_validity_pass = (byte)(report.ProvisioningInfo.TimeValidityPass ? 1 : 0);

                        result = submitChanges(dc);
                    }
                }
            }

            return result;
        }

        #endregion Provisioning Report

        ////////////////////////////////////////////////////////////////////
        #region BatteryHealth Report

        private ICollection<Report> getContentBatteryHealth(TorritixAMTPlugin dc, ICollection<string> networkAddresses)
        {
            ICollection<Report> lstReports = new List<Report>();

            foreach (string networkAddress in networkAddresses)
            {
                Torritix_OOBSystems sysRec = getSystemRecord(dc, networkAddress);
                if (sysRec != null && sysRec.Initialized.GetValueOrDefault() == 1)
                {
                    // A system can have several battery rows, so the rows are read as a sequence
                    // rather than a single record.
                    IEnumerable<Torritix_OOBBatteryReports> colReportRec = getBatteryReportRecords(dc, sysRec.Pk_id);
                    // A system must have at least one battery row to get a report; one with none
                    // is skipped.
                    if ((colReportRec != null) && (colReportRec.Count() > 0))
                    {
                        Reports.BatteryHealth.BatteryHealth report = new Reports.BatteryHealth.BatteryHealth(networkAddress);
                        report.SystemInfo = getSystemInfo(sysRec);
                        // Every battery row is converted into the report's collection in one step.
                        report.ColBatteryInfo = getBatteryInfoFromRecords(colReportRec);
                        lstReports.Add(report);
                    }
                }
            }

            return lstReports;
        }

        private bool setContentBatteryHealth(TorritixAMTPlugin dc, Reports.BatteryHealth.BatteryHealth report)
        {
            bool result = false;
            // A missing battery collection fails the call before the system row is touched.
            if ((report.SystemInfo != null) && (report.ColBatteryInfo != null))
            {
                Torritix_OOBSystems sysRec = setSystemInfo(dc, report.SystemInfo);
                if (sysRec != null && (report.ColBatteryInfo != null))
                {
                    // Removal runs before insertion, so the report's battery list replaces what
                    // was stored for the system rather than being appended to it.
                    removeBatteryReportRecords(dc, sysRec.Pk_id);
                    addBatteryReportRecords(dc, sysRec, report.ColBatteryInfo);

                    // The removals, additions and system row changes are all committed by this one
                    // call.
                    result = submitChanges(dc);
                }
            }

            return result;
        }

        #endregion BatteryHealth Report

        ////////////////////////////////////////////////////////////////////
        #region HardwareInventory Report

        private ICollection<Report> getContentHardwareInventory(TorritixAMTPlugin dc, ICollection<string> networkAddresses)
        {
            ICollection<Report> lstReports = new List<Report>();

            foreach (string networkAddress in networkAddresses)
            {
                // A report object is built for every address, but it reaches the list only if the
                // checks below pass.
                Reports.HardwareInventory.HardwareInventory report = new Reports.HardwareInventory.HardwareInventory(networkAddress);

                Torritix_OOBSystems sysRec = getSystemRecord(dc, networkAddress);
                if (sysRec != null && sysRec.Initialized.GetValueOrDefault() == 1)
                {
                    IEnumerable<Torritix_OOBHwCdDvdReports> colCdDvdRec;
                    IEnumerable<Torritix_OOBHwHddReports> colHddRec;
                    IEnumerable<Torritix_OOBHwMemoryReports> colMemoryRec;
                    IEnumerable<Torritix_OOBHwNetworkReports> colNetDevRec;
                    IEnumerable<Torritix_OOBHwProcessorReports> colProcessorRec;
                    getBatteryReportRecords(dc, sysRec.Pk_id);
                    // These queries are not null-checked before the projections below, unlike the
                    // memory, network and processor results.
                    colCdDvdRec = getHwCdDvdReportRecords(dc, sysRec.Pk_id);
                    colHddRec = getHwHddReportRecords(dc, sysRec.Pk_id);                        
                    colMemoryRec = getHwMemoryReportRecords(dc, sysRec.Pk_id);
                    colNetDevRec = getHwNetworkReportRecords(dc, sysRec.Pk_id);
                    colProcessorRec = getHwProcessorReportRecords(dc, sysRec.Pk_id);

                    report.SystemInfo = getSystemInfo(sysRec);

                    // The projection runs at ToList, so the CD/DVD and HDD collections are always
                    // set, and are empty when there are no rows.
                    report.ColCdDvdInfo =
                        (from cdDvdRec in colCdDvdRec
                         select new Reports.HardwareInventory.CdDvdInfo
                         {
                             LastUpdated = cdDvdRec.Last_updated,
                             CdDvdModel = cdDvdRec.Cddvd_model
                         }).ToList<Reports.HardwareInventory.CdDvdInfo>();

                    report.ColHddInfo =
                        (from hddRec in colHddRec
                         select new Reports.HardwareInventory.HddInfo
                         {
                             LastUpdated = hddRec.Last_updated,
                             HddModel = hddRec.Hdd_model,
                             HddSize = hddRec.Hdd_size
                         }).ToList<Reports.HardwareInventory.HddInfo>();

                    // The memory collection is assigned only when at least one memory row exists;
                    // otherwise it is left as the constructor set it.
                    if (colMemoryRec != null && (colMemoryRec.Count() > 0))
                    {
                        List<Reports.HardwareInventory.MemoryInfo> colMemoryInfo = new List<Reports.HardwareInventory.MemoryInfo>();
                        foreach (Torritix_OOBHwMemoryReports memoryRec in colMemoryRec)
                        {
                            Reports.HardwareInventory.MemoryInfo memoryInfo =
                                 new Reports.HardwareInventory.MemoryInfo();

                            memoryInfo.LastUpdated = memoryRec.Last_updated;
                            memoryInfo.MemorySize = memoryRec.Memory_size;
                            memoryInfo.MemorySpeed = memoryRec.Memory_speed;
                            // The memory type byte is converted without checking that it is a
                            // defined MemoryType value.
                            memoryInfo.memoryType = (MemoryType)Enum.ToObject(typeof(MemoryType), memoryRec.Memory_type);

                            colMemoryInfo.Add(memoryInfo);
                        }
                        report.ColMemoryInfo = colMemoryInfo;
                    }

                    // The network device collection is likewise assigned only when at least one
                    // network row exists.
                    if (colNetDevRec != null && (colNetDevRec.Count() > 0))
                    {
                        List<Reports.HardwareInventory.NetworkDeviceInfo> colNetDevInfo = new List<Reports.HardwareInventory.NetworkDeviceInfo>();
                        foreach (Torritix_OOBHwNetworkReports netDevRec in colNetDevRec)
                        {
                            Reports.HardwareInventory.NetworkDeviceInfo netDevInfo =
                                 new Reports.HardwareInventory.NetworkDeviceInfo();

                            netDevInfo.LastUpdated = netDevRec.Last_updated;
                            netDevInfo.DeviceID = netDevRec.Device_id;
                            netDevInfo.LinkTechnology = netDevRec.Link_technology;
                            netDevInfo.MaxSpeed = netDevRec.Max_speed;
                            netDevInfo.MacAddress = netDevRec.Mac_address;
                            netDevInfo.IpAddress = netDevRec.Ip_address;

                            colNetDevInfo.Add(netDevInfo);
                        }
                        report.ColNetworkDeviceInfo = colNetDevInfo;
                    }

                    // The processor collection is likewise assigned only when at least one
                    // processor row exists.
                    if (colProcessorRec != null && (colProcessorRec.Count() > 0))
                    {
                        List<Reports.HardwareInventory.ProcessorInfo> colProcessorInfo = new List<Reports.HardwareInventory.ProcessorInfo>();
                        foreach (Torritix_OOBHwProcessorReports processorRec in colProcessorRec)
                        {
                            Reports.HardwareInventory.ProcessorInfo processorInfo =
                                 new Reports.HardwareInventory.ProcessorInfo();

                            processorInfo.LastUpdated = processorRec.Last_updated;
                            processorInfo.ProcessorType = processorRec.Processor_type;
                            processorInfo.ProcessorSpeed = processorRec.Processor_speed;

                            colProcessorInfo.Add(processorInfo);
                        }
                        report.ColProcessorInfo = colProcessorInfo;
                    }

                    // The report is kept only when the processor, network and memory collections
                    // are all non-null. Above, these are assigned only from non-empty record sets,
                    // while empty CD/DVD or HDD lists do not block inclusion.
                    if (report.ColProcessorInfo != null && report.ColNetworkDeviceInfo != null
                        && report.ColMemoryInfo != null)
                    {
                        lstReports.Add(report);
                    }
                }
           }

            // Addresses that fail any check contribute nothing, so the list may be empty but is
            // never null.
            return lstReports;
        }

    #endregion HardwareInventory Report
    }
}

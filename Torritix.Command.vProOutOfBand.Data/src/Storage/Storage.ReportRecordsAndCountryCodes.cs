/*
 * Stores hardware-inventory and battery report rows for a managed system, and keeps a country-code
 * lookup table. setContentHardwareInventory gets the system record from setSystemInfo and queues
 * deletion of that system's old hardware rows through removeHardwareInventoryReportRecords. It
 * then queues one new row per reported item and commits everything with submitChanges, so all
 * deletes and inserts travel on the same dc until that call. Battery data is mapped to rows by
 * addBatteryReportRecords and back by getBatteryInfoFromRecords, and the per-system query getters
 * feed the remove helpers. Country codes are written by populateCountryCodeTable from a built-in
 * pipe-separated list parsed with beforecomma and inquotes, and read back by getCountryCode and
 * getCountryCodeList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Defs.Battery;
using Torritix.Command.vProOutOfBand.Data.Reports.BatteryHealth;
using Torritix.Command.vProOutOfBand.Data.Reports.IntelManageability;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using System.Data.SqlServerCe;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public partial class Storage : IStorage
    {
        //--------------------------------------------------------------------------
        // setContentHardwareInventory - set hardware inventory report based on specific
        // content
        //--------------------------------------------------------------------------
        private bool setContentHardwareInventory(TorritixAMTPlugin dc,  HardwareInventory report)
        {
            // Stays false when SystemInfo is null or setSystemInfo yields no record; only the
            // result of submitChanges can make it true.
            bool status = false;

            if (report.SystemInfo != null)
            {
                // The returned system record supplies Pk_id for the delete step and owns the child
                // collections the new rows are added to.
                Torritix_OOBSystems systemRec = setSystemInfo(dc, report.SystemInfo);

                // Old hardware rows are queued for deletion before any inserts, and both commit in
                // the single submit below, so the report replaces rather than appends to the
                // stored inventory.
                if (systemRec != null)
                {

                    // First remove existing records
                    removeHardwareInventoryReportRecords(dc, systemRec.Pk_id);

                    // Hardware inventory specific report information
                    Torritix_OOBHwCdDvdReports cdDvdRec;
                    // A null section is skipped and an empty one inserts nothing, but the old rows
                    // of that section are still deleted, so a report without CD/DVD data leaves
                    // the system with no CD/DVD rows.
                    if (report.ColCdDvdInfo != null)
                    {
                        foreach (CdDvdInfo cdInfo in report.ColCdDvdInfo)
                        {
                            cdDvdRec = new Torritix_OOBHwCdDvdReports();
                            // The time is local and taken per row when the row is built, not at
                            // submit, so rows of one report can differ by a few ticks.
                            cdDvdRec.Last_updated = DateTime.Now;

                            cdDvdRec.Cddvd_model = cdInfo.CdDvdModel;

                            // Save record in collection
                            dc.Torritix_OOBHwCdDvdReports.InsertOnSubmit(cdDvdRec);
                            // No system ID is set on the row here; it is tied to the system only
                            // by being added to this association collection as well as queued on
                            // the table.
                            systemRec.Torritix_OOBHwCdDvdReports.Add(cdDvdRec);
                        }
                    }

                    Torritix_OOBHwHddReports hddRec;
                    // Same pattern as the CD/DVD section: null skips, each item gives one row,
                    // size and model copied as-is.
                    if (report.ColHddInfo != null)
                    {
                        foreach (HddInfo hddInfo in report.ColHddInfo)
                        {
                            hddRec = new Torritix_OOBHwHddReports();
                            hddRec.Last_updated = DateTime.Now;

                            hddRec.Hdd_model = hddInfo.HddModel;
                            hddRec.Hdd_size = hddInfo.HddSize;

                            // Save record in collection
                            dc.Torritix_OOBHwHddReports.InsertOnSubmit(hddRec);
                            systemRec.Torritix_OOBHwHddReports.Add(hddRec);
                        }
                    }

                    Torritix_OOBHwMemoryReports memoryRec;
                    if (report.ColMemoryInfo != null)
                    {
                        foreach (MemoryInfo memoryInfo in report.ColMemoryInfo)
                        {
                            memoryRec = new Torritix_OOBHwMemoryReports();
                            memoryRec.Last_updated = DateTime.Now;

                            memoryRec.Memory_size = memoryInfo.MemorySize;
                            memoryRec.Memory_speed = memoryInfo.MemorySpeed;
                            // The memory type enum is stored as its numeric value in a byte
                            // column; the cast is unchecked, so only values 0-255 round-trip.
                            memoryRec.Memory_type = (byte)(memoryInfo.memoryType);

                            // Save record in collection
                            dc.Torritix_OOBHwMemoryReports.InsertOnSubmit(memoryRec);
                            systemRec.Torritix_OOBHwMemoryReports.Add(memoryRec);
                        }
                    }

                    Torritix_OOBHwNetworkReports networkRec;
                    if (report.ColNetworkDeviceInfo != null)
                    {
                        foreach (NetworkDeviceInfo networkInfo in report.ColNetworkDeviceInfo)
                        {
                            networkRec = new Torritix_OOBHwNetworkReports();
                            networkRec.Last_updated = DateTime.Now;

                            networkRec.Device_id = networkInfo.DeviceID;
                            // Link technology is likewise narrowed to a byte, while max speed, MAC
                            // and IP are copied unchanged.
                            networkRec.Link_technology = (byte)(networkInfo.LinkTechnology);
                            networkRec.Max_speed = networkInfo.MaxSpeed;
                            networkRec.Mac_address = networkInfo.MacAddress;
                            networkRec.Ip_address = networkInfo.IpAddress;

                            // Save record in collection
                            dc.Torritix_OOBHwNetworkReports.InsertOnSubmit(networkRec);
                            systemRec.Torritix_OOBHwNetworkReports.Add(networkRec);
                        }
                    }

                    Torritix_OOBHwProcessorReports processorRec;
                    if (report.ColProcessorInfo != null)
                    {
                        foreach (ProcessorInfo processorInfo in report.ColProcessorInfo)
                        {
                            processorRec = new Torritix_OOBHwProcessorReports();
                            processorRec.Last_updated = DateTime.Now;

                            // Processor type is stored as a 16-bit number rather than a byte, so
                            // its enum values may range up to 32767.
                            processorRec.Processor_type = (Int16)(processorInfo.ProcessorType);
                            processorRec.Processor_speed = processorInfo.ProcessorSpeed;

                            // Save record in collection
                            dc.Torritix_OOBHwProcessorReports.InsertOnSubmit(processorRec);
                            systemRec.Torritix_OOBHwProcessorReports.Add(processorRec);
                        }
                    }

                    // Save all changes to DB

                    status = submitChanges(dc);
                }
            }

            // Returns whatever submitChanges reported; the queued deletes and inserts only reach
            // the database through that call.
            return status;
        }

        //--------------------------------------------------------------------------
        // addBatteryReportRecords - adds battery report table to system
        // record referenced by dc
        //--------------------------------------------------------------------------
        private void addBatteryReportRecords(TorritixAMTPlugin dc, Torritix_OOBSystems systemRec, ICollection<BatteryInfo> colBatteryInfo)
        {
            // Unlike the hardware path, this only queues inserts: it neither removes earlier
            // battery rows nor submits, so the caller must do both on the same dc. A null
            // collection throws at the foreach.
            Torritix_OOBBatteryReports batteryRec;

            foreach (BatteryInfo bi in colBatteryInfo)
            {
                batteryRec = new Torritix_OOBBatteryReports();
                batteryRec.Last_updated = DateTime.Now;

                // Set fields

                batteryRec.Device_ID = bi.DeviceID;
                batteryRec.Element_name = bi.ElementName;
                batteryRec.Chemistry = (byte)(bi.chemistry);
                batteryRec.Design_capacity = bi.DesignCapacity;
                batteryRec.Full_charge_capacity = bi.FullChargeCapacity;
                // Each enum-typed state below is stored as its numeric byte value;
                // getBatteryInfoFromRecords turns the same numbers back into enums.
                batteryRec.Op_status = (byte)(bi.OpStatus);

                batteryRec.Health_state = (byte)(bi.healthState);
                batteryRec.Enabled_state = (byte)(bi.enabledState);
                batteryRec.Requested_state = (byte)(bi.requestedState);
                batteryRec.Battery_status = (byte)(bi.batteryStatus);
                batteryRec.Charging_status = (byte)(bi.chargingStatus);

                // ChargeRemaining is narrowed to a byte; the reverse mapping assigns the column
                // back without a cast.
                batteryRec.Charge_remaining = (byte)(bi.ChargeRemaining);

                // Save record in collection
                dc.Torritix_OOBBatteryReports.InsertOnSubmit(batteryRec);
                systemRec.Torritix_OOBBatteryReports.Add(batteryRec);
            }
        }

        //--------------------------------------------------------------------------
        // getBatteryInfoFromRecords - takes collection of Torritix_OOBBatteryReports records
        // and builds vProOutOfBand data structre collection
        //--------------------------------------------------------------------------
        private ICollection<BatteryInfo> getBatteryInfoFromRecords(IEnumerable<Torritix_OOBBatteryReports> reportRecs)
        {
            // Inverse of addBatteryReportRecords: each row becomes one BatteryInfo, in the order
            // the query yields them; no rows gives an empty list, never null.
            ICollection<BatteryInfo> colBatteryInfo = new List<BatteryInfo>();

            BatteryInfo batteryInfo;

            foreach (Torritix_OOBBatteryReports rec in reportRecs)
            {
                batteryInfo = new BatteryInfo();

                // Set fields		
                batteryInfo.LastUpdated = rec.Last_updated;
                batteryInfo.DeviceID = rec.Device_ID;
                batteryInfo.ElementName = rec.Element_name;
                // Enum.ToObject accepts any stored number, so a byte with no named member still
                // becomes an enum value instead of throwing.
                batteryInfo.chemistry = (Chemistry)(Enum.ToObject(typeof(Chemistry), rec.Chemistry));
                batteryInfo.DesignCapacity = rec.Design_capacity;
                batteryInfo.FullChargeCapacity = rec.Full_charge_capacity;
                batteryInfo.OpStatus = (OperationalStatus)(Enum.ToObject(typeof(OperationalStatus), rec.Op_status));

                batteryInfo.healthState = (HealthState)(Enum.ToObject(typeof(HealthState), rec.Health_state));
                batteryInfo.enabledState = (EnabledState)(Enum.ToObject(typeof(EnabledState), rec.Enabled_state));
                batteryInfo.requestedState = (RequestedState)(Enum.ToObject(typeof(RequestedState), rec.Requested_state));
                batteryInfo.batteryStatus = (BatteryStatus)(Enum.ToObject(typeof(BatteryStatus), rec.Battery_status));
                batteryInfo.chargingStatus = (ChargingStatus)(Enum.ToObject(typeof(ChargingStatus), rec.Charging_status));

                // LastUpdated above is taken from the row, so callers see when the data was
                // stored, not when it was read.
                batteryInfo.ChargeRemaining = rec.Charge_remaining;

                colBatteryInfo.Add(batteryInfo);
            }

            return colBatteryInfo;
        }

        //--------------------------------------------------------------------------
        // getIntelManageabilityReportRecord - returns Torritix_OOBIntelManageabilityReports
        // record for specific system
        //--------------------------------------------------------------------------
        private Torritix_OOBIntelManageabilityReports getIntelManageabilityReportRecord(TorritixAMTPlugin dc, int systemID)
        {
            // SingleOrDefault gives null when the system has no manageability row and throws
            // InvalidOperationException if more than one row carries the same system ID.
            Torritix_OOBIntelManageabilityReports report = null;

            // Query the intel manageability record

            report = dc.Torritix_OOBIntelManageabilityReports
                                        .SingleOrDefault(r => r.Fk_system_id == systemID);

            return report;
        }

        //--------------------------------------------------------------------------
        // getProvisioningReportRecord - returns Torritix_OOBProvisioningReports
        // record for specific system
        //--------------------------------------------------------------------------
        private Torritix_OOBProvisioningReports getProvisioningReportRecord(TorritixAMTPlugin dc, int systemID)
        {
            // Same lookup rule as the manageability record: null for none, exception for
            // duplicates.
            Torritix_OOBProvisioningReports report = null;

            // Query the provisioning record

            report = dc.Torritix_OOBProvisioningReports
                                        .SingleOrDefault(r => r.Fk_system_id == systemID);

            return report;
        }
        //--------------------------------------------------------------------------
        // getBatteryReportRecords - returns battery report records that match
        // the system ID
        //--------------------------------------------------------------------------
        private IEnumerable<Torritix_OOBBatteryReports> getBatteryReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            // Where only builds a deferred query; it runs when enumerated, such as by
            // DeleteAllOnSubmit, so the rows are the ones present at that time.
            IEnumerable<Torritix_OOBBatteryReports> reportRecs = dc.Torritix_OOBBatteryReports
                                                                      .Where(report => report.Fk_system_id == systemID);

            return reportRecs;
        }

        //--------------------------------------------------------------------------
        // getHwCdDvdReportRecords - returns hardware CdDvd report records that match
        // the system ID
        //--------------------------------------------------------------------------
        private IEnumerable<Torritix_OOBHwCdDvdReports> getHwCdDvdReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            // Each hardware getter below follows the same deferred per-system filter, one table
            // per hardware section.
            IEnumerable<Torritix_OOBHwCdDvdReports> reportRecs = dc.Torritix_OOBHwCdDvdReports
                                                                      .Where(report => report.Fk_system_id == systemID);

            return reportRecs;
        }

        //--------------------------------------------------------------------------
        // getHwHddReportRecords - returns HddReport records that match
        // the system ID
        //--------------------------------------------------------------------------
        private IEnumerable<Torritix_OOBHwHddReports> getHwHddReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBHwHddReports> reportRecs = dc.Torritix_OOBHwHddReports
                                                                      .Where(report => report.Fk_system_id == systemID);

            return reportRecs;
        }

        //--------------------------------------------------------------------------
        // getHwMemoryReportRecords - returns HwMemoryReport records that match
        // the system ID
        //--------------------------------------------------------------------------
        private IEnumerable<Torritix_OOBHwMemoryReports> getHwMemoryReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBHwMemoryReports> reportRecs = dc.Torritix_OOBHwMemoryReports
                                                                      .Where(report => report.Fk_system_id == systemID);

            return reportRecs;
        }

        //--------------------------------------------------------------------------
        // getHwNetworkReportRecords - returns network report records that match
        // the system ID
        //--------------------------------------------------------------------------
        private IEnumerable<Torritix_OOBHwNetworkReports> getHwNetworkReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBHwNetworkReports> reportRecs = dc.Torritix_OOBHwNetworkReports
                                                                      .Where(report => report.Fk_system_id == systemID);

            return reportRecs;
        }

        //--------------------------------------------------------------------------
        // getHwProcessorReportRecords - returns hardware processor report records that match
        // the system ID
        //--------------------------------------------------------------------------
        private IEnumerable<Torritix_OOBHwProcessorReports> getHwProcessorReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            IEnumerable<Torritix_OOBHwProcessorReports> reportRecs = dc.Torritix_OOBHwProcessorReports
                                                                      .Where(report => report.Fk_system_id == systemID);

            return reportRecs;
        }
        //--------------------------------------------------------------------------
        // removeBatteryReportRecords - remove battery report table from system
        // record
        //--------------------------------------------------------------------------
        private void removeBatteryReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            // Deletion is only queued on dc and takes effect at the next submit on that same
            // context; the debug line is written whether or not any rows matched.
            IEnumerable<Torritix_OOBBatteryReports> reportRecs = getBatteryReportRecords(dc, systemID);

            if (reportRecs != null)
            {
                dc.Torritix_OOBBatteryReports.DeleteAllOnSubmit(reportRecs);
            }

            Log.Write(LogLevelEnum.Debug, "STORG-RBR2: Removed battery reports");
        }

        //--------------------------------------------------------------------------
        // removeIntelManageabilityReportRecord - remove intel manageability record
        //--------------------------------------------------------------------------

        private void removeIntelManageabilityReportRecord(TorritixAMTPlugin dc, int systemID)
        {
            // When the system has no manageability row nothing is queued; duplicates make the
            // lookup throw before any delete.
            Torritix_OOBIntelManageabilityReports report = getIntelManageabilityReportRecord(dc, systemID);

            if (report != null)
            {
                dc.Torritix_OOBIntelManageabilityReports.DeleteOnSubmit(report);

            }

            Log.Write(LogLevelEnum.Debug, "STORG-RIR2: Removed manageability report");


        }

        //--------------------------------------------------------------------------
        // removeProvisioningReportRecord - remove provisioning record
        //--------------------------------------------------------------------------

        private void removeProvisioningReportRecord(TorritixAMTPlugin dc, int systemID)
        {
            // Mirrors the manageability removal for the provisioning table, with the same
            // single-row lookup rule.
            Torritix_OOBProvisioningReports report = getProvisioningReportRecord(dc, systemID);

            if (report != null)
            {
                dc.Torritix_OOBProvisioningReports.DeleteOnSubmit(report);
            }

            Log.Write(LogLevelEnum.Debug, "STORG-RPR2: Removed provisioning report");
        }

        //--------------------------------------------------------------------------
        // removeHardwareInventoryReportRecords - remove hardware inventory reports
        //--------------------------------------------------------------------------
        private void removeHardwareInventoryReportRecords(TorritixAMTPlugin dc, int systemID)
        {
            // Get references to each specific hardware inventory report

            IEnumerable<Torritix_OOBHwCdDvdReports> hwCdDvdReportRecs = getHwCdDvdReportRecords(dc, systemID);
            // All five queries share the same systemID, so one call clears every hardware section
            // of a single system and no other.
            IEnumerable<Torritix_OOBHwHddReports> hwHddReportRecs = getHwHddReportRecords(dc, systemID);
            IEnumerable<Torritix_OOBHwMemoryReports> hwMemoryReportRecs = getHwMemoryReportRecords(dc, systemID);
            IEnumerable<Torritix_OOBHwNetworkReports> hwNetworkReportRecs = getHwNetworkReportRecords(dc, systemID);
            IEnumerable<Torritix_OOBHwProcessorReports> hwProcessorReportRecs = getHwProcessorReportRecords(dc, systemID);

            // Delete the records
            if (hwCdDvdReportRecs != null)
            {
                // The deletes below are queued only; setContentHardwareInventory relies on them
                // committing together with its inserts.
                dc.Torritix_OOBHwCdDvdReports.DeleteAllOnSubmit(hwCdDvdReportRecs);
            }

            if (hwHddReportRecs != null)
            {
                dc.Torritix_OOBHwHddReports.DeleteAllOnSubmit(hwHddReportRecs);
            }

            if (hwMemoryReportRecs != null)
            {
                dc.Torritix_OOBHwMemoryReports.DeleteAllOnSubmit(hwMemoryReportRecs);
            }

            if (hwNetworkReportRecs != null)
            {
                dc.Torritix_OOBHwNetworkReports.DeleteAllOnSubmit(hwNetworkReportRecs);
            }

            if (hwProcessorReportRecs != null)
            {
                dc.Torritix_OOBHwProcessorReports.DeleteAllOnSubmit(hwProcessorReportRecs);
            }

            // Written after the deletes are queued, not after they are committed.
            Log.Write(LogLevelEnum.Debug, "STORG-RHR2: removing hardware inventory report");
        }
        #region Country code methods
        /// <summary>
        /// Opens its own data context per call and returns null when that context cannot be created
        /// or no row has this ID. The table has no key, so if several rows share the ID the first
        /// in query order is returned.
        /// </summary>
        public Torritix_OOBCountryCode getCountryCode(int ID)
        {
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                //log it.
                if (EnableLogging)
                    Log.Write(LogLevelEnum.Verbose, "STORG-GCC1: DC is null ID: {0}", ID);

                return null;
            }
            // ToList below runs the query; the filter itself executes nothing.
            IQueryable<Torritix_OOBCountryCode> countrycodelist = dc.Torritix_OOBCountryCode.Where(a=>a.ID==ID);
            List<Torritix_OOBCountryCode> items = countrycodelist.ToList();
            if (items.Count == 0)
            {
                //log it.
                if(EnableLogging)
                Log.Write(LogLevelEnum.Verbose, "STORG-GCC2: Country code list is empty");

                return null;
            }
            if (EnableLogging)
                Log.Write(LogLevelEnum.Verbose, "STORG-GCC3: returning countrycode list");
            return items[0];
        }
        /// <summary>
        /// Returns all rows sorted by CountryCode ascending, or null (not an empty list) when the
        /// context is missing or the table has no rows.
        /// </summary>
        public List<Torritix_OOBCountryCode> getCountryCodeList()
        {
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                //log it.
                if (EnableLogging)
                    Log.Write(LogLevelEnum.Verbose, "STORG-GCM1: DC is null");

                return null;
            }
            // Sorting by the two-letter code matches the order of the built-in list, so IDs from
            // populateCountryCodeTable also come out ascending.
            IQueryable<Torritix_OOBCountryCode> countrycodelist = dc.Torritix_OOBCountryCode.OrderBy(c=>c.CountryCode);
            List<Torritix_OOBCountryCode> items = countrycodelist.ToList();
            if (items.Count == 0)
            {
                //log it.
                
                    Log.Write(LogLevelEnum.Verbose, "STORG-GCM2: country code list is null");

                return null;
            }

           
                if (EnableLogging)
                    Log.Write(LogLevelEnum.Verbose, "STORG-GCM3: returning countrycode list");
            
                return items;
        }
        /// <summary>
        /// Copies every character up to the first comma; later characters are skipped even after
        /// more commas. Example: "AD,~Andorra~" gives "AD"; a string with no comma comes back
        /// whole; an empty string gives "".
        /// </summary>
        private string beforecomma(string s)
        {
            bool iscomma = false;
            string word="";
            for (int i = 0; i < s.Length;i++ )
            {
                if (s[i] == ',')
                    iscomma = true;

                if(!iscomma)
                word = word + s[i];
            }
            return word;
        }
        /// <summary>
        /// Collects the characters between a pair of tildes, dropping the tildes themselves.
        /// Example: "BQ,~Bonaire, Saint Eustatius and Saba~" gives "Bonaire, Saint Eustatius and
        /// Saba", keeping the inner comma that a comma split would break. Text in several tilde
        /// pairs is joined with nothing between.
        /// </summary>
        private string inquotes(string s)
        {
            bool inquote = false;
            string word = "";
            for (int i = 0; i < s.Length; i++)
            {
                // An opening tilde switches collection on; the check below excludes the tilde
                // itself from the word.
                if (s[i] == '~' && inquote==false)
                    inquote = true;
                else if (s[i] == '~')
                {
                    if (inquote)
                        inquote = false;
                }

                if (inquote && s[i]!='~')
                    word = word + s[i];
            }
            return word;
        }
        /// <summary>
        /// The answer is fixed, so the table is never created from here and must already exist for
        /// the country-code methods to work.
        /// </summary>
        private bool CountryCodeTableExists()
        {
            return true;
        }
        public void addCountryCodeTable()
        {
            // CREATE TABLE runs only when CountryCodeTableExists reports false; as it returns
            // true, this method makes no database call.
            if (!CountryCodeTableExists())
            {

                // Open connection to database
                TorritixAMTPlugin dc = CreateDataContext();

                // All three columns are nullable and no key is declared, which is why
                // getCountryCode allows for more than one row per ID.
                dc.ExecuteCommand("CREATE TABLE [dbo].[Torritix_OOBCountryCode]([ID] [int] NULL,[CountryCode] [varchar](255) NULL, [CountryName] [varchar](500) NULL ) ON [PRIMARY]");
                    
           }


        }
        /// <summary>
        /// Clears the table, then inserts one row per list entry with IDs numbered from 1 in list
        /// order, so "AD" gets 1 and "AE" gets 2. Each insert is a separate command with no
        /// surrounding transaction in this method, and no data context null check is made here.
        /// </summary>
        public void populateCountryCodeTable()
        {
           
            

            string s = getCountryListString();

            // Each element has the form "CC,~Name~"; the code part is read by beforecomma and the
            // name by inquotes.
            string[] countrylist=s.Split('|');

            
            string countrycode;
            string countryname;
            // IDs are rebuilt on every run, so an ID stays tied to a country only as long as the
            // list order is unchanged.
            int count=1;
            TorritixAMTPlugin dc = CreateDataContext();
            // Every existing row is removed first, so rerunning the method never produces
            // duplicates.
            dc.ExecuteCommand("delete from Torritix_OOBCountryCode");
            
            // For this one-dimensional array the bounds are 0 and Length - 1, visiting every entry
            // once.
            for (int i = countrylist.GetLowerBound(0); i <= countrylist.GetUpperBound(0); i++)
            {
                countrycode = beforecomma(countrylist[i]);
                countryname = inquotes(countrylist[i]);

                // Values go in through the command's {0} to {2} placeholders rather than being
                // joined into the SQL text.
                dc.ExecuteCommand("insert into Torritix_OOBCountryCode(id,countrycode,countryname) values({0},{1},{2})", count, countrycode, countryname);
                count++;
                
            }
            

        }
        /// <summary>
        /// Builds the full list as one string: a two-letter code, a comma, then the name in tildes,
        /// with entries joined by '|'. Names may contain commas and apostrophes, which the tilde
        /// delimiters and the parsing in inquotes allow for.
        /// </summary>
        private string getCountryListString()
        {
            string s = "";
            s = s + "AD,~Andorra~|";
s = s + "AE,~United Arab Emirates~|";
s = s + "AF,~Afghanistan~|";
s = s + "AG,~Antigua and Barbuda~|";
s = s + "AI,~Anguilla~|";
s = s + "AL,~Albania~|";
s = s + "AM,~Armenia~|";
s = s + "AO,~Angola~|";
// Entries such as this one are regional codes rather than single countries; they are stored like
// any other row.
s = s + "AP,~Asia/Pacific Region~|";
s = s + "AQ,~Antarctica~|";
s = s + "AR,~Argentina~|";
s = s + "AS,~American Samoa~|";
s = s + "AT,~Austria~|";
s = s + "AU,~Australia~|";
s = s + "AW,~Aruba~|";
s = s + "AX,~Aland Islands~|";
s = s + "AZ,~Azerbaijan~|";
s = s + "BA,~Bosnia and Herzegovina~|";
s = s + "BB,~Barbados~|";
s = s + "BD,~Bangladesh~|";
s = s + "BE,~Belgium~|";
s = s + "BF,~Burkina Faso~|";
s = s + "BG,~Bulgaria~|";
s = s + "BH,~Bahrain~|";
s = s + "BI,~Burundi~|";
s = s + "BJ,~Benin~|";
s = s + "BL,~Saint Bartelemey~|";
s = s + "BM,~Bermuda~|";
s = s + "BN,~Brunei Darussalam~|";
s = s + "BO,~Bolivia~|";
s = s + "BQ,~Bonaire, Saint Eustatius and Saba~|";
s = s + "BR,~Brazil~|";
s = s + "BS,~Bahamas~|";
s = s + "BT,~Bhutan~|";
s = s + "BV,~Bouvet Island~|";
s = s + "BW,~Botswana~|";
s = s + "BY,~Belarus~|";
s = s + "BZ,~Belize~|";
s = s + "CA,~Canada~|";
s = s + "CC,~Cocos (Keeling) Islands~|";
s = s + "CD,~Congo, The Democratic Republic of the~|";
s = s + "CF,~Central African Republic~|";
s = s + "CG,~Congo~|";
s = s + "CH,~Switzerland~|";
s = s + "CI,~Cote d'Ivoire~|";
s = s + "CK,~Cook Islands~|";
s = s + "CL,~Chile~|";
s = s + "CM,~Cameroon~|";
s = s + "CN,~China~|";
s = s + "CO,~Colombia~|";
s = s + "CR,~Costa Rica~|";
s = s + "CU,~Cuba~|";
s = s + "CV,~Cape Verde~|";
s = s + "CW,~Curacao~|";
s = s + "CX,~Christmas Island~|";
s = s + "CY,~Cyprus~|";
s = s + "CZ,~Czech Republic~|";
s = s + "DE,~Germany~|";
s = s + "DJ,~Djibouti~|";
s = s + "DK,~Denmark~|";
s = s + "DM,~Dominica~|";
s = s + "DO,~Dominican Republic~|";
s = s + "DZ,~Algeria~|";
s = s + "EC,~Ecuador~|";
s = s + "EE,~Estonia~|";
s = s + "EG,~Egypt~|";
s = s + "EH,~Western Sahara~|";
s = s + "ER,~Eritrea~|";
s = s + "ES,~Spain~|";
s = s + "ET,~Ethiopia~|";
s = s + "EU,~Europe~|";
s = s + "FI,~Finland~|";
s = s + "FJ,~Fiji~|";
s = s + "FK,~Falkland Islands (Malvinas)~|";
s = s + "FM,~Micronesia, Federated States of~|";
s = s + "FO,~Faroe Islands~|";
s = s + "FR,~France~|";
s = s + "GA,~Gabon~|";
s = s + "GB,~United Kingdom~|";
s = s + "GD,~Grenada~|";
s = s + "GE,~Georgia~|";
s = s + "GF,~French Guiana~|";
s = s + "GG,~Guernsey~|";
s = s + "GH,~Ghana~|";
s = s + "GI,~Gibraltar~|";
s = s + "GL,~Greenland~|";
s = s + "GM,~Gambia~|";
s = s + "GN,~Guinea~|";
s = s + "GP,~Guadeloupe~|";
s = s + "GQ,~Equatorial Guinea~|";
s = s + "GR,~Greece~|";
s = s + "GS,~South Georgia and the South Sandwich Islands~|";
s = s + "GT,~Guatemala~|";
s = s + "GU,~Guam~|";
s = s + "GW,~Guinea-Bissau~|";
s = s + "GY,~Guyana~|";
s = s + "HK,~Hong Kong~|";
s = s + "HM,~Heard Island and McDonald Islands~|";
s = s + "HN,~Honduras~|";
s = s + "HR,~Croatia~|";
s = s + "HT,~Haiti~|";
s = s + "HU,~Hungary~|";
s = s + "ID,~Indonesia~|";
s = s + "IE,~Ireland~|";
s = s + "IL,~Israel~|";
s = s + "IM,~Isle of Man~|";
s = s + "IN,~India~|";
s = s + "IO,~British Indian Ocean Territory~|";
s = s + "IQ,~Iraq~|";
s = s + "IR,~Iran, Islamic Republic of~|";
s = s + "IS,~Iceland~|";
s = s + "IT,~Italy~|";
s = s + "JE,~Jersey~|";
s = s + "JM,~Jamaica~|";
s = s + "JO,~Jordan~|";
s = s + "JP,~Japan~|";
s = s + "KE,~Kenya~|";
s = s + "KG,~Kyrgyzstan~|";
s = s + "KH,~Cambodia~|";
s = s + "KI,~Kiribati~|";
s = s + "KM,~Comoros~|";
s = s + "KN,~Saint Kitts and Nevis~|";
s = s + "KP,~Korea, Democratic People's Republic of~|";
s = s + "KR,~Korea, Republic of~|";
s = s + "KW,~Kuwait~|";
s = s + "KY,~Cayman Islands~|";
s = s + "KZ,~Kazakhstan~|";
s = s + "LA,~Lao People's Democratic Republic~|";
s = s + "LB,~Lebanon~|";
s = s + "LC,~Saint Lucia~|";
s = s + "LI,~Liechtenstein~|";
s = s + "LK,~Sri Lanka~|";
s = s + "LR,~Liberia~|";
s = s + "LS,~Lesotho~|";
s = s + "LT,~Lithuania~|";
s = s + "LU,~Luxembourg~|";
s = s + "LV,~Latvia~|";
s = s + "LY,~Libyan Arab Jamahiriya~|";
s = s + "MA,~Morocco~|";
s = s + "MC,~Monaco~|";
s = s + "MD,~Moldova, Republic of~|";
s = s + "ME,~Montenegro~|";
s = s + "MF,~Saint Martin~|";
s = s + "MG,~Madagascar~|";
s = s + "MH,~Marshall Islands~|";
s = s + "MK,~Macedonia~|";
s = s + "ML,~Mali~|";
s = s + "MM,~Myanmar~|";
s = s + "MN,~Mongolia~|";
s = s + "MO,~Macao~|";
s = s + "MP,~Northern Mariana Islands~|";
s = s + "MQ,~Martinique~|";
s = s + "MR,~Mauritania~|";
s = s + "MS,~Montserrat~|";
s = s + "MT,~Malta~|";
s = s + "MU,~Mauritius~|";
s = s + "MV,~Maldives~|";
s = s + "MW,~Malawi~|";
s = s + "MX,~Mexico~|";
s = s + "MY,~Malaysia~|";
s = s + "MZ,~Mozambique~|";
s = s + "NA,~Namibia~|";
s = s + "NC,~New Caledonia~|";
s = s + "NE,~Niger~|";
s = s + "NF,~Norfolk Island~|";
s = s + "NG,~Nigeria~|";
s = s + "NI,~Nicaragua~|";
s = s + "NL,~Netherlands~|";
s = s + "NO,~Norway~|";
s = s + "NP,~Nepal~|";
s = s + "NR,~Nauru~|";
s = s + "NU,~Niue~|";
s = s + "NZ,~New Zealand~|";
s = s + "OM,~Oman~|";
s = s + "PA,~Panama~|";
s = s + "PE,~Peru~|";
s = s + "PF,~French Polynesia~|";
s = s + "PG,~Papua New Guinea~|";
s = s + "PH,~Philippines~|";
s = s + "PK,~Pakistan~|";
s = s + "PL,~Poland~|";
s = s + "PM,~Saint Pierre and Miquelon~|";
s = s + "PN,~Pitcairn~|";
s = s + "PR,~Puerto Rico~|";
s = s + "PS,~Palestinian Territory~|";
s = s + "PT,~Portugal~|";
s = s + "PW,~Palau~|";
s = s + "PY,~Paraguay~|";
s = s + "QA,~Qatar~|";
s = s + "RE,~Reunion~|";
s = s + "RO,~Romania~|";
s = s + "RS,~Serbia~|";
s = s + "RU,~Russian Federation~|";
s = s + "RW,~Rwanda~|";
s = s + "SA,~Saudi Arabia~|";
s = s + "SB,~Solomon Islands~|";
s = s + "SC,~Seychelles~|";
s = s + "SD,~Sudan~|";
s = s + "SE,~Sweden~|";
s = s + "SG,~Singapore~|";
s = s + "SH,~Saint Helena~|";
s = s + "SI,~Slovenia~|";
s = s + "SJ,~Svalbard and Jan Mayen~|";
s = s + "SK,~Slovakia~|";
s = s + "SL,~Sierra Leone~|";
s = s + "SM,~San Marino~|";
s = s + "SN,~Senegal~|";
s = s + "SO,~Somalia~|";
s = s + "SR,~Suriname~|";
s = s + "ST,~Sao Tome and Principe~|";
s = s + "SV,~El Salvador~|";
s = s + "SX,~Sint Maarten~|";
s = s + "SY,~Syrian Arab Republic~|";
s = s + "SZ,~Swaziland~|";
s = s + "TC,~Turks and Caicos Islands~|";
s = s + "TD,~Chad~|";
s = s + "TF,~French Southern Territories~|";
s = s + "TG,~Togo~|";
s = s + "TH,~Thailand~|";
s = s + "TJ,~Tajikistan~|";
s = s + "TK,~Tokelau~|";
s = s + "TL,~Timor-Leste~|";
s = s + "TM,~Turkmenistan~|";
s = s + "TN,~Tunisia~|";
s = s + "TO,~Tonga~|";
s = s + "TR,~Turkey~|";
s = s + "TT,~Trinidad and Tobago~|";
s = s + "TV,~Tuvalu~|";
s = s + "TW,~Taiwan~|";
s = s + "TZ,~Tanzania, United Republic of~|";
s = s + "UA,~Ukraine~|";
s = s + "UG,~Uganda~|";
s = s + "UM,~United States Minor Outlying Islands~|";
s = s + "US,~United States~|";
s = s + "UY,~Uruguay~|";
s = s + "UZ,~Uzbekistan~|";
s = s + "VA,~Holy See (Vatican City State)~|";
s = s + "VC,~Saint Vincent and the Grenadines~|";
s = s + "VE,~Venezuela~|";
s = s + "VG,~Virgin Islands, British~|";
s = s + "VI,~Virgin Islands, U.S.~|";
s = s + "VN,~Vietnam~|";
s = s + "VU,~Vanuatu~|";
s = s + "WF,~Wallis and Futuna~|";
s = s + "WS,~Samoa~|";
s = s + "YE,~Yemen~|";
s = s + "YT,~Mayotte~|";
s = s + "ZA,~South Africa~|";
s = s + "ZM,~Zambia~|";
// The last entry has no trailing '|', so Split yields no empty final element that would otherwise
// insert a row with an empty code and name.
s = s + "ZW,~Zimbabwe~";
            return s;
        }
        #endregion
    }
}

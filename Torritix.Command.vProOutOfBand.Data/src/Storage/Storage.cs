/*
 * Holds the T-SQL text that the Storage class sends to SQL Server to set up and upgrade its
 * database. One query reads the server's product properties, and three statements check for,
 * create and seed a one-column version table. A guarded drop and an unguarded create manage a view
 * over Configuration Manager inventory tables, with an index to support it. Upgrade scripts adjust
 * constraints and columns on tables that already exist, and one long script creates every
 * Torritix_OOB table that is not yet there. The constants share no state: each is an independent
 * string, and the order they run in is set by the code that runs them.
 */
using System;
using System.Data.Linq;
using System.Data.SqlClient;

using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Data.Reports;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;

using SqlCE = System.Data.SqlServerCe;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    /// <summary>
    /// Implements the IStorage interface that is used by Torritix_OOBTasks, Torritix_OOBClients, and Torritix_OOBSystems
    /// for persistent storage.
    /// </summary>
    /// <see cref="Torritix.Command.vProOutOfBand.Data.Storage.IStorage"/>
    public partial class Storage : IStorage
    {
        private const int FORMAT_UNDEFINED = -1;
        /// <summary>
        /// Returns one row with three columns, VERSION, LEVEL and EDITION, each a SERVERPROPERTY
        /// value of type sql_variant. ProductVersion is a dotted string whose first part is the
        /// major release number, ProductLevel is a level such as RTM or a service pack, and Edition
        /// names the installed edition. Code reading the row must use these aliases. The values
        /// describe the server instance, not the connected database, so the query works on an empty
        /// database before any table exists. The first piece ends in ", ", so joining the two
        /// pieces yields one valid select list.
        /// </summary>
        private const string GetDatabaseVersion = @"SELECT SERVERPROPERTY('PRODUCTVERSION') AS VERSION, " +
                                                    "SERVERPROPERTY('PRODUCTLEVEL') AS LEVEL, SERVERPROPERTY('EDITION') as EDITION";

        /// <summary>
        /// Gives a single scalar: the number of tables and views in the current database named
        /// TORRITIX_OOB_VERSION, looked up in INFORMATION_SCHEMA.TABLES, which lists views too. On
        /// a fresh database the count is 0. After CreateVersionTableSql has run, it is 1. The match
        /// ignores the schema, so a table of that name in any schema is counted. Whether upper and
        /// lower case must match depends on the database collation. Reading the count as zero or
        /// non-zero is enough to tell whether the version table is present.
        /// </summary>
        private const string CheckDatabaseVersionSql = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'TORRITIX_OOB_VERSION'";

        /// <summary>
        /// The table has one int column and no primary key or unique constraint, so nothing limits
        /// it to a single row. Unlike the IF OBJECT_ID checks in the create script, this statement
        /// has no existence guard. Running it when TORRITIX_OOB_VERSION already exists raises an
        /// error in SQL Server. CheckDatabaseVersionSql can detect that case first: a count of 0
        /// means this statement can run without that error.
        /// </summary>
        private const string CreateVersionTableSql = @"CREATE TABLE TORRITIX_OOB_VERSION ( version int NOT NULL )";
        /// <summary>
        /// The INSERT gives no column list and depends on the table having exactly one column, as
        /// CreateVersionTableSql defines it. Adding a column to that table would make this
        /// statement fail because the number of values would no longer match. The table has no key,
        /// so running the insert twice leaves two rows, both holding 1. Code that reads the version
        /// then sees more than one row unless it limits the result.
        /// </summary>
        private const string SetVersionRow = @"INSERT INTO TORRITIX_OOB_VERSION values (1)";

        /// <summary>
        /// The IF EXISTS check makes the drop do nothing when the view is absent, so it can run on
        /// every start and on a fresh database. A drop is needed before CreateSCCMSystemsViewSql
        /// because CREATE VIEW fails when a view of that name already exists. SQL Server also
        /// requires CREATE VIEW to be the only statement in its batch. For that reason the drop
        /// cannot be placed in the same string as the create and is kept as its own statement. The
        /// existence check looks the view up by name alone in INFORMATION_SCHEMA.VIEWS, while the
        /// create statement places the view in the dbo schema.
        /// </summary>
        private const string DropSCCMSystemsViewSql =
        @"
        IF EXISTS (SELECT TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_NAME = 'v_TORRITIX_AMT_GS_COMPUTER_SYSTEM')
        DROP VIEW v_TORRITIX_AMT_GS_COMPUTER_SYSTEM
        ";

        /// <summary>
        /// The view reads Configuration Manager inventory tables: Computer_System_DATA,
        /// System_Enclosure_DATA and system_DISC. It keeps only active systems whose amtstatus0 is
        /// 3 or 4, whose manufacturer starts with 'Torritix', and only the enclosure row tagged
        /// 'System Enclosure 0'. That tag filter keeps the service tag to one per machine. The
        /// output column names (DomainName, Model, HostName, ServiceTag, OSName) are what readers
        /// of the view depend on.
        /// </summary>
        private const string CreateSCCMSystemsViewSql =
        @"CREATE VIEW [dbo].[v_TORRITIX_AMT_GS_COMPUTER_SYSTEM] AS " +
        @"SELECT cs.Domain00 as DomainName, cs.Model00 as Model, cs.Name00 as HostName, ed.SerialNumber00 as ServiceTag, sd.Operating_System_Name_and0 as OSName " +
               @"FROM [Computer_System_DATA] cs INNER JOIN [System_Enclosure_DATA] ed on cs.MachineID = ed.MachineID and cs.InstanceKey = ed.InstanceKey " +
                                                @"INNER JOIN [system_DISC] sd on cs.MachineId = sd.ItemKey " +
                @"WHERE ( sd.amtstatus0 = 3  OR sd.amtstatus0 = 4)  AND sd.Active0 = 1 AND cs.Manufacturer00 LIKE 'Torritix%' AND ed.Tag00 = 'System Enclosure 0'";

        /// <summary>
        /// Index on Manufacturer00, which serves the view's LIKE 'Torritix%' filter. Its INCLUDE
        /// list covers the other Computer_System_DATA columns the view reads, so the view can be
        /// answered from the index. The statement has no existence check, so running it against a
        /// database that already has the index fails.
        /// </summary>
        private const string CreateSCCMSystemTableIndexes =
        @"CREATE NONCLUSTERED INDEX TORRITIX_OOB_COMPUTER_SYSTEM_DATA ON dbo.Computer_System_DATA " +
        @"([Manufacturer00]) INCLUDE ([MachineID],[InstanceKey],[Domain00],[Model00],[Name00])";

        /// <summary>
        /// Drops whatever CHECK constraint exists on Torritix_OOBPowerCommands and then re-adds it
        /// under the fixed name CK_Torritix_OOBPowerCommands_Power_Command, allowing power_command
        /// from 1 to 5. The lookup matches any constraint with xtype 'C' on the table, so an
        /// auto-named constraint from an older schema is found too. If the table has more than one
        /// CHECK constraint, the SELECT assignment keeps only one name and only that one is
        /// dropped. The ADD step is not guarded, so running the script while the named constraint
        /// still exists makes it fail on the duplicate name.
        /// </summary>
        private const string ModifyPowerCommandConstraintOfPowerCommandsTableScript =
        @"
        DECLARE @constraintname nvarchar(128), @sqlcommand nvarchar(512), @tablename nvarchar(128)
        SET @tablename = 'Torritix_OOBPowerCommands'
        SELECT @constraintname = name FROM sys.sysobjects WHERE xtype='C' AND parent_obj = OBJECT_ID(@tablename)
        IF NOT @constraintname IS NULL
        BEGIN
            SELECT @sqlcommand = 'ALTER TABLE ' + @tablename + ' DROP CONSTRAINT ' + @constraintname
            EXEC(@sqlcommand)
        END
        SELECT @sqlcommand = 'ALTER TABLE ' + @tablename + ' ADD CONSTRAINT CK_Torritix_OOBPowerCommands_Power_Command CHECK (power_command >= 1 and power_command <= 5)'
        EXEC(@sqlcommand)
        ";

        /// <summary>
        /// Adds the nullable os_name column to an existing Torritix_OOBSystems table. It does
        /// nothing when the table is absent or the column is already there, so it can be run on
        /// every start. It must be NULL because rows already in the table get no value. The width,
        /// 256, matches the os_name definition in the create script, so upgraded and new databases
        /// end up with the same column.
        /// </summary>
        private const string AddOSNameToTorritixOOBSystemsTable =
        @"
        DECLARE @tableName NVARCHAR(64), @columnName NVARCHAR(64), @sqlCommand NVARCHAR(256)
        SET @tableName = 'Torritix_OOBSystems'
        SET @columnName='os_name'
        IF (OBJECT_ID(@tableName, 'Table') IS NOT NULL) AND (NOT EXISTS(SELECT * FROM sys.columns WHERE name = @columnName AND object_id = OBJECT_ID(@tableName)))
        BEGIN
	        SELECT @sqlCommand = 'ALTER TABLE ' + @tableName + ' ADD ' + @columnName + ' VARCHAR(256) NULL'
	        EXEC(@sqlCommand)
        END
        ";

        /// <summary>
        /// Drops a CHECK constraint from Torritix_OOBHwMemoryReports so that memory_type is no
        /// longer range-limited. The create script below gives this table no CHECK, so on a fresh
        /// database the lookup finds nothing and the script does nothing. Like the power-command
        /// script, it removes at most one constraint per run, because the variable holds a single
        /// name.
        /// </summary>
        private const string DropMemoryTypeConstraintFromHwMemoryReportsTableScript =
        @"
        DECLARE @constraintname nvarchar(128), @sqlcommand nvarchar(512), @tablename nvarchar(128)
        SET @tablename = 'Torritix_OOBHwMemoryReports'
        SELECT @constraintname = name FROM sys.sysobjects WHERE xtype='C' AND parent_obj = OBJECT_ID(@tablename)
        IF NOT @constraintname IS NULL
        BEGIN
            SELECT @sqlcommand = 'ALTER TABLE ' + @tablename + ' DROP CONSTRAINT ' + @constraintname
            EXEC(@sqlcommand)
        END
        ";

        //
        // Complete script to initiaize the database as a collection of empty tables. Note that each table is created
        // if and only if it doesn't already exist.
        //
        private const string InitDatabaseScript =
        @"
        IF OBJECT_ID('Torritix_OOBConnections', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBConnections
        --- Description:	Network connection parameters.
        ---
        CREATE TABLE Torritix_OOBConnections (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        username			varchar(64),
	        password			varchar(512),
	        win_username        varchar(64),
	        win_password		varchar(512)
        );
        END

        IF OBJECT_ID('Torritix_OOBTasks', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBTasks
        --- Description:	Out-of-band management tasks.
        ---
        CREATE TABLE Torritix_OOBTasks (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        type				tinyint			NOT NULL,
	        description			varchar(64)		NOT NULL,
	        client_name         varchar(64),
	        scheduled_time		datetime		NOT NULL,
            run_now             tinyint,
	        execution_time		int,
	        status				tinyint			NOT NULL,
        	
	        CHECK (type >= 1 and type <= 12),
            CHECK (run_now >= 0 and run_now <= 1)
        );
        END

        IF OBJECT_ID('Torritix_OOBSystems', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBSystems
        --- Description:	Intel AMT enabled systems (Torritix client machines).
        ---
        CREATE TABLE Torritix_OOBSystems (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        network_address		varchar(256)	NOT NULL,
	        last_updated		datetime        NOT NULL,
            initialized         tinyint,
	        service_tag			varchar(32),
	        asset_tag			varchar(64),
	        host				varchar(32),
	        domain				varchar(64),
	        fw_version			varchar(32),
	        bios_version		varchar(32),
	        machine_model		varchar(64),
	        machine_type		tinyint,
	        os_name         	varchar(256),
        	
	        CHECK (initialized >= 0 and initialized <= 1),
	        CHECK (machine_type >= 0 and machine_type <= 4)
        );

        CREATE UNIQUE NONCLUSTERED INDEX Torritix_OOBSystems_network_address ON Torritix_OOBSystems( network_address )

        END

        IF OBJECT_ID('Torritix_OOBClients', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBClients
        --- Description:	Clients targeted by a specific task.
        ---
        CREATE TABLE Torritix_OOBClients (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        result_code			int				NOT NULL,
	        result_description	varchar(256)    NULL,
            result_unavailable_attributes varchar(256) NULL,
        	
	        CHECK (result_code >= 0 and result_code <= 11)
        );

        CREATE UNIQUE NONCLUSTERED INDEX Torritix_OOBClients_task_id_system_id ON Torritix_OOBClients( fk_task_id, fk_system_id )

        END

        IF OBJECT_ID('Torritix_OOBIntelManageabilityConfigs', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBIntelManageabilityConfigs
        --- Description:	Management Engine BIOS Extension (MEBx) configurations.
        ---
        CREATE TABLE Torritix_OOBIntelManageabilityConfigs (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
	        desktop_power_pkg	tinyint,
	        mobile_power_pkg	tinyint,

	        CHECK (desktop_power_pkg >= 0 and desktop_power_pkg <= 7),
	        CHECK (mobile_power_pkg >= 0 and mobile_power_pkg <= 5)
        );
        END

        IF OBJECT_ID('Torritix_OOBBootConfigs', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBootConfigs
        --- Description:	Boot order configurations.
        ---
        CREATE TABLE Torritix_OOBBootConfigs (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
	        persistence			tinyint			NOT NULL,
	        continue_on_error	tinyint			NOT NULL,
	        reboot				tinyint			NOT NULL,
        	
	        CHECK (persistence >= 1 and persistence <= 2),	
	        CHECK (continue_on_error >= 0 and continue_on_error <= 1),
	        CHECK (reboot >= 0 and reboot <= 1)
        );
        END

        IF OBJECT_ID('Torritix_OOBBootDevices', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBootDevices
        --- Description:	Available boot devices (boot sources).
        ---
        CREATE TABLE Torritix_OOBBootDevices (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_boot_config_id	int				NOT NULL  REFERENCES Torritix_OOBBootConfigs(pk_id),
	        boot_device			tinyint			NOT NULL,
	        boot_order			tinyint			NOT NULL,
        	
	        CHECK (boot_device >= 1 and boot_device <= 5),
	        CHECK (boot_order >= 0)
        );
        END

        IF OBJECT_ID('Torritix_OOBBIOSConfigs', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBIOSConfigs
        --- Description:	BIOS configurations.
        ---
        CREATE TABLE Torritix_OOBBIOSConfigs (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
	        continue_on_error	tinyint			NOT NULL,
            continue_on_unavailable_bios_attribute tinyint NOT NULL,
	        reboot				tinyint			NOT NULL,
        	
	        CHECK (continue_on_error >= 0 and continue_on_error <= 1),
            CHECK (continue_on_unavailable_bios_attribute BETWEEN 0 and 1),
	        CHECK (reboot >= 0 and reboot <= 1)
        );
        END

        IF OBJECT_ID('Torritix_OOBBIOSAttributes', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBIOSAttributes
        --- Description:	BIOS attributes to be changed via Torritix_OOBBIOSConfigs.
        ---
        CREATE TABLE Torritix_OOBBIOSAttributes (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_bios_config_id	int				NOT NULL  REFERENCES Torritix_OOBBIOSConfigs(pk_id),
	        attribute_name		varchar(64)		NOT NULL,
	        attribute_value		varchar(64)		NOT NULL
        );
        END

        IF OBJECT_ID('Torritix_OOBBIOSConfigPasswords', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBIOSConfigPasswords
        --- Description:	BIOS password configurations.
        ---
        CREATE TABLE Torritix_OOBBIOSConfigPasswords (
	        pk_id				        int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			        int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
            admin_password_set          tinyint         NOT NULL,
	        admin_password		        varchar(512),
            admin_password_length_set   tinyint         NOT NULL,
	        admin_password_min          tinyint,
	        admin_password_max      	tinyint,
            admin_password_clear        tinyint,
            system_password_set         tinyint         NOT NULL,
	        system_password		        varchar(512),
            system_password_length_set  tinyint         NOT NULL,
	        system_password_min         tinyint,
	        system_password_max	        tinyint,
            system_password_clear       tinyint,
	        continue_on_error	        tinyint			NOT NULL,
	        reboot				        tinyint			NOT NULL,
        	
	        CHECK (admin_password_set >= 0 and admin_password_set <= 1),
	        CHECK (admin_password_length_set >= 0 and admin_password_length_set <= 1),
	        CHECK (admin_password_min >= 0 and admin_password_min <= 32),
	        CHECK (admin_password_max >= 0 and admin_password_max <= 32),
	        CHECK (admin_password_max >= admin_password_min),
            CHECK (admin_password_clear BETWEEN 0 and 1),
	        CHECK (system_password_set >= 0 and system_password_set <= 1),
	        CHECK (system_password_length_set >= 0 and system_password_length_set <= 1),
	        CHECK (system_password_min >= 0 and system_password_min <= 32),
	        CHECK (system_password_max >= 0 and system_password_max <= 32),
	        CHECK (system_password_max >= system_password_min),
            CHECK (system_password_clear BETWEEN 0 and 1),
	        CHECK (continue_on_error >= 0 and continue_on_error <= 1),
	        CHECK (reboot >= 0 and reboot <= 1)
        );
        END

        IF OBJECT_ID('Torritix_OOBPowerCommands', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBPowerCommands
        --- Description:	Power management commands.
        ---
        CREATE TABLE Torritix_OOBPowerCommands (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_task_id			int				NOT NULL  REFERENCES Torritix_OOBTasks(pk_id),
	        power_command		tinyint			NOT NULL,
        	
            CONSTRAINT CK_Torritix_OOBPowerCommands_Power_Command CHECK (power_command >= 1 and power_command <= 5)
        );
        END

        IF OBJECT_ID('Torritix_OOBKvmSettings', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBKvmSettings
        --- Description:	Remote KVM session settings.
        ---
        CREATE TABLE Torritix_OOBKvmSettings (
	        pk_id					int				NOT NULL  IDENTITY  PRIMARY KEY,
	        default_video_screen	tinyint			NOT NULL,
	        user_consent        	tinyint 		NOT NULL,
	        user_consent_timeout	smallint		NOT NULL,
	        session_timeout			smallint		NOT NULL,
        	
	        CHECK (default_video_screen >= 0 and default_video_screen <= 1),
	        CHECK (user_consent >= 0 and user_consent <= 1),
	        CHECK (user_consent_timeout >= 0 and user_consent_timeout <= 4095),
	        CHECK (session_timeout >= 0 and session_timeout <= 255)
        );
        END

        IF OBJECT_ID('Torritix_OOBIntelManageabilityReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBIntelManageabilityReports
        --- Description:	Management Engine BIOS Extension (MEBx) reports.
        ---
        CREATE TABLE Torritix_OOBIntelManageabilityReports (
	        pk_id					int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id			int				NOT NULL  UNIQUE  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated			datetime		NOT NULL,
            management_type         tinyint         NOT NULL,
	        user_consent			tinyint			NOT NULL,
	        user_consent_timeout	smallint		NOT NULL,
	        kvm_enabled				tinyint			NOT NULL,
	        sol_enabled				tinyint			NOT NULL,
	        ider_enabled			tinyint			NOT NULL,
	        power_package			tinyint			NOT NULL,
        	
	        CHECK (management_type >= 0 and management_type <= 2),
	        CHECK (user_consent >= 0 and user_consent <= 2),
	        CHECK (user_consent_timeout >= 0 and user_consent_timeout <= 4095),
	        CHECK (kvm_enabled >= 0 and kvm_enabled <= 1),
	        CHECK (sol_enabled >= 0 and sol_enabled <= 1),
	        CHECK (ider_enabled >= 0 and ider_enabled <= 1),
	        CHECK (power_package >= 0 and power_package <= 7)
        );
        END

        IF OBJECT_ID('Torritix_OOBProvisioningReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBProvisioningReports
        --- Description:	Provisioning report.
        ---
        CREATE TABLE Torritix_OOBProvisioningReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  UNIQUE  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        mode				tinyint,
	        ip_address			varchar(64),
	        fqdn				varchar(256),
	        prov_date			datetime,
	        dns					tinyint,
	        host_initiated		tinyint,
	        hash_data			varchar(256),
	        hash_algorithm		tinyint,
	        is_default			tinyint,
	        ca_serial_number	varchar(256),
	        time_validity_pass	tinyint,
        	
	        CHECK (mode >=0 and mode <= 5),
	        CHECK (dns >= 0 and dns <= 1),
	        CHECK (host_initiated >= 0 and host_initiated <= 1),
	        CHECK (hash_algorithm >= 0 and hash_algorithm <= 3),
	        CHECK (is_default >= 0 and is_default <= 1),
	        CHECK (time_validity_pass >= 0 and time_validity_pass <= 1)
        );
        END

        IF OBJECT_ID('Torritix_OOBBatteryReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBBatteryReports
        --- Description:	Battery health reports.
        ---
        CREATE TABLE Torritix_OOBBatteryReports (
	        pk_id					int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id			int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated			datetime		NOT NULL,
	        device_ID				varchar(32)		NOT NULL,
	        element_name			varchar(32),
	        chemistry				tinyint			NOT NULL,
	        design_capacity			int				NOT NULL,
	        full_charge_capacity	int				NOT NULL,
	        op_status				tinyint			NOT NULL,
	        health_state			tinyint			NOT NULL,
	        enabled_state			tinyint			NOT NULL,
	        requested_state			tinyint			NOT NULL,
	        battery_status			tinyint			NOT NULL,
	        charging_status			tinyint			NOT NULL,
	        charge_remaining		tinyint			NOT NULL,
        	
	        CHECK (chemistry >= 1 and chemistry <= 8),
	        CHECK (op_status >= 0 and op_status <= 18),
	        CHECK (health_state >= 0 and health_state <= 30),
	        CHECK (enabled_state >= 0 and enabled_state <= 10),
	        CHECK (requested_state >= 0 and requested_state <= 12),
	        CHECK (battery_status >= 1 and battery_status <= 11),
	        CHECK (charging_status >= 0 and charging_status <= 4),
	        CHECK (charge_remaining >= 0 and charge_remaining <= 100)
        );
        END

        IF OBJECT_ID('Torritix_OOBHwProcessorReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBHwProcessorReports
        --- Description:	Processor information for hardware inventory reports.
        ---
        CREATE TABLE Torritix_OOBHwProcessorReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        processor_type		smallint		NOT NULL,
	        processor_speed		int				NOT NULL	
        );
        END

        IF OBJECT_ID('Torritix_OOBHwMemoryReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBHwMemoryReports
        --- Description:	Memory information for hardware inventory reports.
        ---
        CREATE TABLE Torritix_OOBHwMemoryReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        memory_size			int				NOT NULL,
	        memory_speed		int				NOT NULL,
	        memory_type			tinyint			NOT NULL
        );
        END

        IF OBJECT_ID('Torritix_OOBHwHddReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBHwHddReports
        --- Description:	Hard disk drive information for hardware inventory reports.
        ---
        CREATE TABLE Torritix_OOBHwHddReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        hdd_model			varchar(64)		NOT NULL,
	        hdd_size			int				NOT NULL
        );
        END

        IF OBJECT_ID('Torritix_OOBHwCdDvdReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBHwCdDvdReports
        --- Description:	CD/DVD information for hardware inventory reports.
        ---
        CREATE TABLE Torritix_OOBHwCdDvdReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        cddvd_model			varchar(64)		NOT NULL
        );
        END

        IF OBJECT_ID('Torritix_OOBHwNetworkReports', 'Table') IS NULL 
        BEGIN
        ---
        --- Table Name:		Torritix_OOBHwNetworkReports
        --- Description:	Network adapter information for hardware inventory reports.
        ---
        CREATE TABLE Torritix_OOBHwNetworkReports (
	        pk_id				int				NOT NULL  IDENTITY  PRIMARY KEY,
	        fk_system_id		int				NOT NULL  REFERENCES Torritix_OOBSystems(pk_id),
	        last_updated		datetime		NOT NULL,
	        device_id			varchar(64)     NOT NULL,
	        link_technology		tinyint         NOT NULL,
	        max_speed			int             NOT NULL,
	        mac_address			varchar(32)     NOT NULL,
	        ip_address			varchar(64)     NOT NULL,
        	
	        CHECK (link_technology >= 0 and link_technology <= 11)
        );
        END
        ";
    }
}

-- Schema of the task database (SQLite, through the SQL Server Compact replacement).
-- Made from Storage.InitDatabaseScript: the same tables, columns and unique keys.

CREATE TABLE Torritix_OOBConnections (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    username nvarchar(64),
    password nvarchar(512),
    win_username nvarchar(64),
    win_password nvarchar(512)
);

CREATE TABLE Torritix_OOBTasks (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    type tinyint NOT NULL,
    description nvarchar(64) NOT NULL,
    client_name nvarchar(64),
    scheduled_time datetime NOT NULL,
    run_now tinyint,
    execution_time int,
    status tinyint NOT NULL
);

CREATE TABLE Torritix_OOBSystems (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    network_address nvarchar(256) NOT NULL,
    last_updated datetime NOT NULL,
    initialized tinyint,
    service_tag nvarchar(32),
    asset_tag nvarchar(64),
    host nvarchar(32),
    domain nvarchar(64),
    fw_version nvarchar(32),
    bios_version nvarchar(32),
    machine_model nvarchar(64),
    machine_type tinyint,
    os_name nvarchar(256),
    UNIQUE (network_address)
);

CREATE TABLE Torritix_OOBClients (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_task_id int NOT NULL REFERENCES Torritix_OOBTasks(pk_id),
    fk_system_id int NOT NULL REFERENCES Torritix_OOBSystems(pk_id),
    result_code int NOT NULL,
    result_description nvarchar(256),
    result_unavailable_attributes nvarchar(256),
    UNIQUE (fk_task_id, fk_system_id)
);

CREATE TABLE Torritix_OOBIntelManageabilityConfigs (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_task_id int NOT NULL REFERENCES Torritix_OOBTasks(pk_id),
    desktop_power_pkg tinyint,
    mobile_power_pkg tinyint
);

CREATE TABLE Torritix_OOBBootConfigs (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_task_id int NOT NULL REFERENCES Torritix_OOBTasks(pk_id),
    persistence tinyint NOT NULL,
    continue_on_error tinyint NOT NULL,
    reboot tinyint NOT NULL
);

CREATE TABLE Torritix_OOBBootDevices (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_boot_config_id int NOT NULL REFERENCES Torritix_OOBBootConfigs(pk_id),
    boot_device tinyint NOT NULL,
    boot_order tinyint NOT NULL
);

CREATE TABLE Torritix_OOBBIOSConfigs (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_task_id int NOT NULL REFERENCES Torritix_OOBTasks(pk_id),
    continue_on_error tinyint NOT NULL,
    continue_on_unavailable_bios_attribute tinyint NOT NULL,
    reboot tinyint NOT NULL
);

CREATE TABLE Torritix_OOBBIOSAttributes (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_bios_config_id int NOT NULL REFERENCES Torritix_OOBBIOSConfigs(pk_id),
    attribute_name nvarchar(64) NOT NULL,
    attribute_value nvarchar(64) NOT NULL
);

CREATE TABLE Torritix_OOBBIOSConfigPasswords (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_task_id int NOT NULL REFERENCES Torritix_OOBTasks(pk_id),
    admin_password_set tinyint NOT NULL,
    admin_password nvarchar(512),
    admin_password_length_set tinyint NOT NULL,
    admin_password_min tinyint,
    admin_password_max tinyint,
    admin_password_clear tinyint,
    system_password_set tinyint NOT NULL,
    system_password nvarchar(512),
    system_password_length_set tinyint NOT NULL,
    system_password_min tinyint,
    system_password_max tinyint,
    system_password_clear tinyint,
    continue_on_error tinyint NOT NULL,
    reboot tinyint NOT NULL
);

CREATE TABLE Torritix_OOBPowerCommands (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_task_id int NOT NULL REFERENCES Torritix_OOBTasks(pk_id),
    power_command tinyint NOT NULL
);

CREATE TABLE Torritix_OOBKvmSettings (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    default_video_screen tinyint NOT NULL,
    user_consent tinyint NOT NULL,
    user_consent_timeout smallint NOT NULL,
    session_timeout smallint NOT NULL
);

CREATE TABLE Torritix_OOBIntelManageabilityReports (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_system_id int NOT NULL UNIQUE REFERENCES Torritix_OOBSystems(pk_id),
    last_updated datetime NOT NULL,
    management_type tinyint NOT NULL,
    user_consent tinyint NOT NULL,
    user_consent_timeout smallint NOT NULL,
    kvm_enabled tinyint NOT NULL,
    sol_enabled tinyint NOT NULL,
    ider_enabled tinyint NOT NULL,
    power_package tinyint NOT NULL
);

CREATE TABLE Torritix_OOBProvisioningReports (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_system_id int NOT NULL UNIQUE REFERENCES Torritix_OOBSystems(pk_id),
    last_updated datetime NOT NULL,
    mode tinyint,
    ip_address nvarchar(64),
    fqdn nvarchar(256),
    prov_date datetime,
    dns tinyint,
    host_initiated tinyint,
    hash_data nvarchar(256),
    hash_algorithm tinyint,
    is_default tinyint,
    ca_serial_number nvarchar(256),
    time_validity_pass tinyint
);

CREATE TABLE Torritix_OOBBatteryReports (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_system_id int NOT NULL REFERENCES Torritix_OOBSystems(pk_id),
    last_updated datetime NOT NULL,
    device_ID nvarchar(32) NOT NULL,
    element_name nvarchar(32),
    chemistry tinyint NOT NULL,
    design_capacity int NOT NULL,
    full_charge_capacity int NOT NULL,
    op_status tinyint NOT NULL,
    health_state tinyint NOT NULL,
    enabled_state tinyint NOT NULL,
    requested_state tinyint NOT NULL,
    battery_status tinyint NOT NULL,
    charging_status tinyint NOT NULL,
    charge_remaining tinyint NOT NULL
);

CREATE TABLE Torritix_OOBHwProcessorReports (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_system_id int NOT NULL REFERENCES Torritix_OOBSystems(pk_id),
    last_updated datetime NOT NULL,
    processor_type smallint NOT NULL,
    processor_speed int NOT NULL
);

CREATE TABLE Torritix_OOBHwMemoryReports (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_system_id int NOT NULL REFERENCES Torritix_OOBSystems(pk_id),
    last_updated datetime NOT NULL,
    memory_size int NOT NULL,
    memory_speed int NOT NULL,
    memory_type tinyint NOT NULL
);

CREATE TABLE Torritix_OOBHwHddReports (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_system_id int NOT NULL REFERENCES Torritix_OOBSystems(pk_id),
    last_updated datetime NOT NULL,
    hdd_model nvarchar(64) NOT NULL,
    hdd_size int NOT NULL
);

CREATE TABLE Torritix_OOBHwCdDvdReports (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_system_id int NOT NULL REFERENCES Torritix_OOBSystems(pk_id),
    last_updated datetime NOT NULL,
    cddvd_model nvarchar(64) NOT NULL
);

CREATE TABLE Torritix_OOBHwNetworkReports (
    pk_id INTEGER PRIMARY KEY AUTOINCREMENT,
    fk_system_id int NOT NULL REFERENCES Torritix_OOBSystems(pk_id),
    last_updated datetime NOT NULL,
    device_id nvarchar(64) NOT NULL,
    link_technology tinyint NOT NULL,
    max_speed int NOT NULL,
    mac_address nvarchar(32) NOT NULL,
    ip_address nvarchar(64) NOT NULL
);
CREATE TABLE Torritix_OOBCountryCode (
    ID real,
    CountryCode nvarchar(500),
    CountryName nvarchar(500)
);

CREATE TABLE Torritix_OOBCertificateLocation (
    ID int,
    IntermediateCA nvarchar(500),
    SSLCertificatePath nvarchar(500)
);

CREATE TABLE Torritix_OOBTaskList (
    CategoryID int NOT NULL,
    Task nvarchar(500),
    Description nvarchar(500),
    Status nvarchar(500),
    Client nvarchar(500),
    Selected bit,
    ScheduledTime datetime
);

CREATE TABLE TORRITIX_OOB_VERSION ( version int NOT NULL );
INSERT INTO TORRITIX_OOB_VERSION VALUES (1);

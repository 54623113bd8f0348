/*
 * A LINQ to SQL data context for the torritix_oob database, with one typed table property per
 * mapped entity. Each constructor chooses how to connect: the parameterless one uses the
 * connection string from application settings, and the others take a connection string or an open
 * IDbConnection, optionally with a caller-supplied mapping source. Every table property calls
 * GetTable for its entity type, so queries built on these properties run against the database only
 * when they are enumerated. Inserts and updates tracked by one context instance are sent through
 * that same instance.
 */
namespace Torritix.Command.vProOutOfBand.Data
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;

	/// <summary>
	/// Names the database in the attribute-based mapping model that this context class carries.
	/// </summary>
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="torritix_oob")]
	public class TorritixAMTPlugin : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Shared by every constructor that takes no mapping source. The model it builds from the
		/// entity attributes is cached, so reusing one instance avoids rebuilding that model for
		/// each new context.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    /// <summary>
    /// Every context created this way connects wherever the torritix_oobConnectionString setting
    /// points, so changing that setting moves all default contexts at once.
    /// </summary>
    public TorritixAMTPlugin() : 
  base(global::Torritix.Command.vProOutOfBand.Data.Properties.Settings.Default.torritix_oobConnectionString, mappingSource)
  {
  }

		/// <summary>
		/// The string is passed straight to DataContext, which accepts either a full connection
		/// string or a database file path.
		/// </summary>
		public TorritixAMTPlugin(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Reuses a connection the caller already holds instead of building one from a string.
		/// </summary>
		public TorritixAMTPlugin(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// The parameter hides the static field of the same name, so base receives the caller's
		/// mapping source, not the shared one.
		/// </summary>
		public TorritixAMTPlugin(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public TorritixAMTPlugin(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

		/// <summary>
		/// Table properties share one pattern: a typed query root for one entity, filtered and
		/// projected by LINQ before any SQL is sent.
		/// </summary>
		public System.Data.Linq.Table<Torritix_OOBBatteryReports> Torritix_OOBBatteryReports
		{
			get
			{
				// GetTable caches one table object per entity type inside this context, so
				// repeated property reads return the same tracked table.
				return this.GetTable<Torritix_OOBBatteryReports>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBBIOSAttributes> Torritix_OOBBIOSAttributes
		{
			get
			{
				return this.GetTable<Torritix_OOBBIOSAttributes>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBBIOSConfigPasswords> Torritix_OOBBIOSConfigPasswords
		{
			get
			{
				return this.GetTable<Torritix_OOBBIOSConfigPasswords>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBBIOSConfigs> Torritix_OOBBIOSConfigs
		{
			get
			{
				return this.GetTable<Torritix_OOBBIOSConfigs>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBBootConfigs> Torritix_OOBBootConfigs
		{
			get
			{
				return this.GetTable<Torritix_OOBBootConfigs>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBBootDevices> Torritix_OOBBootDevices
		{
			get
			{
				return this.GetTable<Torritix_OOBBootDevices>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBCertificateLocation> Torritix_OOBCertificateLocation
		{
			get
			{
				return this.GetTable<Torritix_OOBCertificateLocation>();
			}
		}
		
		/// <summary>
		/// Rows queried here are change-tracked by this context instance, so edits persist only
		/// through the same context that loaded them.
		/// </summary>
		public System.Data.Linq.Table<Torritix_OOBClients> Torritix_OOBClients
		{
			get
			{
				return this.GetTable<Torritix_OOBClients>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBConnections> Torritix_OOBConnections
		{
			get
			{
				return this.GetTable<Torritix_OOBConnections>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBCountryCode> Torritix_OOBCountryCode
		{
			get
			{
				return this.GetTable<Torritix_OOBCountryCode>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBHwCdDvdReports> Torritix_OOBHwCdDvdReports
		{
			get
			{
				return this.GetTable<Torritix_OOBHwCdDvdReports>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBHwHddReports> Torritix_OOBHwHddReports
		{
			get
			{
				return this.GetTable<Torritix_OOBHwHddReports>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBHwMemoryReports> Torritix_OOBHwMemoryReports
		{
			get
			{
				return this.GetTable<Torritix_OOBHwMemoryReports>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBHwNetworkReports> Torritix_OOBHwNetworkReports
		{
			get
			{
				return this.GetTable<Torritix_OOBHwNetworkReports>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBHwProcessorReports> Torritix_OOBHwProcessorReports
		{
			get
			{
				return this.GetTable<Torritix_OOBHwProcessorReports>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBIntelManageabilityConfigs> Torritix_OOBIntelManageabilityConfigs
		{
			get
			{
				return this.GetTable<Torritix_OOBIntelManageabilityConfigs>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBIntelManageabilityReports> Torritix_OOBIntelManageabilityReports
		{
			get
			{
				return this.GetTable<Torritix_OOBIntelManageabilityReports>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBKvmSettings> Torritix_OOBKvmSettings
		{
			get
			{
				return this.GetTable<Torritix_OOBKvmSettings>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBPowerCommands> Torritix_OOBPowerCommands
		{
			get
			{
				return this.GetTable<Torritix_OOBPowerCommands>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBProvisioningReports> Torritix_OOBProvisioningReports
		{
			get
			{
				return this.GetTable<Torritix_OOBProvisioningReports>();
			}
		}
		
		public System.Data.Linq.Table<Torritix_OOBSystems> Torritix_OOBSystems
		{
			get
			{
				return this.GetTable<Torritix_OOBSystems>();
			}
		}
		
		/// <summary>
		/// Like every table here, a new context is needed to see rows changed after this context
		/// cached them.
		/// </summary>
		public System.Data.Linq.Table<Torritix_OOBTasks> Torritix_OOBTasks
		{
			get
			{
				return this.GetTable<Torritix_OOBTasks>();
			}
		}
		
		/// <summary>
		/// The property name is plural while the entity type is the singular Torritix_OOBTaskList.
		/// </summary>
		public System.Data.Linq.Table<Torritix_OOBTaskList> Torritix_OOBTaskLists
		{
			get
			{
				return this.GetTable<Torritix_OOBTaskList>();
			}
		}
		
		public System.Data.Linq.Table<v_TORRITIX_AMT_GS_COMPUTER_SYSTEM> v_TORRITIX_AMT_GS_COMPUTER_SYSTEMs
		{
			get
			{
				// Follows the same pattern, and the mapping attributes on the entity type decide
				// which database object this property reads.
				return this.GetTable<v_TORRITIX_AMT_GS_COMPUTER_SYSTEM>();
			}
		}
	}
}
#pragma warning restore 1591

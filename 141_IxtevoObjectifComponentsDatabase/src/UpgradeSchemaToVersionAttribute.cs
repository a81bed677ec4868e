using System;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon { 
	/// <summary>
	/// AllowMultiple lets one assembly declare several of these, one per schema name or target
	/// version it can upgrade to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public class UpgradeSchemaToVersionAttribute : Attribute {
		private readonly string _schemaName;
		private readonly long _upgradeToSchemaVersion;

		/// <summary>
		/// The values are stored as given; a null name or any version number is accepted without
		/// checks.
		/// </summary>
		public UpgradeSchemaToVersionAttribute(string schemaName, long upgradeableToSchemaVersion) {
			_schemaName = schemaName;
			_upgradeToSchemaVersion = upgradeableToSchemaVersion;
		}

		/// <summary>
		/// Gets the database schema name.
		/// </summary>
		public virtual string SchemaName { get { return _schemaName; } }

		/// <summary>
		/// Gets the schema version number(target) to which the database can be upgraded to.
		/// </summary>
		public virtual long UpgradeToSchemaVersion { get { return _upgradeToSchemaVersion; } }
	}
}

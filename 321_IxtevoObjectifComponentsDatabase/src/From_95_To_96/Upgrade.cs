/*
 * Adds one enum value to an existing property type through the entity helpers, then runs one
 * embedded SQL script read from this assembly. The enum value is written only if two lookups both
 * succeed: the stereotype by its fixed id, and the property type created in the 94-to-95 step. If
 * either lookup returns no value, that part is skipped silently. The helper write runs before the
 * namespace check and the script loop. A failure there therefore comes after the enum value has
 * already been sent through the session.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_95_To_96
{
    /// <summary>
    /// Upgrade step for the ixteVo_PL schema from version 95 to 96: adds an enum value through
    /// entity helpers, then runs the embedded SQL script.
    /// </summary>
    public class Upgrade : UpgradeBase
	{
        public override bool CheckPrerequisites(SqlSession sqlSession)
		{
			return true;
		}

		public override void UpgradeDatabase(SqlSession sqlSession)
		{
			_logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", 
				SupportedDatabaseSchemaVersion, 
				SupportedDatabaseSchemaVersion + 1));
			
			// The namespace of this type builds each resource name, and its assembly supplies the
			// resource streams.
			Type contextType = typeof (Upgrade);
			
			var configurationItemStereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, "cc54d9b8-06a0-4e0e-b35a-2e32ce945770");
			if (configurationItemStereoTypeId.HasValue)
            {
                // If the 94-to-95 step skipped creating this property type because its stereotype
                // was missing, this returns no value and nothing is added.
                var configTypePropertyTypeId = PropertyTypeUpgrade.GetPropertyType(sqlSession, "D4DF92CE-4A4E-48EC-9880-B0C1B37F6B7D");
                if (configTypePropertyTypeId.HasValue)
                {
	                // The trailing true used for "Inherited Variations" in the earlier step is
	                // omitted here.
	                PropertyTypeUpgrade.CreateEnumPropertyTypeValue(sqlSession, "Common Elements", "8be0b282-ebbd-473f-b7d3-af3fe3375c94", configTypePropertyTypeId.Value);
                }
            }
			
			// An empty namespace would make every resource name start with ".SqlScripts.", so the
			// step stops before loading any script.
			if (string.IsNullOrEmpty(contextType.Namespace))
			{
				throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
				                                  SupportedDatabaseSchemaVersion,
				                                  SupportedDatabaseSchemaVersion + 1));
			}

			foreach ( string scriptFileName in _scriptFileNames )
			{
				// For example, with file "ixteVo_PL-95-96.sql" the resource is this namespace
				// followed by ".SqlScripts." and the file name.
				var manifestResourceStreamName = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, scriptFileName);

				_logger.Info("Getting embedded Script Resources...");
				
				// GetManifestResourceStream returns null for an unknown name instead of throwing,
				// which is why the explicit null check follows.
				using ( Stream stream = contextType.Assembly.GetManifestResourceStream(manifestResourceStreamName) )
				{
					if ( stream == null )
					{
						throw new Exception(string.Format("Could not find {0} Script Resource.",
						                                  manifestResourceStreamName));
					}

					_logger.Info("Execute Script...");
					
					using ( var reader = new StreamReader(stream) )
					{
						// The whole script is read into one string and passed to
						// ExecuteSqlScriptAction in a single call.
						var sqlScripts = reader.ReadToEnd();

						DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScripts);
					}
				}
			}
			
			_logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.", 
				SupportedDatabaseSchemaVersion, 
				SupportedDatabaseSchemaVersion + 1));
		}

		public override string SupportedDatabaseSchemaName
		{
			get { return "ixteVo_PL"; }
		}

		public override long SupportedDatabaseSchemaVersion
		{
			// The step starts from 95, and the logs compute the target as 95 + 1 = 96.
			get { return 95; }
		}
		
		/// <summary>
		/// Listed order is execution order. Each name must match an embedded resource under the
		/// SqlScripts folder of this namespace.
		/// </summary>
		private readonly string[] _scriptFileNames = new[]
        {
            "ixteVo_PL-95-96.sql"
        };
        
		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));
    }
}

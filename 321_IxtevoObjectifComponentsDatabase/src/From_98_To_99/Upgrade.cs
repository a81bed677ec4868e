using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_98_To_99
{
    /// <summary>
    /// Upgrade step for the ixteVo_PL schema from version 98 to 99, done by running embedded SQL
    /// scripts in the listed order.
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
								
			Type contextType = typeof (Upgrade);
			
			// The resource name is built from the namespace, so without one no embedded script
			// could be located.
			if (string.IsNullOrEmpty(contextType.Namespace))
			{
				throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
				                                  SupportedDatabaseSchemaVersion,
				                                  SupportedDatabaseSchemaVersion + 1));
			}

			foreach ( string scriptFileName in _scriptFileNames )
			{
				// For example, with file "ixteVo_PL-98-99_DropsCreates.sql" the resource is this
				// namespace followed by ".SqlScripts." and the file name, so the script must sit
				// in a SqlScripts folder next to this class.
				var manifestResourceStreamName = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, scriptFileName);

				_logger.Info("Getting embedded Script Resources...");
				
				using ( Stream stream = contextType.Assembly.GetManifestResourceStream(manifestResourceStreamName) )
				{
					// A missing resource stops the upgrade at once, before any later script in the
					// list runs.
					if ( stream == null )
					{
						throw new Exception(string.Format("Could not find {0} Script Resource.",
						                                  manifestResourceStreamName));
					}

					_logger.Info("Execute Script...");
					
					using ( var reader = new StreamReader(stream) )
					{
						var sqlScripts = reader.ReadToEnd();

						// Each script runs on the same session passed in, one after another in
						// array order.
						DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScripts);
					}
				}
			}
			
			_logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.", 
				SupportedDatabaseSchemaVersion, 
				SupportedDatabaseSchemaVersion + 1));
		}
		
		public override string SupportedDatabaseSchemaName
		{
			get { return "ixteVo_PL"; }
		}

		/// <summary>
		/// The version this step starts from; the logged target is always this value plus one.
		/// </summary>
		public override long SupportedDatabaseSchemaVersion
		{
			get { return 98; }
		}
		
		/// <summary>
		/// Order matters: scripts run top to bottom.
		/// </summary>
		private readonly string[] _scriptFileNames = new[]
        {
            "ixteVo_PL-98-99_DropsCreates.sql"
        };
        
		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));
		
    }
}

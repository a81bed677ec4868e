/*
 * Raises a database's schema version from 47 to 48 by running the SQL scripts listed in
 * ScriptFileNames. Each script is read whole from this assembly's embedded resources and handed to
 * DatabaseActions.ExecuteSqlScriptAction together with the caller's SqlSession. Log and error text
 * show the target version as SupportedDatabaseSchemaVersion + 1, here 48. A resource that cannot
 * be found throws, and no later script in the array runs.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_47_To_48
{
    /// <summary>
    /// Upgrades a ixteVo_PL database from schema version 47 to 48 by running each embedded SQL
    /// script in ScriptFileNames, in array order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        #region private fields
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Entries are processed in array order. Each one is looked up under this type's namespace
        /// followed by ".SqlScripts." and the entry itself.
        /// </summary>
        private string[] ScriptFileNames = { "ixteVo_PL-47-48.sql" };
        #endregion

        #region public properties
        public override string SupportedDatabaseSchemaName => "ixteVo_PL";
        public override long SupportedDatabaseSchemaVersion => 47L;
		#endregion

		#region public methods

		public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // No condition is checked here; the method returns true for any session.
            return true;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
			_logger.Info(String.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

			Type thisType = typeof(Upgrade);

			if (String.IsNullOrEmpty(thisType.Namespace))
				throw new Exception(String.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

			foreach (var scriptFileName in ScriptFileNames)
			{
				var scriptSourceName = String.Format("{0}.SqlScripts.{1}", thisType.Namespace, scriptFileName);

				_logger.Info("Getting embedded Script Resources...");
				// The lookup yields null, not an exception, when the built name matches no
				// embedded resource, so the null test right after it is needed.
				using (var _stream = thisType.Assembly.GetManifestResourceStream(scriptSourceName))
				{
					if (_stream == null)
						throw new Exception(String.Format("Could not find {0} Script Resource.", scriptSourceName));

					_logger.Info("Execute Script...");
					using (StreamReader reader = new StreamReader(_stream))
					{
						string rawSqlScript = reader.ReadToEnd();
						DatabaseActions.ExecuteSqlScriptAction(sqlSession, rawSqlScript);
					}
				}
			}

			_logger.Info(String.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
		}

        #endregion
    }
}

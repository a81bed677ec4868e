/*
 * Raises a database's schema version from 50 to 51 by running, in array order, each SQL script
 * listed in ScriptFileNames. Every script is read whole from this assembly's embedded resources
 * and passed to DatabaseActions.ExecuteSqlScriptAction with the caller's SqlSession. The version
 * logged as the target is SupportedDatabaseSchemaVersion + 1, so 51. If a resource is missing, an
 * exception naming it ends the upgrade before that script runs.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_50_To_51
{
    /// <summary>
    /// Upgrades a ixteVo_PL database from schema version 50 to 51 by running each embedded SQL
    /// script in ScriptFileNames, in array order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        #region Private Fields
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Entries are resolved under this type's namespace followed by ".SqlScripts.", so each
        /// must equal the embedded file's name.
        /// </summary>
        private string[] ScriptFileNames = { "ixteVo_PL-50-51.sql" };
        #endregion

        #region Public Methods
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // Always true: no state of the database is checked before UpgradeDatabase.
            return true;
        }
        #endregion

        #region Public Properties
        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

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
                // A null result here means no resource has the built name; the method throws at
                // that point rather than running anything for it.
                using (var _stream = thisType.Assembly.GetManifestResourceStream(scriptSourceName))
                {
                    if (_stream == null)
                        throw new Exception(String.Format("Could not find {0} Script Resource.", scriptSourceName));

                    _logger.Info("Execute Script...");
                    // Disposing the reader also closes the resource stream. The outer using
                    // disposes the stream as well, which does no harm.
                    using (StreamReader reader = new StreamReader(_stream))
                    {
                        string rawSqlScript = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, rawSqlScript);
                    }
                }
            }

            _logger.Info(String.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override long SupportedDatabaseSchemaVersion => 50L;

        #endregion
    }
}

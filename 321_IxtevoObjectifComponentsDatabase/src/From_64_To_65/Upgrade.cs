/*
 * Builds each resource name from the class namespace, opens it from this assembly, reads the whole
 * text and passes it to DatabaseActions.ExecuteSqlScriptAction. The call runs on the caller's
 * session, so the script shares its connection and transaction.
 */
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;
using System;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_64_To_65
{
    /// <summary>
    /// Upgrades a ixteVo_PL database from schema 64 to 65 by running one embedded SQL script.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// Embedded as "&lt;namespace&gt;.SqlScripts.ixteVo_PL-64-65.sql". A missing resource
        /// makes the upgrade throw.
        /// </summary>
        private string[] ScriptFileNames = new[] { "ixteVo_PL-64-65.sql" };

        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Always true, so nothing blocks this step.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName
        {
            get
            {
                return "ixteVo_PL";
            }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // Logs 64 to 65, since SupportedDatabaseSchemaVersion is the source version.
            _logger.Info(String.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var currentType = typeof(Upgrade);

            // Every resource name is prefixed with the namespace, so without one no script can be
            // found.
            if (string.IsNullOrEmpty(currentType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (var fileName in ScriptFileNames)
            {
                // Example: the namespace ending in From_64_To_65 followed by
                // '.SqlScripts.ixteVo_PL-64-65.sql'.
                var scriptName = string.Format("{0}.SqlScripts.{1}", currentType.Namespace, fileName);
                _logger.Info("Getting embedded Script Resources...");

                // GetManifestResourceStream returns null for an unknown name, which the next check
                // turns into an exception.
                using (var stream = currentType.Assembly.GetManifestResourceStream(scriptName))
                {
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", scriptName));
                    }

                    _logger.Info("Execute Script...");

                    // StreamReader decodes as UTF-8 unless a byte order mark says otherwise, and
                    // the whole script is sent as one string.
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        String sqlStatement = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlStatement);
                    }
                }
            }

            _logger.Info(String.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override long SupportedDatabaseSchemaVersion
        {
            get
            {
                // Source version; the step lands on 65.
                return 64;
            }
        }
    }
}

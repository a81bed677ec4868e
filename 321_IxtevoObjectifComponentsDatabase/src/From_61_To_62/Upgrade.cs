/*
 * Moves a ixteVo_PL database from schema 61 to 62. It first registers the global ResourceRequest
 * stereotype. It then reads each script listed in ScriptFileNames from the assembly's embedded
 * resources and runs it through DatabaseActions on the caller's session. Both steps use the same
 * SqlSession, so they share its connection and transaction.
 */
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;
using System;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_61_To_62
{
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// Holds script names only; UpgradeDatabase builds the full resource name from the class
        /// namespace.
        /// </summary>
        private string[] ScriptFileNames = new[] { "ixteVo_PL-61-62.sql" };

        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Always returns true, so this step never reports a missing prerequisite.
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
            // SupportedDatabaseSchemaVersion is the source version, so this logs 61 to 62.
            _logger.Info(String.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var currentType = typeof(Upgrade);

            // The namespace is the prefix of every resource name built below; without it no script
            // could be located.
            if (string.IsNullOrEmpty(currentType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // The stereotype is tagged with the target version, 61 + 1 = 62, and is created before
            // any script runs.
            StereoTypeUpgrade.CreateGlobalStereoType(sqlSession,
                "ResourceRequest",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest",
                 "6d6b3535-a317-477b-9be6-bd9ccdb14193",
                 (int)(SupportedDatabaseSchemaVersion + 1));

            // Embedded as "<namespace>.SqlScripts.ixteVo_PL-61-62.sql". A missing resource makes
            // the upgrade throw after the stereotype has already been created.
            foreach (var fileName in ScriptFileNames)
            {
                var scriptName = string.Format("{0}.SqlScripts.{1}", currentType.Namespace, fileName);
                _logger.Info("Getting embedded Script Resources...");

                // GetManifestResourceStream returns null rather than throwing when the name is
                // unknown, hence the explicit check.
                using (var stream = currentType.Assembly.GetManifestResourceStream(scriptName))
                {
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", scriptName));
                    }

                    _logger.Info("Execute Script...");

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
                // Source schema version; the target is always this value plus one.
                return 61;
            }
        }
    }
}

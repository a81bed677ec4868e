/*
 * Moves the schema from version 25 to 26. It reads one embedded SQL script and passes its text to
 * DatabaseActions.ExecuteSqlScriptAction with the caller's SqlSession. No prerequisite is checked.
 * A missing namespace or resource throws before any SQL is run.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_25_To_26
{
    /// <summary>
    /// Upgrade package that moves a ixteVo_PL schema from version 25 to 26 by running one embedded
    /// SQL script.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Only the file name; the namespace and "SqlScripts." are prepended when the resource name
        /// is built.
        /// </summary>
        private const string SCRIPT_FILE_NAME = "ixteVo_PL-25-26.sql";

        /// <summary>
        /// Always true: nothing in the database is examined before the upgrade.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // The target is the supported version plus one, so the log reads 25 to 26.
            _logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var executingType = typeof(Upgrade);
            // The namespace is the resource-name prefix, so without it the script cannot be
            // located.
            if (string.IsNullOrEmpty(executingType.Namespace))
            {
                throw new Exception(
                    string.Format(
                        string.Format(
                            "Upgrade 'Ixtevo_PL' from Schem Version {0} to {1} failed. Error: Can't get embedded scripts.",
                            SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1)));
            }

            // The name resolves to "<namespace>.SqlScripts.ixteVo_PL-25-26.sql" and must match
            // the embedded resource exactly.
            var manifestResourceName = string.Format("{0}.SqlScripts.{1}",
                executingType.Namespace,
                SCRIPT_FILE_NAME);

            _logger.Info("Getting embedded Script Resources...");
            // Lookup by exact name returns null on a miss instead of throwing.
            using (var stream = executingType.Assembly.GetManifestResourceStream(manifestResourceName))
            {
                if (stream == null)
                {
                    throw new Exception(
                        string.Format("Could not find {0} Script Resource.", manifestResourceName));
                }

                _logger.Info("Execute Script...");
                using (var reader = new StreamReader(stream))
                {
                    // The script is read whole and executed in a single call.
                    var sqlScript = reader.ReadToEnd();

                    DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                }
            }

            _logger.Info(
                string.Format("Upgrade from Schem Version {0} to {1} finished successfully.",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

        public override long SupportedDatabaseSchemaVersion => 25;
    }
}

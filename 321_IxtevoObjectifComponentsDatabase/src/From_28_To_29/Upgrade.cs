/*
 * Moves the schema from version 28 to 29 by running three embedded SQL scripts, in array order, on
 * the caller's SqlSession through DatabaseActions.ExecuteSqlScriptAction. No prerequisite is
 * checked. If any script resource is missing, the method throws and the remaining scripts are
 * skipped.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_28_To_29
{
    /// <summary>
    /// Upgrade package that moves a ixteVo_PL schema from version 28 to 29 by running three
    /// embedded SQL scripts.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// These run in order: the data correction, then state machines, then procedures and
        /// triggers. Unlike the earlier packages, these names use hyphens rather than underscores
        /// before the suffix.
        /// </summary>
        private string[] ScriptFileNames = new[]
        {
            "ixteVo_PL-28-29-DataCorrection.sql",
            "ixteVo_PL-28-29-StateMachines.sql",
            "ixteVo_PL-28-29-ProceduresTriggers.sql"
        };

        /// <summary>
        /// Returns true without querying anything.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // The log shows 28 to 29, since the target is the supported version plus one.
            _logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var executingType = typeof(Upgrade);
            // Without a namespace no script resource name could be built, so the method throws
            // before running anything.
            if (string.IsNullOrEmpty(executingType.Namespace))
            {
                throw new Exception(
                    string.Format(
                        string.Format(
                            "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                            SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1)));
            }

            foreach (var fileName in ScriptFileNames)
            {
                // For example, "...From_28_To_29.SqlScripts.ixteVo_PL-28-29-DataCorrection.sql";
                // renaming the namespace or folder breaks the lookup.
                var manifestResourceName = string.Format("{0}.SqlScripts.{1}",
                    executingType.Namespace,
                    fileName);

                _logger.Info("Getting embedded Script Resources...");
                // No match for the name gives null rather than an exception; the null is rejected
                // just below.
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
                        // Each script is read whole and executed in one call before the next
                        // resource is opened.
                        var sqlScript = reader.ReadToEnd();

                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }
            }

            _logger.Info(
                string.Format("Upgrade from Schem Version {0} to {1} finished successfully.",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

        /// <summary>
        /// The log messages derive the target version from this value, giving 29.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion => 28;
    }
}

/*
 * Upgrades a database from schema version 101 to 102 by running four embedded SQL scripts one
 * after another on the caller's SqlSession. Each script is found by joining the class's namespace,
 * "SqlScripts" and a file name. It is read as text and executed through
 * DatabaseActions.ExecuteSqlScriptAction. The first missing resource or failed script throws and
 * stops the run, and the scripts that already ran stay applied as far as this code is concerned.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_101_To_102
{
    /// <summary>
    /// Moves a "ixteVo_PL" database from schema version 101 to 102 by running four embedded SQL
    /// scripts in order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        #region Fields
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Execution order is array order, and the numbered names keep start, entity changes,
        /// revision changes and end in that sequence. An entry added here must also be embedded
        /// under the SqlScripts folder of this namespace.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-101-102_1_metaStart.sql",
            "ixteVo_PL-101-102_2_metaEntityChanges.sql",
            "ixteVo_PL-101-102_3_metaRevisionChanges.sql",
            "ixteVo_PL-101-102_4_metaEnd.sql",
        };
        #endregion

        #region Methods
        /// <summary>
        /// Always true, so the session is never inspected before upgrading.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        /// <summary>
        /// Source version. The target shown in the logs is 101 + 1 = 102.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 101L; }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info($"Starting Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1}");

            // The type supplies both the namespace prefix and the assembly that holds the scripts.
            var type = typeof(Upgrade);

            // A null or empty namespace would give a prefix like ".SqlScripts." that no resource
            // matches, so the method fails early with a clear message.
            if (string.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception($"Upgrade 'Ixtevo_PL' from Schema Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} failed. Error: Can't get embedded scripts.");
            }

            // Sequential loop: a script runs only after the one before it has returned. An
            // exception in script 2, for example, means scripts 3 and 4 never run.
            foreach (var scriptFileName in _scriptFileNames)
            {
                // Example: "<namespace>.SqlScripts.ixteVo_PL-101-102_1_metaStart.sql". The match
                // is exact and case-sensitive.
                var resourceName = $"{type.Namespace}.SqlScripts.{scriptFileName}";

                _logger.Info("Getting embedded Script Resources...");
                using (var stream = type.Assembly.GetManifestResourceStream(resourceName))
                {
                    // A null stream means no resource with exactly this name is embedded.
                    if (stream == null)
                    {
                        throw new Exception($"Could not find {resourceName} Script Resource.");
                    }

                    _logger.Info("Execute Script...");
                    using (var reader = new StreamReader(stream))
                    {
                        // The whole file goes to ExecuteSqlScriptAction as one string, decoded as
                        // UTF-8 unless a byte order mark says otherwise.
                        var sqlScript = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }
            }

            // Logged only if all four scripts ran without throwing.
            _logger.Info($"Upgrade from Schema Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
        }
        #endregion
    }
}

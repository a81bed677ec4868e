/*
 * Upgrades an ixteVo_PL database from schema version 87 to 88. It loads one SQL script embedded in
 * this assembly and passes the whole text to DatabaseActions.ExecuteSqlScriptAction with the
 * SqlSession it is given. The class keeps no database state of its own. The schema name and
 * version properties identify the starting point this step handles.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_87_To_88
{
    /// <summary>
    /// Upgrade step for the ixteVo_PL schema. It runs each embedded SQL script in order against
    /// the caller's session.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Names are resolved under the SqlScripts folder of this namespace and run in array order.
        /// To add a script, append its name here and embed a resource with exactly that name.
        /// </summary>
        private readonly string[] _scriptFileNames = new[] { @"ixteVo_PL-87-88.sql" };

        /// <summary>
        /// Reports the prerequisites as met without querying the session.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName { get { return "ixteVo_PL"; } }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", this.SupportedDatabaseSchemaVersion, this.SupportedDatabaseSchemaVersion + 1));
            // Without a namespace the resource name prefix cannot be built, so the step fails
            // before any SQL is sent.
            if (string.IsNullOrEmpty(typeof(Upgrade).Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", this.SupportedDatabaseSchemaVersion, this.SupportedDatabaseSchemaVersion + 1));
            }

            foreach (var scriptFileName in _scriptFileNames)
            {
                // For example, "<this namespace>.SqlScripts.ixteVo_PL-87-88.sql".
                string embeddedScriptResourceName = string.Format("{0}.SqlScripts.{1}", typeof(Upgrade).Namespace, scriptFileName);
                _logger.Info(string.Format("Getting embedded Script Resources..."));
                using (var scriptStream = typeof(Upgrade).Assembly.GetManifestResourceStream(embeddedScriptResourceName))
                {
                    // A missing or misnamed resource stops the upgrade here, after any earlier
                    // scripts in the array have already run.
                    if (scriptStream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", embeddedScriptResourceName));
                    }

                    _logger.Info(string.Format("Execute Script..."));
                    using (var reader = new StreamReader(scriptStream))
                    {
                        var scriptContent = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptContent);
                    }
                }
            }

            // Reached only when every script ran without throwing. A failure skips this message
            // and propagates to the caller.
            _logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.", this.SupportedDatabaseSchemaVersion, this.SupportedDatabaseSchemaVersion + 1));
        }


        /// <summary>
        /// Starting version of this step. Every log message takes the target as this value plus
        /// one: 87 + 1 = 88.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion { get { return 87; } }
    }
}

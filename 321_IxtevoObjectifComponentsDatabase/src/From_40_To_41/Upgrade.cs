/*
 * Brings the ixteVo_PL schema from version 40 to 41 by running each SQL script listed in
 * ScriptFileNames, in array order. UpgradeDatabase builds each resource name from this class's
 * namespace, opens the resource from the assembly holding the class, reads the full text and hands
 * it with the caller's SqlSession to DatabaseActions.ExecuteSqlScriptAction. Log and error texts
 * compute the target version as SupportedDatabaseSchemaVersion plus one, here 41.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_40_To_41
{
    /// <summary>
    /// Upgrade 'Ixtevo_PL' from Schema Version 40 to 41.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Each entry must match the embedded resource's file name exactly, casing included, since
        /// manifest resource lookup is case-sensitive; scripts run in array order.
        /// </summary>
        private string[] ScriptFileNames = { "ixteVo_PL-40-41.sql" };

        /// <summary>
        /// Always returns true, so no database state is checked before the upgrade runs.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var packageType = typeof(Upgrade);

            // The namespace is the resource name prefix; if it were empty no script could be
            // located, so the upgrade throws before touching the database.
            if (string.IsNullOrEmpty(packageType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (var scriptFileName in ScriptFileNames)
            {
                // Example: "<namespace>.SqlScripts.ixteVo_PL-40-41.sql".
                var scriptResourceName = string.Format("{0}.SqlScripts.{1}", packageType.Namespace, scriptFileName);

                _logger.Info("Getting embedded Script Resources...");
                using (var scriptStream = packageType.Assembly.GetManifestResourceStream(scriptResourceName))
                {
                    // GetManifestResourceStream returns null for an unknown name instead of
                    // throwing, so this check turns that into an exception naming the resource.
                    if (scriptStream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", scriptResourceName));
                    }

                    _logger.Info("Execute Script...");
                    using (var reader = new StreamReader(scriptStream))
                    {
                        var scriptText = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptText);
                    }
                }
            }

            _logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        public override long SupportedDatabaseSchemaVersion
        {
            // Source version of this package; the target, 41, is computed by adding one wherever
            // it is logged.
            get { return 40; }
        }
    }
}

/*
 * Moves the schema from version 26 to 27 by running two scripts embedded in the assembly, in array
 * order, on the caller's SqlSession through DatabaseActions.ExecuteSqlScriptAction. No stereotypes
 * or meta types are created and no prerequisite is checked. A missing resource throws, so the
 * second script does not run.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_26_To_27
{
    /// <summary>
    /// Upgrade package that moves a ixteVo_PL schema from version 26 to 27 using two embedded
    /// scripts.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The drop script runs first, then the upgrade script. Each name is a bare file name that
        /// gets the namespace and "SqlScripts." prefix.
        /// </summary>
        private string[] ScriptFileNames = new[]
        {
            "ixteVo_PL-26-27_DropStatements.sql",
            "ixteVo_PL-26-27_DBUpgrade.sql"            
        };

        /// <summary>
        /// Returns true unconditionally.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // Target version = supported version + 1, giving 26 to 27 in the log.
            Logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var executingType = typeof(Upgrade);
            // Every resource name begins with this namespace; without it the lookups cannot work,
            // so the method throws.
            if (string.IsNullOrEmpty(executingType.Namespace))
            {
                throw new Exception(
                    string.Format(
                        string.Format(
                            "Upgrade 'Ixtevo_PL' from Schem Version {0} to {1} failed. Error: Can't get embedded scripts.",
                            SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1)));
            }

            foreach (var fileName in ScriptFileNames)
            {
                // For the first entry the name becomes
                // "<namespace>.SqlScripts.ixteVo_PL-26-27_DropStatements.sql".
                var manifestResourceName = string.Format("{0}.SqlScripts.{1}",
                    executingType.Namespace,
                    fileName);

                Logger.Info("Getting embedded Script Resources...");
                // Returns null instead of throwing when the name matches no embedded resource.
                using (var stream = executingType.Assembly.GetManifestResourceStream(manifestResourceName))
                {
                    if (stream == null)
                    {
                        throw new Exception(
                            string.Format("Could not find {0} Script Resource.", manifestResourceName));
                    }

                    Logger.Info("Execute Script...");
                    using (var reader = new StreamReader(stream))
                    {
                        // The whole script is read as one string and sent in a single call.
                        var sqlScript = reader.ReadToEnd();

                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }

            }

            Logger.Info(
                string.Format("Upgrade from Schem Version {0} to {1} finished successfully.",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

        public override long SupportedDatabaseSchemaVersion => 26;
    }
}

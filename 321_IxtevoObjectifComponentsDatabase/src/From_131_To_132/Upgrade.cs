/*
 * Moves an ixteVo_PL database from schema version 131 to 132 by running SQL scripts embedded in
 * this assembly against the caller's SqlSession. UpgradeDatabase logs the start and stops if the
 * type has no namespace. It then turns each entry of _scriptFileNames into a resource name, reads
 * that resource into one string and passes it to DatabaseActions.ExecuteSqlScriptAction. A missing
 * resource or a failing script throws out of UpgradeDatabase, so the success message is logged
 * only after every script has run.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_131_To_132
{
    /// <summary>
    /// Upgrades the ixteVo_PL schema from version 131 to 132 by running the embedded SQL scripts
    /// in _scriptFileNames in array order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Scripts run in array order, and each entry must exist as an embedded resource in this
        /// namespace's SqlScripts folder.
        /// </summary>
        private readonly string[] _scriptFileNames = { "ixteVo_PL-131-132.sql" };

        #region implemented abstract members of SqlUpgradeBase

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // Returns true without reading the session, so nothing here holds the step back.
            return true;
        }

        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // The target version is derived rather than stored: 131 + 1 is logged as "131 to 132".
            Logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}",
                SupportedDatabaseSchemaVersion,
                SupportedDatabaseSchemaVersion + 1));

            var upgradeClassType = typeof(Upgrade);
            // The namespace is the prefix of every resource name, so without it no script can be
            // found and the upgrade stops before running anything.
            if (string.IsNullOrEmpty(upgradeClassType.Namespace))
                throw new Exception(string.Format(
                    "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            //Execute Scripts
            foreach (var scriptFileName in _scriptFileNames)
            {
                var scriptResource = string.Format("{0}.SqlScripts.{1}", upgradeClassType.Namespace, scriptFileName);
                Logger.Info("Getting embedded Script Resources...");
                using (var resStream = upgradeClassType.Assembly.GetManifestResourceStream(scriptResource))
                {
                    // GetManifestResourceStream returns null for a name it does not know, and the
                    // match is case-sensitive.
                    if (resStream == null)
                        throw new Exception(string.Format("Could not find {0} Script Resource.", scriptResource));

                    Logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(resStream))
                    {
                        // The whole script is passed as a single string, and the StreamReader
                        // decodes it as UTF-8 unless a byte order mark says otherwise.
                        var scriptString = streamReader.ReadToEnd();

                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptString);
                    }
                }
            }

            Logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                SupportedDatabaseSchemaVersion,
                SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// This is the version the step starts from; UpgradeDatabase adds 1 to get the version it
        /// reaches.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion => 131;

        #endregion
    }
}

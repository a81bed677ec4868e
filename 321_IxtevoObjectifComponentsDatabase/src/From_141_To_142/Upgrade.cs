/*
 * Moves an ixteVo_PL database from schema version 141 to 142 by executing the SQL scripts embedded
 * in this assembly on the supplied SqlSession. UpgradeDatabase logs the start and confirms the
 * class has a namespace, because resource names are built from it. Each entry of _scriptFileNames
 * is then read from its manifest resource and passed whole to
 * DatabaseActions.ExecuteSqlScriptAction. A missing resource or a script failure throws out of the
 * method, and the success log is skipped.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_141_To_142
{
    /// <summary>
    /// Upgrades the ixteVo_PL schema from version 141 to 142 by running the embedded SQL scripts
    /// in _scriptFileNames in array order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// This name must exist as an embedded resource in this namespace's SqlScripts folder.
        /// Entries execute in array order.
        /// </summary>
        private readonly string[] _scriptFileNames = { "ixteVo_PL-141-142.sql" };

        #region implemented abstract members of SqlUpgradeBase

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // This returns true unconditionally and never reads the session.
            return true;
        }

        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // The logged values are 141 and 141 + 1 = 142.
            Logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}",
                SupportedDatabaseSchemaVersion,
                SupportedDatabaseSchemaVersion + 1));

            var upgradeClassType = typeof(Upgrade);
            // If the namespace is empty, the method throws here, before any resource is looked up
            // or any script runs.
            if (string.IsNullOrEmpty(upgradeClassType.Namespace))
                throw new Exception(string.Format(
                    "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            //Execute Scripts
            foreach (var scriptFileName in _scriptFileNames)
            {
                // The resource name is the class namespace plus ".SqlScripts." plus the file name,
                // e.g. "...From_141_To_142.SqlScripts.ixteVo_PL-141-142.sql". Renaming the
                // namespace or folder breaks the lookup.
                var scriptResource = string.Format("{0}.SqlScripts.{1}", upgradeClassType.Namespace, scriptFileName);
                Logger.Info("Getting embedded Script Resources...");
                using (var resStream = upgradeClassType.Assembly.GetManifestResourceStream(scriptResource))
                {
                    // A null stream means no resource has exactly this name, and letter case
                    // counts.
                    if (resStream == null)
                        throw new Exception(string.Format("Could not find {0} Script Resource.", scriptResource));

                    Logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(resStream))
                    {
                        // The script text is decoded as UTF-8 unless a byte order mark indicates
                        // another encoding.
                        var scriptString = streamReader.ReadToEnd();

                        // The whole file is executed as a single string on the caller's session.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptString);
                    }
                }
            }

            Logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                SupportedDatabaseSchemaVersion,
                SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// This is the source version; UpgradeDatabase adds 1 for the version it reaches.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion => 141;

        #endregion
    }
}

/*
 * Moves the database schema from version 19 to 20 using the SqlSession the caller passes in.
 * UpgradeDatabase first registers two top-level stereotypes through
 * CreateActivityResourceStereoType. It then loads each name in ScriptFileNames as a resource
 * embedded under this type's namespace and hands the text to
 * DatabaseActions.ExecuteSqlScriptAction, in array order. Every step uses the same session, and a
 * missing resource throws, so the scripts after it never run.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_19_To_20
{
    /// <summary>
    /// Upgrade package that moves a ixteVo_PL schema from version 19 to 20. It creates the
    /// activity resource stereotypes, then runs three scripts.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Runs top to bottom: the drop script, then the main upgrade, then procedures and
        /// triggers. Each entry is a bare file name that UpgradeDatabase prefixes with this
        /// namespace and "SqlScripts".
        /// </summary>
        private string[] ScriptFileNames = new[]
        {
            "ixteVo_PL-19-20_DropStatements.sql",
            "ixteVo_PL-19-20_DBUpgrade.sql",
            "ixteVo_PL-19-20_Procedures_Triggers.sql"
        };

        /// <summary>
        /// Always returns true, so this step checks nothing in the existing data.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // The target version is always the supported version plus one; here the log reads 19
            // to 20.
            Logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var executingType = typeof(Upgrade);
            // Every resource name starts with this namespace, so without one no script could be
            // located.
            if (string.IsNullOrEmpty(executingType.Namespace))
            {
                throw new Exception(
                    string.Format(
                        string.Format(
                            "Upgrade 'Ixtevo_PL' from Schem Version {0} to {1} failed. Error: Can't get embedded scripts.",
                            SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1)));
            }

            // Runs before the script loop, so both stereotypes are written in the session before
            // the first script executes.
            CreateActivityResourceStereoType(sqlSession);
            
            foreach (var fileName in ScriptFileNames)
            {
                var manifestResourceName = string.Format("{0}.SqlScripts.{1}",
                    executingType.Namespace,
                    fileName);

                Logger.Info("Getting embedded Script Resources...");
                // GetManifestResourceStream returns null instead of throwing when no resource has
                // this exact name, hence the check below.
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
                        var sqlScript = reader.ReadToEnd();
                        
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }

            }

            Logger.Info(
                string.Format("Upgrade from Schem Version {0} to {1} finished successfully.",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// Creates ActivityResource and then ActivityResourceTime. Each call takes a name, an
        /// entity type name and a fixed GUID string, which is passed on unchanged.
        /// </summary>
        private void CreateActivityResourceStereoType(SqlSession sqlSession)
        {
            StereoTypeUpgrade.CreateTopLevelStereoType(sqlSession, "ActivityResource", 
                "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource",
                "d764ba43-a3e8-4489-8281-3513e852fa1c");

            StereoTypeUpgrade.CreateTopLevelStereoType(sqlSession, "ActivityResourceTime",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResourceTime",
                "d930a73e-74f8-4775-9de9-a54d6c6db776");
        }

        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

        public override long SupportedDatabaseSchemaVersion => 19;
    }
}

/*
 * Moves the schema from version 24 to 25. First, five global stereotypes are registered in the
 * caller's SqlSession. Then two embedded scripts are loaded by resource name and run through
 * DatabaseActions.ExecuteSqlScriptAction in array order. All steps share the session, and a
 * missing script resource throws, so the scripts after it do not run.
 */
using System;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_24_To_25
{
    /// <summary>
    /// Upgrade package that moves a ixteVo_PL schema from version 24 to 25. It registers five
    /// global stereotypes first, then runs the drop and upgrade scripts.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The drop script runs before the upgrade script. UpgradeDatabase adds this namespace and
        /// "SqlScripts." to each name.
        /// </summary>
        private string[] ScriptFileNames = new[]
        {
            "ixteVo_PL-24-25_DropStatements.sql",
            "ixteVo_PL-24-25_DBUpgrade.sql"
        };

        /// <summary>
        /// Returns true without inspecting the database.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // The log shows 24 to 25, because the target is the supported version plus one.
            Logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            var executingType = typeof(Upgrade);
            // Resource names start with the namespace; an empty one would make every lookup fail,
            // so the method throws up front.
            if (string.IsNullOrEmpty(executingType.Namespace))
            {
                throw new Exception(
                    string.Format(
                        string.Format(
                            "Upgrade 'Ixtevo_PL' from Schem Version {0} to {1} failed. Error: Can't get embedded scripts.",
                            SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1)));
            }

            //create stereotypes
            StereoTypeUpgrade.CreateGlobalStereoType(sqlSession, "Organization",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                "129103ff-98d6-4f34-be5e-6f72f999da23");

            // Each stereotype call takes a name, the full entity type name and a fixed GUID
            // string. They run one after another in the same session.
            StereoTypeUpgrade.CreateGlobalStereoType(sqlSession, "Programme",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.Programme",
                "5c75d961-1095-4c0e-9492-3627a4a7c756");

            StereoTypeUpgrade.CreateGlobalStereoType(sqlSession, "Portfolio",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.Portfolio",
                "7c9078cf-dc65-4f53-940c-d8238503b17c");

            // The two relationship stereotypes come after Organization, Programme and Portfolio.
            StereoTypeUpgrade.CreateGlobalStereoType(sqlSession, "PortfolioProgrammeRship",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.PortfolioProgrammeRship",
                "f08ab6d2-d600-4170-af05-a9de4c687a7b");

            StereoTypeUpgrade.CreateGlobalStereoType(sqlSession, "PortfolioProjectRship",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.PortfolioProjectRship",
                "5613c82a-dde2-45e8-ad65-a31d7cfc9ca3");


            // This loop starts only after all five stereotypes exist in the session.
            foreach (var fileName in ScriptFileNames)
            {
                var manifestResourceName = string.Format("{0}.SqlScripts.{1}",
                    executingType.Namespace,
                    fileName);

                Logger.Info("Getting embedded Script Resources...");
                // Returns null when no embedded resource has this exact name; the check below
                // turns that into an exception.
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
                        // The full script text is passed in one call to the executor.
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

        public override long SupportedDatabaseSchemaVersion => 24;
    }
}

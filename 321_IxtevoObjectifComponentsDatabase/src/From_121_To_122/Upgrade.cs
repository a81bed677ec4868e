/*
 * Moves an ixteVo_PL database from schema version 121 to 122 through the UpgradeBase overrides.
 * UpgradeDatabase turns each listed script name into a manifest resource name built from this
 * type's namespace, reads the embedded SQL as text and runs it through DatabaseActions on the
 * caller's session. Once every script has run, it adds the IsFixed property by the Requirement
 * wrapper's full type name. A missing namespace or resource throws before anything after it runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_121_To_122
{
    /// <summary>
    /// Upgrade step for ixteVo_PL from 121 to 122. It runs the embedded scripts, then adds an
    /// IsFixed property for the requirement subtype.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog Logger =
            log4net.LogManager.GetLogger(typeof (Upgrade));

        /// <summary>
        /// Scripts run in this array's order. Each name must match a resource embedded under this
        /// namespace plus SqlScripts, so adding a name here also means embedding the file.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-121-122.sql",
        };
        #region Methods
        #region Overrides

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // No checks are made, so this step never declines to run on its own.
            return true;
        }

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            Logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion,
                                      SupportedDatabaseSchemaVersion + 1));

            Type thisType = typeof (Upgrade);

            // Resource names below start with this namespace, and without one no script could be
            // found, so the step fails before running anything.
            if (string.IsNullOrEmpty(thisType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptName in _scriptFileNames)
            {
                // The first entry becomes
                // Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_121_To_122.SqlScripts.ixteVo_PL-121-122.sql,
                // so moving the class to another namespace breaks the lookup.
                string scriptResource = string.Format("{0}.SqlScripts.{1}",
                                                      thisType.Namespace,
                                                      scriptName);
                Logger.Info(@"Getting embedded Script Resources...");
                // GetManifestResourceStream returns null rather than throwing when no resource has
                // that name, hence the check below. The using block disposes the stream even if
                // the script fails.
                using (Stream resource = thisType.Assembly.GetManifestResourceStream(scriptResource))
                {
                    if (resource == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.",
                                                          scriptResource));
                    }

                    Logger.Info(@"Execute Script...");
                    using (StreamReader streamReader = new StreamReader(resource))
                    {
                        string sqlScript = streamReader.ReadToEnd();
                        // The whole file is sent as one script. If it throws, later scripts and
                        // the IsFixed step do not run.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }
            }

            // Runs only after every script has returned. The true argument is passed through as
            // given.
            IDomainElementPropertyUpgrade.CreatePropertyForSubtypeNameRevision(
                sqlSession,
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                "IsFixed",
                true);

            Logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                                      SupportedDatabaseSchemaVersion,
                                      SupportedDatabaseSchemaVersion + 1));
        }

        public override long SupportedDatabaseSchemaVersion
        {
            // This is the starting version, and each logged target, 122, is this value plus one.
            get { return 121; }
        }

        #endregion Overrides
        #endregion Methods
    }

}

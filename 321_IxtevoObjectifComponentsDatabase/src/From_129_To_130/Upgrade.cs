/*
 * Moves an ixteVo_PL database from schema version 129 to 130 through the UpgradeBase overrides for
 * schema name, version, prerequisites and the upgrade. UpgradeDatabase maps each script name to an
 * embedded resource named after this type's namespace, reads it and runs it with DatabaseActions
 * on the caller's session. A missing namespace or resource throws and ends the step.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_129_To_130
{
    /// <summary>
    /// Upgrade step for ixteVo_PL from 129 to 130. It only runs the embedded scripts listed below,
    /// in array order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog Logger =
            log4net.LogManager.GetLogger(typeof (Upgrade));

        /// <summary>
        /// Each name must match an embedded resource under this namespace's SqlScripts segment.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-129-130.sql",
        };

        #region Methods
        #region Overrides

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // Nothing is checked, so this step is always allowed.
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

            // Resource names are built from the namespace, so without one the step throws before
            // running any script.
            if (string.IsNullOrEmpty(thisType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptName in _scriptFileNames)
            {
                // This resolves to …From_129_To_130.SqlScripts.ixteVo_PL-129-130.sql, so renaming
                // the namespace or the file breaks the lookup.
                string scriptResource = string.Format("{0}.SqlScripts.{1}",
                                                      thisType.Namespace,
                                                      scriptName);
                Logger.Info(@"Getting embedded Script Resources...");
                // A missing resource gives null, not an exception, hence the check. Disposal
                // happens even when execution fails.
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
                        // Runs the whole file as one script. If it throws, the remaining scripts
                        // and the success log are skipped.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }
            }

            Logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                                      SupportedDatabaseSchemaVersion,
                                      SupportedDatabaseSchemaVersion + 1));
        }

        public override long SupportedDatabaseSchemaVersion
        {
            // This is the starting version. Logs show the target, 130, as this plus one.
            get { return 129; }
        }

        #endregion Overrides
        #endregion Methods
    }
}

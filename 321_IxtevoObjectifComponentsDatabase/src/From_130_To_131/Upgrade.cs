/*
 * Moves an ixteVo_PL database from schema version 130 to 131 via the UpgradeBase overrides.
 * UpgradeDatabase derives each embedded script's manifest resource name from this type's
 * namespace, reads the SQL text and executes it on the given session through DatabaseActions. It
 * logs at the start and the end. A missing namespace or resource stops the step with an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_130_To_131
{
    /// <summary>
    /// Upgrade step for the ixteVo_PL schema from version 130 to 131. It runs the embedded scripts
    /// listed in _scriptFileNames, in array order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog Logger =
            log4net.LogManager.GetLogger(typeof (Upgrade));

        /// <summary>
        /// Each entry needs a matching embedded resource under SqlScripts in this namespace, or the
        /// step throws.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-130-131.sql",
        };

        #region Methods
        #region Overrides

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // Returns true without any check, so nothing here prevents the step.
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

            // All resource names start with this namespace, so the step throws early if it has
            // none.
            if (string.IsNullOrEmpty(thisType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptName in _scriptFileNames)
            {
                // This yields …From_130_To_131.SqlScripts.ixteVo_PL-130-131.sql, which must match
                // the embedded name exactly, including case.
                string scriptResource = string.Format("{0}.SqlScripts.{1}",
                                                      thisType.Namespace,
                                                      scriptName);
                Logger.Info(@"Getting embedded Script Resources...");
                // Null means no resource by that name. The using blocks dispose the stream and
                // reader even if the script throws.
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
                        // The complete file runs as one script. An exception here skips later
                        // scripts and the closing log.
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
            // This is the starting version. The logged target, 131, is derived as this plus one.
            get { return 130; }
        }

        #endregion Overrides
        #endregion Methods
    }
}

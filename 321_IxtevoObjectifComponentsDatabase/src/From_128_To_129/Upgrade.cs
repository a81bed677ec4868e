/*
 * Moves an ixteVo_PL database from schema version 128 to 129 via the UpgradeBase overrides.
 * UpgradeDatabase checks this type's namespace, derives each embedded script's resource name from
 * it, reads the text and executes it on the caller's session through DatabaseActions. Missing
 * resources raise an exception that ends the step.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_128_To_129
{
    /// <summary>
    /// Upgrade step for ixteVo_PL from 128 to 129. It runs the listed embedded scripts in order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog Logger =
            log4net.LogManager.GetLogger(typeof (Upgrade));

        /// <summary>
        /// Execution follows this array's order. Adding a name also requires embedding the file
        /// under SqlScripts in this namespace.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-128-129.sql",
        };

        #region Methods
        #region Overrides

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // No checks are done, so the step is always permitted.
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

            // Each resource name is prefixed with the namespace, so its absence stops the step
            // before any script runs.
            if (string.IsNullOrEmpty(thisType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptName in _scriptFileNames)
            {
                // This gives …From_128_To_129.SqlScripts.ixteVo_PL-128-129.sql, and the embedded
                // name must match exactly.
                string scriptResource = string.Format("{0}.SqlScripts.{1}",
                                                      thisType.Namespace,
                                                      scriptName);
                Logger.Info(@"Getting embedded Script Resources...");
                // No match returns null instead of throwing. The using blocks still dispose the
                // stream and reader if the script throws.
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
                        // The file's full text runs as one script. An exception here leaves later
                        // scripts unrun.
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
            // This is the starting version. The target, 129, is this plus one in the log lines.
            get { return 128; }
        }

        #endregion Overrides
        #endregion Methods
    }
}

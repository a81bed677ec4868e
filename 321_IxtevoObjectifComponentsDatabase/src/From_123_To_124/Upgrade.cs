/*
 * Moves an ixteVo_PL database from schema version 123 to 124 by overriding the UpgradeBase
 * members. UpgradeDatabase checks that this type has a namespace, derives each script's embedded
 * resource name from it, reads the SQL text and executes it on the given session through
 * DatabaseActions. Log lines bracket the work, and any missing resource ends the step with an
 * exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_123_To_124
{
    /// <summary>
    /// Upgrade step for ixteVo_PL from 123 to 124. It runs the listed embedded scripts in order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog Logger =
            log4net.LogManager.GetLogger(typeof (Upgrade));

        /// <summary>
        /// Execution follows array order. A name added here must also be embedded as a resource
        /// under this namespace's SqlScripts segment.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-123-124.sql",
        };

        #region Methods
        #region Overrides

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // Returns true without inspecting the session, so nothing blocks this step here.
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

            // The namespace is the prefix of every resource name, so an absent one throws before
            // any script runs.
            if (string.IsNullOrEmpty(thisType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptName in _scriptFileNames)
            {
                // For example:
                // Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_123_To_124.SqlScripts.ixteVo_PL-123-124.sql.
                string scriptResource = string.Format("{0}.SqlScripts.{1}",
                                                      thisType.Namespace,
                                                      scriptName);
                Logger.Info(@"Getting embedded Script Resources...");
                // No match yields null, not an exception, which the check below turns into an
                // error naming the resource.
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
                        // The file's full text runs as one script. An exception here skips the
                        // remaining scripts and the closing log line.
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
            // This is the starting version, and the step's target, 124, is computed as this plus
            // one in the log lines.
            get { return 123; }
        }

        #endregion Overrides
        #endregion Methods
    }
}

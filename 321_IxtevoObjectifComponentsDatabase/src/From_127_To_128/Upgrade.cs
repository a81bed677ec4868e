/*
 * Moves an ixteVo_PL database from schema version 127 to 128 through the UpgradeBase overrides.
 * UpgradeDatabase builds each script's manifest resource name from this type's namespace, reads
 * the embedded SQL and passes it to DatabaseActions on the given session. Log lines mark the start
 * and the end, and a missing namespace or resource throws partway.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_127_To_128
{
    /// <summary>
    /// Upgrade step for ixteVo_PL from 127 to 128. It runs only the embedded scripts listed below.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog Logger =
            log4net.LogManager.GetLogger(typeof (Upgrade));

        /// <summary>
        /// Scripts execute in this order. Each must be embedded under this namespace's SqlScripts
        /// segment or the step throws.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-127-128.sql",
        };

        #region Methods
        #region Overrides

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // Returns true without inspecting the session, so the step is never held back here.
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

            // The resource names depend on this namespace, so an empty one fails the step before
            // anything runs.
            if (string.IsNullOrEmpty(thisType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptName in _scriptFileNames)
            {
                // This resolves to …From_127_To_128.SqlScripts.ixteVo_PL-127-128.sql.
                string scriptResource = string.Format("{0}.SqlScripts.{1}",
                                                      thisType.Namespace,
                                                      scriptName);
                Logger.Info(@"Getting embedded Script Resources...");
                // Null means no resource matched, which is checked below. The stream is disposed
                // even if execution throws.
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
                        // The script runs as a single unit. A failure propagates and skips
                        // everything after it.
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
            // This is the starting version. The logs derive the target, 128, by adding one.
            get { return 127; }
        }

        #endregion Overrides
        #endregion Methods
    }
}

/*
 * Moves an ixteVo_PL database from schema version 122 to 123 through the UpgradeBase overrides for
 * schema name, starting version, prerequisites and the upgrade itself. UpgradeDatabase resolves
 * each script name to an embedded resource named after this type's namespace, reads it as text and
 * hands it to DatabaseActions on the caller's session. A missing namespace or resource throws and
 * stops the step.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_122_To_123
{
    /// <summary>
    /// Upgrade step for ixteVo_PL from 122 to 123. It runs the listed embedded scripts in order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog Logger =
            log4net.LogManager.GetLogger(typeof (Upgrade));

        /// <summary>
        /// Order here is execution order. Each entry needs a matching embedded file under
        /// SqlScripts in this namespace.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-122-123.sql",
        };

        #region Methods
        #region Overrides

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // No prerequisites are checked, so this step is always allowed.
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

            // Every resource name is prefixed with the namespace, so the step stops here rather
            // than searching with an empty prefix.
            if (string.IsNullOrEmpty(thisType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptName in _scriptFileNames)
            {
                // With this namespace the entry resolves to
                // …From_122_To_123.SqlScripts.ixteVo_PL-122-123.sql, and manifest resource names
                // must match exactly, including case.
                string scriptResource = string.Format("{0}.SqlScripts.{1}",
                                                      thisType.Namespace,
                                                      scriptName);
                Logger.Info(@"Getting embedded Script Resources...");
                // A null stream means no resource matched. The using blocks release the stream and
                // reader even when execution throws.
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
                        // A failure here propagates, so later scripts and the success log never
                        // run.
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
            // This is the starting version. The logged target, 123, is this plus one.
            get { return 122; }
        }

        #endregion Overrides
        #endregion Methods

    }
}

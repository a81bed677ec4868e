/*
 * Advances an ixteVo_PL schema by one version, 226 to 227, by reading SQL text embedded in this
 * assembly and passing it with the caller's SqlSession to DatabaseActions.ExecuteSqlScriptAction.
 * The overridden properties give the schema name and the starting version, and UpgradeDatabase
 * derives the target version from the starting one. Scripts run in array order, and each is read
 * whole before it is executed. A missing resource throws and stops the run.
 */
using System;
using System.IO;
using System.Reflection;

using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_226_To_227
{
    /// <summary>
    /// Upgrades the ixteVo_PL schema from version 226 to 227 by running the embedded scripts
    /// listed below.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Entries run in the listed order, and each must match an embedded file under this
        /// namespace's SqlScripts folder exactly.
        /// </summary>
        readonly string[] _scriptFileNames = {
            "ixteVo_PL_226_227.sql"
                                             };

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // Accepts any session without looking at database state.
            return true;
        }

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // The target is derived, not stored: 226 + 1 = 227. It is used only in the log and
            // error messages.
            long targetVersion = SupportedDatabaseSchemaVersion + 1;

            _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}",
                SupportedDatabaseSchemaVersion, targetVersion));

            Type type = typeof(Upgrade);
            // The resource name is built from the namespace, so no script could be found without
            // one.
            if (String.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                    SupportedDatabaseSchemaVersion, targetVersion));
            }
            foreach (var scriptFileName in _scriptFileNames)
            {
                // Manifest resource names are case-sensitive, e.g.
                // "<namespace>.SqlScripts.ixteVo_PL_226_227.sql".
                String scriptResourceName = type.Namespace + ".SqlScripts." + scriptFileName;

                _logger.Info("Getting embedded Script Resources...");
                using (Stream stream = type.Assembly.GetManifestResourceStream(scriptResourceName))
                {
                    // GetManifestResourceStream returns null instead of throwing when no resource
                    // has that name.
                    if (stream == null)
                    {
                        throw new Exception("Could not find " + scriptResourceName + " Script Resource.");
                    }
                    _logger.Info("Execute Script...");
                    using (StreamReader sreader = new StreamReader(stream))
                    {
                        String scriptBody = sreader.ReadToEnd();
                        // Any exception from this call propagates, so the success log line is
                        // skipped.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptBody);
                    }
                }
            }
            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                SupportedDatabaseSchemaVersion, targetVersion));
        }

        public override long SupportedDatabaseSchemaVersion
        {
            get { return 226; }
        }
    }
}

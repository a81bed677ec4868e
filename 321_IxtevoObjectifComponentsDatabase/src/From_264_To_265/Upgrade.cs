/*
 * Executes one embedded SQL script that takes schema ixteVo_PL from version 264 to 265 on the
 * supplied session. UpgradeDatabase computes the target as SupportedDatabaseSchemaVersion plus one
 * and locates each script by namespace-based resource name. It reads the full script text and
 * passes it to DatabaseActions.ExecuteSqlScriptAction. CheckPrerequisites accepts every session.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_264_To_265
{
    /// <summary>
    /// Upgrades schema "ixteVo_PL" from version 264 to 265 by running its embedded SQL script on
    /// the given session.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Execution follows this array's order. Each entry must exist as an embedded resource in
        /// the SqlScripts folder under this namespace.
        /// </summary>
        private readonly string[] _scriptFileNames = new[] {"ixteVo_PL_264_265.sql" };

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // 264 + 1 = 265. The value only fills log and error messages.
            long targetVersion = SupportedDatabaseSchemaVersion + 1;
            _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}",
                                       SupportedDatabaseSchemaVersion, targetVersion));

            Type type = typeof(Upgrade);
            // The resource name depends on the namespace, so an empty namespace means no script
            // can be resolved. The step fails before touching the database.
            if (String.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(string.Format(
                    "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                    SupportedDatabaseSchemaVersion, targetVersion));
            }

            // If a script throws, the exception leaves this method and later scripts are not run.
            // No rollback is attempted here.
            foreach (string scriptFileName in _scriptFileNames)
            {
                // Example: "<namespace>.SqlScripts.ixteVo_PL_264_265.sql". A renamed or
                // non-embedded file gives a null stream.
                string resourcePath = type.Namespace + ".SqlScripts." + scriptFileName;
                _logger.Info("Getting embedded Script Resources...");
                using (Stream stream = type.Assembly.GetManifestResourceStream(resourcePath))
                {
                    if (stream == null) throw new Exception("Could not find " + resourcePath + " Script Resource.");

                    _logger.Info("Execute Script...");
                    // The reader's default settings detect the encoding from a byte order mark,
                    // and otherwise read the script as UTF-8.
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        string queryString = sr.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, queryString);
                    }
                }
            }
            // Only logged after every script finished without an exception.
            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                                       SupportedDatabaseSchemaVersion, targetVersion));
        }

        /// <summary>
        /// The source version of this step. The target version is this value plus one.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 264; }
        }
    }
}

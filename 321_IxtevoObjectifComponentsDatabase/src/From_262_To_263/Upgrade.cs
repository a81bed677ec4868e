/*
 * Runs the embedded SQL script that moves schema ixteVo_PL from version 262 to 263 on the caller's
 * session. UpgradeDatabase derives the target version from SupportedDatabaseSchemaVersion and
 * builds each resource name from the class namespace. It reads each script whole and hands the
 * text to DatabaseActions.ExecuteSqlScriptAction. CheckPrerequisites sets no condition, so the
 * step can run against any session it is given.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_262_To_263
{
    /// <summary>
    /// Upgrades schema "ixteVo_PL" from version 262 to 263 by running its embedded SQL script on
    /// the given session.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Scripts run in this array's order. Each name must match a resource embedded under this
        /// namespace's SqlScripts folder.
        /// </summary>
        private readonly string[] _scriptFileNames = new[] {"ixteVo_PL_262_263.sql" };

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
            // 262 + 1 = 263. The value is used only in log and error text and is never passed to
            // the script.
            long targetVersion = SupportedDatabaseSchemaVersion + 1;
            _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}",
                                       SupportedDatabaseSchemaVersion, targetVersion));

            Type type = typeof(Upgrade);
            // Resource names begin with the namespace, so without one no script can be found. The
            // upgrade stops here before anything has run.
            if (String.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(string.Format(
                    "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                    SupportedDatabaseSchemaVersion, targetVersion));
            }

            // An exception from a script leaves the loop, so any later scripts are skipped.
            // Nothing in this method undoes what earlier scripts did.
            foreach (string scriptFileName in _scriptFileNames)
            {
                // Example: "<namespace>.SqlScripts.ixteVo_PL_262_263.sql". A renamed or
                // non-embedded file gives a null stream.
                string resourcePath = type.Namespace + ".SqlScripts." + scriptFileName;
                _logger.Info("Getting embedded Script Resources...");
                using (Stream stream = type.Assembly.GetManifestResourceStream(resourcePath))
                {
                    if (stream == null) throw new Exception("Could not find " + resourcePath + " Script Resource.");

                    _logger.Info("Execute Script...");
                    // With no encoding given, the reader takes the encoding from a byte order mark
                    // if there is one, and otherwise uses UTF-8.
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        string queryString = sr.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, queryString);
                    }
                }
            }
            // Reached only when every script ran without throwing.
            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                                       SupportedDatabaseSchemaVersion, targetVersion));
        }

        /// <summary>
        /// The version this step starts from. The target is always this value plus one.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 262; }
        }
    }
}

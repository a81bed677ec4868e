/*
 * Runs the embedded SQL script that moves schema ixteVo_PL from version 266 to 267 on the caller's
 * session. The static constructor sets up the logger and the script list once for the type.
 * UpgradeDatabase derives the target version, resolves each script by a namespace-based resource
 * name, reads it whole, and passes it to DatabaseActions.ExecuteSqlScriptAction.
 * CheckPrerequisites never rejects a session.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_266_To_267
{
    /// <summary>
    /// Upgrades schema "ixteVo_PL" from version 266 to 267 by running its embedded SQL scripts on
    /// the given session.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger;
        private static readonly string[] _scriptFileNames;

        /// <summary>
        /// Executes once, before the first use of the type, so the logger and file list are shared
        /// by all instances.
        /// </summary>
        static Upgrade()
        {
            _logger = LogManager.GetLogger(typeof(Upgrade));
            // The array order is the run order. Each name must match an embedded resource in this
            // namespace's SqlScripts folder.
            _scriptFileNames = new[] {"ixteVo_PL_266_267.sql" };
        }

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
            // 266 + 1 = 267. The value is only used in messages.
            long targetVersion = SupportedDatabaseSchemaVersion + 1;
            _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}",
                                       SupportedDatabaseSchemaVersion, targetVersion));

            Type type = typeof(Upgrade);
            // Resource names are derived from the namespace, so an empty namespace leaves nothing
            // to load. The step throws before executing any SQL.
            if (String.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(string.Format(
                    "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                    SupportedDatabaseSchemaVersion, targetVersion));
            }

            // An exception from a script ends the loop at once, so later scripts are skipped. This
            // method does not undo earlier ones.
            foreach (string scriptFileName in _scriptFileNames)
            {
                // Example: "<namespace>.SqlScripts.ixteVo_PL_266_267.sql". A renamed or
                // non-embedded file gives a null stream.
                string resourcePath = type.Namespace + ".SqlScripts." + scriptFileName;
                _logger.Info("Getting embedded Script Resources...");
                using (Stream stream = type.Assembly.GetManifestResourceStream(resourcePath))
                {
                    if (stream == null) throw new Exception("Could not find " + resourcePath + " Script Resource.");

                    _logger.Info("Execute Script...");
                    // By default the encoding comes from a byte order mark, with UTF-8 used when
                    // there is none.
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        string queryString = sr.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, queryString);
                    }
                }
            }
            // Logged only when no script threw.
            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                                       SupportedDatabaseSchemaVersion, targetVersion));
        }

        /// <summary>
        /// The starting schema version. The target is this plus one.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 266; }
        }
    }
}

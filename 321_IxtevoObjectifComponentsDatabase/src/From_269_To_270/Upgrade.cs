/*
 * Runs the embedded SQL script that takes schema ixteVo_PL from version 269 to 270 on the session
 * passed in. A static constructor creates the logger and script list once for the type.
 * UpgradeDatabase resolves each script by the namespace plus ".SqlScripts." plus its file name,
 * reads it into one string, and passes it to DatabaseActions.ExecuteSqlScriptAction.
 * CheckPrerequisites accepts any session.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_269_To_270
{
    /// <summary>
    /// Upgrades schema "ixteVo_PL" from version 269 to 270 by running its embedded SQL scripts on
    /// the given session.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger;
        private static readonly string[] _scriptFileNames;

        /// <summary>
        /// Runs once before the type's first use, so the fields it sets are shared by all
        /// instances.
        /// </summary>
        static Upgrade()
        {
            _logger = LogManager.GetLogger(typeof(Upgrade));
            // Scripts execute in this order. Each name must match an embedded resource under this
            // namespace.
            _scriptFileNames = new[] {"ixteVo_PL_269_270.sql" };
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
            // 269 + 1 = 270. It is used only for log and exception messages.
            long targetVersion = SupportedDatabaseSchemaVersion + 1;
            _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}",
                                       SupportedDatabaseSchemaVersion, targetVersion));

            Type type = typeof(Upgrade);
            // Every resource name needs the namespace, so without one no script can load. The step
            // fails before running anything.
            if (String.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(string.Format(
                    "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                    SupportedDatabaseSchemaVersion, targetVersion));
            }

            // An exception from a script stops the loop, so later scripts are not executed and
            // earlier ones stay applied.
            foreach (string scriptFileName in _scriptFileNames)
            {
                // For example "<namespace>.SqlScripts.ixteVo_PL_269_270.sql". A renamed or
                // non-embedded file makes GetManifestResourceStream return null.
                string resourcePath = type.Namespace + ".SqlScripts." + scriptFileName;
                _logger.Info("Getting embedded Script Resources...");
                using (Stream stream = type.Assembly.GetManifestResourceStream(resourcePath))
                {
                    if (stream == null) throw new Exception("Could not find " + resourcePath + " Script Resource.");

                    _logger.Info("Execute Script...");
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        string queryString = sr.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, queryString);
                    }
                }
            }
            // Logged only if no script threw.
            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                                       SupportedDatabaseSchemaVersion, targetVersion));
        }

        /// <summary>
        /// The version this step starts from. The target is this plus one.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 269; }
        }
    }
}

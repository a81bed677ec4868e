/*
 * Upgrades the ixteVo_PL schema from version 67 by loading each SQL script named in a fixed list
 * from resources in this class's assembly and running it through the given session. Each resource
 * name is built at run time from this class's namespace plus a SqlScripts segment, so a script
 * must be embedded under exactly that name. The scripts run one after another. A missing resource
 * or any exception ends the method, so later scripts do not run and the success line is not
 * logged. The two overridden properties supply the schema name and the starting version, and the
 * log lines compute the target version from them.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_67_To_68
{
    /// <summary>
    /// Upgrade step that moves the ixteVo_PL schema from version 67 to 68 by running its embedded
    /// SQL scripts in list order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// Holds bare file names, and the array order is the run order. An empty array would run
        /// nothing and still log success.
        /// </summary>
        private string[] ScriptFileNames =
        {
            "ixteVo_PL-67-68.sql",
        };

        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Always returns true, so nothing about the session is checked before the scripts run.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "Project convention.")]
        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // With a supported version of 67 this logs "67 to 68", because the target is always
            // the supported version plus one.
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            Type upgradeType = typeof(Upgrade);

            // Type.Namespace is null for a type declared outside any namespace. The resource names
            // below would then lack their prefix, so the method stops before reading any script.
            if (string.IsNullOrEmpty(upgradeType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (var scriptFileName in ScriptFileNames)
            {
                // For example, "ixteVo_PL-67-68.sql" resolves to "<this
                // namespace>.SqlScripts.ixteVo_PL-67-68.sql".
                string resourceFileName = string.Format("{0}.SqlScripts.{1}", upgradeType.Namespace, scriptFileName);

                _logger.Info("Getting embedded Script Resources...");

                using (Stream stream = upgradeType.Assembly.GetManifestResourceStream(resourceFileName))
                {
                    // GetManifestResourceStream returns null instead of throwing when no resource
                    // matches the exact, case-sensitive name.
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", resourceFileName));
                    }

                    _logger.Info("Execute Script...");

                    using (StreamReader reader = new StreamReader(stream))
                    {
                        // Reads the whole script into one string so it reaches the session in a
                        // single call. StreamReader assumes UTF-8 unless the data starts with a
                        // byte order mark.
                        string upgradeScript = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, upgradeScript);
                    }
                }
            }

            // Logged only when every script ran without throwing.
            _logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        /// <summary>
        /// The version this step starts from, not the one it produces. The log messages add one to
        /// get the target.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 67; }
        }
    }
}

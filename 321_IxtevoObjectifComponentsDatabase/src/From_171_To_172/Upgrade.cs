using System;
using System.IO;
using System.Reflection;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_171_To_172
{
    /// <summary>
    /// Upgrade class.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// The log4Net member
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Represents a list of Script-File-Names that are part of the upgrade.
        /// </summary>
        private readonly string[] _scriptFileNames =
            new[] { "ixteVo_PL-171-172.sql" }; //change contained scripts to upgrade

        /// <summary>
        /// Checks the upgrade prerequisites.
        /// </summary>
        /// <param name="sqlSession">The SQL session.</param>
        /// <returns></returns>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // No prerequisite is checked for this step, so the upgrade always proceeds.
            return true;
        }

        /// <summary>
        /// Gets the name of the supported database schema.
        /// </summary>
        /// <value>
        /// The name of the supported database schema.
        /// </value>
        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        /// <summary>
        /// Upgrades the database.
        /// </summary>
        /// <param name="sqlSession">The SQL session.</param>
        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}",
                                       SupportedDatabaseSchemaVersion,
                                       SupportedDatabaseSchemaVersion + 1));

            Type upgradeType = typeof(Upgrade);
            // The namespace of this type is the prefix of the embedded resource names, so without
            // it the script cannot be located.
            if (String.IsNullOrEmpty(upgradeType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion,
                                                  SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptFileName in _scriptFileNames)
            {
                string manifestResourceName = string.Format("{0}.SqlScripts.{1}", upgradeType.Namespace, scriptFileName);

                _logger.Info("Getting embedded Script Resources...");
                using (Stream manifestResourceStream = upgradeType.Assembly.GetManifestResourceStream(manifestResourceName))
                {
                    // A missing resource aborts the step rather than silently skipping the script.
                    if (manifestResourceStream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", manifestResourceName));
                    }

                    _logger.Info("Execute Script...");
                    using (StreamReader streamReader = new StreamReader(manifestResourceStream))
                    {
                        string sqlScript = streamReader.ReadToEnd();
                        // The whole script text is passed in one call.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }
            }

            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                                       SupportedDatabaseSchemaVersion,
                                       SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// Gets the supported database schema version.
        /// </summary>
        /// <value>
        /// The supported database schema version.
        /// </value>
        public override long SupportedDatabaseSchemaVersion
        {
            // This step moves the schema from 171 to 172; the log messages add one to this value.
            get { return 171; } //set to the database schema version of the package.
        }
    }
}

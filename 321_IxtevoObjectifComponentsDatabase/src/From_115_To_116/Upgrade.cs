using System;
using System.Data.Common;
using System.IO;
using System.Reflection;

using log4net;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.RtfUpgrade;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_115_To_116
{
    ///<summary>
    /// The <see cref="Upgrade"/> class implements the database upgrade from schema version 115 to 116.
    ///</summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// The logger is named after this class, and both helper methods log through it.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The <see cref="_startScriptNames"/> contains a compareable list of all upgrade
        /// scripts that are to be executed first.
        /// </summary>
        private readonly string[] _startScriptNames = new[]
                                                          {
                                                              "ixteVo_PL-115-116_1_drop.sql",
                                                              "ixteVo_PL-115-116_2_upgrade.sql"
                                                          };

        /// <summary>
        /// The <see cref="_endScriptNames"/> contains a compareable list of all upgrade
        /// scripts that are to be executed after <see cref="_startScriptNames"/> and rtf conversion.
        /// </summary>
        private readonly string[] _endScriptNames = new[]
                                                        {
                                                            "ixteVo_PL-115-116_3_upgrade.sql",
                                                            "ixteVo_PL-115-116_4_create.sql"
                                                        };
        #region Methods

        #region public

        /// <summary>
        /// The <see cref="CheckPrerequisites"/> method checks if the
        /// prerequisites for the upgrade have been met (currently not
        /// implemented).
        /// </summary>
        /// <param name="sqlSession">The <see cref="SqlSession"/> object is
        /// used to communicate with the database during the prerequisite check.
        /// </param>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // This always returns true, so no check precedes the upgrade.
            return true;
        }

        /// <summary>
        /// The <see cref="UpgradeDatabase"/> method executes a database upgrade from
        /// schema version <see cref="SupportedDatabaseSchemaVersion"/> to <see cref="SupportedDatabaseSchemaVersion"/> + 1.
        /// </summary>
        /// <param name="sqlSession">The <see cref="SqlSession"/> object is used to
        /// communicate with the database during upgrade.</param>
        /// <exception cref="Exception">If the embedded scripts can't be found, an
        /// <see cref="Exception"/> is thrown so the user can be informed of the failed upgrade.</exception>
        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // The log shows 115 as the start and SupportedDatabaseSchemaVersion + 1, that is 116,
            // as the end.
            Logger.Info(
                string.Format("Starting Upgrade from Schema Version {0} to {1}",
                              SupportedDatabaseSchemaVersion,
                              SupportedDatabaseSchemaVersion + 1));

            // This type is passed to ExecuteScripts, so every script must be embedded under this
            // namespace.
            var contextType = typeof(Upgrade);
            // This is checked once, before any script runs. An empty namespace would make every
            // resource lookup fail.
            if (string.IsNullOrEmpty(contextType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // The order is fixed: the drop and upgrade scripts run first, then the rich-text
            // conversion on their result, then the later upgrade and create scripts. Reordering
            // these calls changes the data each step sees.
            ExecuteScripts(sqlSession, contextType, _startScriptNames);
            // The conversion is done in code between two groups of scripts. It runs only if every
            // start script succeeded.
            UpdateDomainPropertyRtfFields(sqlSession);
            // The end scripts run only after the conversion has finished without throwing.
            ExecuteScripts(sqlSession, contextType, _endScriptNames);

            // This is reached only if all three phases completed.
            Logger.Info(
                string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                              SupportedDatabaseSchemaVersion,
                              SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// Runs the listed embedded scripts in order and stops at the first one that is missing.
        /// </summary>
        private static void ExecuteScripts(SqlSession sqlSession, Type contextType, string[] scriptFiles)
        {
            foreach (var filename in scriptFiles)
            {
                // Example: "<this namespace>.SqlScripts.ixteVo_PL-115-116_1_drop.sql".
                var resName = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, filename);
                Logger.Info("Getting embedded Script Resources...");
                using (var stream = contextType.Assembly.GetManifestResourceStream(resName))
                {
                    // Throwing here leaves the scripts that already ran in place, and later phases
                    // are skipped.
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", resName));
                    }

                    Logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(stream))
                    {
                        string script = streamReader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the ValueAsString column of both property tables. This runs between the start
        /// and end scripts.
        /// </summary>
        private void UpdateDomainPropertyRtfFields(SqlSession sqlSession)
        {
            var domainPropertyRtfUpgrader = new DomainPropertyRtfUpgrader();
            // The arguments are the table name and the column to convert.
            domainPropertyRtfUpgrader.Convert(sqlSession, "IDomainElementProperty", "ValueAsString");
            domainPropertyRtfUpgrader.Convert(sqlSession, "IDomainDependencyProperty", "ValueAsString");
        }

        /// <summary>
        /// The <see cref="SupportedDatabaseSchemaName"/> property returns
        /// the required database schema name for the database to be upgraded.
        /// </summary>
        public override string SupportedDatabaseSchemaName
        {
            // This must match the stored schema name for this package to apply.
            get { return "ixteVo_PL"; }
        }

        /// <summary>
        /// The <see cref="SupportedDatabaseSchemaVersion"/> property returns
        /// the required database schema version for the database to be
        /// upgraded.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            // The start version; the upgrade ends at 116.
            get { return 115;  }
        }

        #endregion public

        #endregion Methods
    }
}

using System;
using System.IO;
using System.Reflection;

using log4net;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_112_To_113
{
    ///<summary>
    /// The <see cref="Upgrade"/> class implements the database upgrade from schema version 112 to 113.
    ///</summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// The logger is named after this class, so its log category carries the version pair.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The <see cref="_scriptFileNames"/> contains a compareable list of all upgrade
        /// scripts that are to be executed.
        /// </summary>
        private readonly string[] _scriptFileNames = new[]
           {
               "ixteVo_PL-112-113_1_drop.sql",
               "ixteVo_PL-112-113_2_upgrade.sql",
               "ixteVo_PL-112-113_3_create.sql"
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
            // This always returns true, so no precondition is tested.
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
            // The log shows 112 as the start and SupportedDatabaseSchemaVersion + 1, that is 113,
            // as the end.
            Logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                              SupportedDatabaseSchemaVersion,
                              SupportedDatabaseSchemaVersion + 1));

            // The resource prefix and the assembly come from this type.
            var contextType = typeof(Upgrade);
            // Without a namespace no built resource name could match an embedded script.
            if (string.IsNullOrEmpty(contextType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // The scripts run in order: drop, then upgrade, then create. Each one depends on the
            // state the previous one leaves behind.
            foreach (var filename in _scriptFileNames)
            {
                // Example: "<this namespace>.SqlScripts.ixteVo_PL-112-113_2_upgrade.sql".
                var resName = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, filename);
                Logger.Info("Getting embedded Script Resources...");
                using (var stream = contextType.Assembly.GetManifestResourceStream(resName))
                {
                    // A missing script stops the upgrade, and earlier scripts stay applied.
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", resName));
                    }

                    Logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(stream))
                    {
                        string script = streamReader.ReadToEnd();
                        // The whole file runs as a single script through DatabaseActions.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
                    }
                }
            }

            // This is reached only when every script has run.
            Logger.Info(
                string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                              SupportedDatabaseSchemaVersion,
                              SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// The <see cref="SupportedDatabaseSchemaName"/> property returns
        /// the required database schema name for the database to be upgraded.
        /// </summary>
        public override string SupportedDatabaseSchemaName
        {
            // This must match the stored schema name for this step to apply.
            get { return "ixteVo_PL"; }
        }

        /// <summary>
        /// The <see cref="SupportedDatabaseSchemaVersion"/> property returns
        /// the required database schema version for the database to be
        /// upgraded.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            // The start version; the upgrade leads to 113.
            get { return 112;  }
        }

        #endregion public

        #endregion Methods
    }
}

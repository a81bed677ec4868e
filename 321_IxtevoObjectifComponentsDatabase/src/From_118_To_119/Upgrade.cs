using System;
using System.IO;
using System.Reflection;

using log4net;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_118_To_119
{
    ///<summary>
    /// The <see cref="Upgrade"/> class implements the database upgrade from schema version 118 to 119.
    ///</summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// The logger is named after this class, so its log category includes the version pair.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The <see cref="_scriptFileNames"/> contains a compareable list of all upgrade
        /// scripts that are to be executed.
        /// </summary>
        private readonly string[] _scriptFileNames = new[]
           {
               "ixteVo_PL-118-119.sql"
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
            // This always returns true, so the upgrade never blocks itself.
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
            // The log shows 118 as the start and SupportedDatabaseSchemaVersion + 1, that is 119,
            // as the end.
            Logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                              SupportedDatabaseSchemaVersion,
                              SupportedDatabaseSchemaVersion + 1));

            // The scripts are looked up in this type's assembly under its namespace.
            var contextType = typeof(Upgrade);
            // With no namespace the built resource name could not match any embedded script.
            if (string.IsNullOrEmpty(contextType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // Scripts run in the order they are listed.
            foreach (var filename in _scriptFileNames)
            {
                // Example: "<this namespace>.SqlScripts.ixteVo_PL-118-119.sql". Renaming the
                // namespace or the folder breaks the lookup.
                var resName = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, filename);
                Logger.Info("Getting embedded Script Resources...");
                using (var stream = contextType.Assembly.GetManifestResourceStream(resName))
                {
                    // The upgrade stops at the first missing resource. This code does not undo
                    // scripts that already ran.
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", resName));
                    }

                    Logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(stream))
                    {
                        string script = streamReader.ReadToEnd();
                        // The entire file is executed as one script through DatabaseActions.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
                    }
                }
            }

            // This is logged only when no script has thrown.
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
            // The start version; the upgrade leads to 119.
            get { return 118;  }
        }

        #endregion public

        #endregion Methods
    }
}

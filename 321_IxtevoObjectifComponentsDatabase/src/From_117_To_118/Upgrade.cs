using System;
using System.IO;
using System.Reflection;

using log4net;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_117_To_118
{
    ///<summary>
    /// The <see cref="Upgrade"/> class implements the database upgrade from schema version 117 to 118.
    ///</summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// The logger is named after this class, so its log category carries the version pair in
        /// the namespace.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The <see cref="_scriptFileNames"/> contains a compareable list of all upgrade
        /// scripts that are to be executed.
        /// </summary>
        private readonly string[] _scriptFileNames = new[]
           {
               "ixteVo_PL-117-118.sql"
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
            // This always returns true, so no precondition is checked.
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
            // The target is SupportedDatabaseSchemaVersion + 1; here the log shows 117 to 118.
            _logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                              SupportedDatabaseSchemaVersion,
                              SupportedDatabaseSchemaVersion + 1));

            // This type fixes both the assembly that is searched and the resource name prefix.
            var contextType = typeof(Upgrade);
            if (string.IsNullOrEmpty(contextType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // The listed order is the order of execution.
            foreach (var filename in _scriptFileNames)
            {
                // Example: "<this namespace>.SqlScripts.ixteVo_PL-117-118.sql". The name must
                // match the embedded resource exactly.
                var resName = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, filename);
                _logger.Info("Getting embedded Script Resources...");
                using (var stream = contextType.Assembly.GetManifestResourceStream(resName))
                {
                    // A missing script aborts the upgrade after any earlier scripts have already
                    // run.
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", resName));
                    }

                    _logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(stream))
                    {
                        string script = streamReader.ReadToEnd();
                        // The full file is handed to DatabaseActions as one script.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
                    }
                }
            }

            // This is reached only if every script ran without an exception.
            _logger.Info(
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
            // This must match the stored schema name for this step to be chosen.
            get { return "ixteVo_PL"; }
        }

        /// <summary>
        /// The <see cref="SupportedDatabaseSchemaVersion"/> property returns
        /// the required database schema version for the database to be
        /// upgraded.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            // The start version; a successful run ends at 118.
            get { return 117;  }
        }

        #endregion public

        #endregion Methods
    }
}

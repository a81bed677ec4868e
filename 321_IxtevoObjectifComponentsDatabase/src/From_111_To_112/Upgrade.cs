using System;
using System.IO;
using System.Reflection;

using log4net;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_111_To_112
{
    ///<summary>
    /// The <see cref="Upgrade"/> class implements the database upgrade from schema version 111 to 112.
    ///</summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// The logger is named after this class, whose namespace holds the version pair.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The <see cref="_scriptFileNames"/> contains a compareable list of all upgrade
        /// scripts that are to be executed.
        /// </summary>
        private readonly string[] _scriptFileNames = new[]
           {
               "ixteVo_PL-111-112.sql"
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
            // This always returns true, so the upgrade is never refused here.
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
            // The log shows 111 as the start and SupportedDatabaseSchemaVersion + 1, that is 112,
            // as the end.
            _logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                              SupportedDatabaseSchemaVersion,
                              SupportedDatabaseSchemaVersion + 1));

            // This type decides the assembly searched and the resource name prefix.
            var contextType = typeof(Upgrade);
            // An empty namespace would make the resource name start with ".SqlScripts.", and the
            // lookup would fail.
            if (string.IsNullOrEmpty(contextType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // Scripts execute in array order.
            foreach (var filename in _scriptFileNames)
            {
                // Example: "<this namespace>.SqlScripts.ixteVo_PL-111-112.sql". Moving the class
                // breaks this lookup.
                var resName = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, filename);
                _logger.Info("Getting embedded Script Resources...");
                using (var stream = contextType.Assembly.GetManifestResourceStream(resName))
                {
                    // A missing resource aborts the upgrade before the script runs.
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", resName));
                    }

                    _logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(stream))
                    {
                        string script = streamReader.ReadToEnd();
                        // The file's full text is executed as one script through DatabaseActions.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
                    }
                }
            }

            // This is logged only when the script has run without throwing.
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
            // This must equal the schema name stored in the database.
            get { return "ixteVo_PL"; }
        }

        /// <summary>
        /// The <see cref="SupportedDatabaseSchemaVersion"/> property returns
        /// the required database schema version for the database to be
        /// upgraded.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            // The start version; a successful run leaves the schema at 112.
            get { return 111;  }
        }

        #endregion public

        #endregion Methods
    }
}

using System;
using System.IO;
using System.Reflection;

using log4net;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

using UpgradeBase = Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement.UpgradeBase;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_116_To_117
{
    ///<summary>
    /// The <see cref="Upgrade"/> class implements the database upgrade from schema version 116 to 117.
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
               "ixteVo_PL-116-117.sql"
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
            // The log shows 116 as the start and SupportedDatabaseSchemaVersion + 1, that is 117,
            // as the end.
            _logger.Info(
                string.Format("Starting Upgrade from Schem Version {0} to {1}",
                              SupportedDatabaseSchemaVersion,
                              SupportedDatabaseSchemaVersion + 1));

            // The resource prefix and the assembly come from this type, which the alias above ties
            // to the DatabaseManagement UpgradeBase.
            var contextType = typeof(Upgrade);
            // Without a namespace the resource name would begin with ".SqlScripts.", and no script
            // would be found.
            if (string.IsNullOrEmpty(contextType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // Scripts execute in array order.
            foreach (var filename in _scriptFileNames)
            {
                // Example: "<this namespace>.SqlScripts.ixteVo_PL-116-117.sql". Moving the class
                // changes this name.
                var resName = string.Format("{0}.SqlScripts.{1}", contextType.Namespace, filename);
                _logger.Info("Getting embedded Script Resources...");
                using (var stream = contextType.Assembly.GetManifestResourceStream(resName))
                {
                    // The upgrade stops when a script is missing. Scripts that ran before it are
                    // not reverted here.
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", resName));
                    }

                    _logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(stream))
                    {
                        string script = streamReader.ReadToEnd();
                        // The file's whole content runs as a single script through
                        // DatabaseActions.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
                    }
                }
            }

            // This is logged only after all scripts have completed.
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
            // The start version; the upgrade leads to 117.
            get { return 116;  }
        }

        #endregion public

        #endregion Methods
    }
}

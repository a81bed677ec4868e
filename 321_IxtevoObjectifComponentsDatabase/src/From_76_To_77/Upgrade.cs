/*
 * Upgrades an ixteVo_PL database from schema version 76 to 77. It reads each SQL script named in
 * _scriptFileNames from this assembly's embedded resources and passes the script text, with the
 * caller's session, to DatabaseActions.ExecuteSqlScriptAction. Resource names are built from this
 * class's namespace, so each script must be embedded in a SqlScripts folder under that namespace.
 * If a resource is missing, the upgrade throws before running that script and any later ones.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_76_To_77
{
    /// <summary>
    /// Raises a ixteVo_PL database from schema version 76 to 77 by running the embedded SQL
    /// scripts listed below.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// Scripts run in this order, one after another. Each name is resolved as an embedded
        /// resource further down.
        /// </summary>
        private readonly string[] _scriptFileNames = new[]
                                                          {
                                                              "ixteVo_PL-76-77.sql"
                                                          };

        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));


        /// <summary>
        /// No precondition is checked, so every session passes.
        /// </summary>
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
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            var startType = typeof(Upgrade);
            // Embedded resource names start with the namespace, so without one no script name
            // could be built.
            if (string.IsNullOrEmpty(startType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (var scriptFileName in _scriptFileNames)
            {
                // For example, ixteVo_PL-76-77.sql becomes this class's full namespace followed by
                // .SqlScripts.ixteVo_PL-76-77.sql.
                var scriptResourceName = string.Format("{0}.SqlScripts.{1}", startType.Namespace, scriptFileName);
                _logger.Info("Getting embedded Script Resources...");
                using (var scriptStream = startType.Assembly.GetManifestResourceStream(scriptResourceName))
                {
                    // GetManifestResourceStream returns null, rather than throwing, when no
                    // resource has that name.
                    if (scriptStream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", scriptResourceName));
                    }

                    _logger.Info("Execute Script...");
                    using (var scriptReader = new StreamReader(scriptStream))
                    {
                        var content = scriptReader.ReadToEnd();
                        // The whole script text is run with the same session the caller passed in.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, content);
                    }
                }
            }

            _logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// This is the version the package upgrades from. The log messages name this value plus
        /// one, here 77, as the target.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 76; }
        }
    }
}

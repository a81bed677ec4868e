using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_188_To_189
{
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = global::log4net.LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Each name is looked up as an embedded resource under
        /// "&lt;namespace&gt;.SqlScripts.&lt;name&gt;", so it must match the resource name exactly,
        /// including case. Scripts run in array order.
        /// </summary>
        private readonly string[] _scriptFileNames = new string[] { "ixteVo_PL_188_189.sql" };

        /// <summary>
        /// Checks whether this upgrade can be executed on given database.
        /// </summary>
        /// <param name="sqlSession">The database to check.</param>
        /// <returns>Returns true if upgrade can be executed; otherwise returns false.</returns>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        /// <summary>
        /// Gets the name of the supported database schema.
        /// </summary>
        /// <value>The name of the supported database schema.</value>
        public override string SupportedDatabaseSchemaName
        {
            get
            {
                return @"ixteVo_PL";
            }
        }

        /// <summary>
        /// Performs the upgrade.
        /// </summary>
        /// <param name="sqlSession">The database to upgrade.</param>
        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // SupportedDatabaseSchemaVersion is the version this step starts from, so the target
            // is always that value plus one (188 to 189).
            _logger.Info(string.Format(@"Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            Type thisType = typeof(Upgrade);
            // The namespace forms the prefix of every resource name, so without one no script can
            // be located.
            if (string.IsNullOrEmpty(thisType.Namespace))
            {
                throw new Exception(string.Format(@"Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (string scriptFileName in _scriptFileNames)
            {
                string embeddedScriptName = string.Format(@"{0}.SqlScripts.{1}", thisType.Namespace, scriptFileName);
                _logger.Info(string.Format(@"Getting embedded Script Resources..."));
                // GetManifestResourceStream returns null rather than throwing when the name is not
                // embedded, hence the explicit check below.
                using (Stream resourceStream = thisType.Assembly.GetManifestResourceStream(embeddedScriptName))
                {
                    if (resourceStream == null)
                    {
                        throw new Exception(string.Format(@"Could not find {0} Script Resource.", embeddedScriptName));
                    }

                    _logger.Info(string.Format(@"Execute Script..."));
                    using (StreamReader sr = new StreamReader(resourceStream))
                    {
                        string script = sr.ReadToEnd();
                        // The whole file is passed as one string, and a failure here propagates,
                        // so the success message is never logged.
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, script);
                    }
                }
            }

            _logger.Info(string.Format(@"Upgrade from Schema Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// Gets the supported database schema version.
        /// </summary>
        /// <value>The supported database schema version.</value>
        public override long SupportedDatabaseSchemaVersion
        {
            get
            {
                // This is the starting version; the upgrade moves the schema to 189.
                return 188;
            }
        }
    }
}

/*
 * Obtains its SQL script from the manifest resources of this class's assembly through a name built
 * from the namespace, reads all of it and passes the text with the session to
 * DatabaseActions.ExecuteSqlScriptAction. An unmatched resource throws, and exceptions from the
 * execute call pass straight out, so completion is logged only after the script has been handed
 * over.
 */
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using System;
using System.IO;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_234_To_235
{
    /// <summary>
    /// Upgrades the ixteVo_PL schema from version 234 to 235 by running its embedded SQL script on
    /// the session passed in.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The file must be embedded under this namespace's SqlScripts folder with exactly this
        /// name and case.
        /// </summary>
        private readonly string[] _scriptFileNames = { "ixteVo_PL_234_235.sql" };

        /// <summary>
        /// True is returned regardless of the session's contents.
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
            // 234 + 1 = 235, the target written to the log.
            long nextVersion = SupportedDatabaseSchemaVersion + 1;
            _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}", SupportedDatabaseSchemaVersion, nextVersion));

            Type type = typeof(Upgrade);

            // The namespace forms the resource prefix; without it the method fails before any SQL
            // is sent.
            if (string.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, nextVersion));
            }

            foreach (var scriptFileName in _scriptFileNames)
            {
                // In this package that is
                // Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_234_To_235.SqlScripts.ixteVo_PL_234_235.sql.
                string resourceName = type.Namespace + ".SqlScripts." + scriptFileName;


                _logger.Info("Getting embedded Script Resources...");
                using (Stream stream = type.Assembly.GetManifestResourceStream(resourceName))
                {
                    // Null here means GetManifestResourceStream found no resource with that exact
                    // name; it does not throw by itself.
                    if (stream == null)
                        throw new Exception("Could not find " + resourceName + " Script Resource.");

                    _logger.Info("Execute Script...");
                    using (var reader = new StreamReader(stream))
                    {
                        // The text is decoded as UTF-8 unless a byte order mark indicates
                        // otherwise, then executed as a single string.
                        string scriptFile = reader.ReadToEnd();

                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptFile);
                    }
                }
            }

            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, nextVersion));
        }

        public override long SupportedDatabaseSchemaVersion
        {
            get { return 234; }
        }
    }
}

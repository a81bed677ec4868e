/*
 * Looks up four SQL scripts embedded in this class's assembly, one after another, and passes each
 * script's complete text to DatabaseActions.ExecuteSqlScriptAction on the same session. The loop
 * stops at the first missing resource or propagated exception, so the success message appears only
 * after all four scripts have been handed over.
 */
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using System;
using System.IO;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_228_To_229
{
    /// <summary>
    /// Upgrades the ixteVo_PL schema from version 228 to 229 by running four embedded SQL scripts
    /// on the session passed in.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The scripts run in exactly this order, so a script that relies on objects made by an
        /// earlier one must stay behind it. If a later script is missing, the earlier ones have
        /// already been executed on the session before the exception.
        /// </summary>
        private readonly string[] _scriptFileNames = { "ixteVo_PL_228_229_1_SimpleEntities.sql",
                                                  "ixteVo_PL_228_229_2_IPropertyTypeRevision.sql",
                                                  "ixteVo_PL_228_229_3_RemoteServiceAuthenticationRevision.sql",
                                                  "ixteVo_PL_228_229_4_IElementRevision.sql" };

        /// <summary>
        /// Accepts any session without reading it.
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
            // 228 + 1 gives 229, the target shown in the log lines.
            long nextVersion = SupportedDatabaseSchemaVersion + 1;
            _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}", SupportedDatabaseSchemaVersion, nextVersion));

            Type type = typeof(Upgrade);

            // The namespace is the prefix of every resource name; the throw happens before any of
            // the four scripts runs.
            if (string.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, nextVersion));
            }

            foreach (var scriptFileName in _scriptFileNames)
            {
                // The first pass yields
                // Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_228_To_229.SqlScripts.ixteVo_PL_228_229_1_SimpleEntities.sql.
                string resourceName = type.Namespace + ".SqlScripts." + scriptFileName;


                _logger.Info("Getting embedded Script Resources...");
                using (Stream stream = type.Assembly.GetManifestResourceStream(resourceName))
                {
                    // A null stream means the name did not match any embedded resource exactly.
                    if (stream == null)
                        throw new Exception("Could not find " + resourceName + " Script Resource.");

                    _logger.Info("Execute Script...");
                    using (var reader = new StreamReader(stream))
                    {
                        // Each file is read fully and sent as one string, with one execute call
                        // per file.
                        string scriptFile = reader.ReadToEnd();

                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptFile);
                    }
                }
            }

            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, nextVersion));
        }

        public override long SupportedDatabaseSchemaVersion
        {
            get { return 228; }
        }
    }
}

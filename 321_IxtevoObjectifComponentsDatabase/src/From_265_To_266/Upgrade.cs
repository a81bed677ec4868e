/*
 * Runs twelve embedded SQL scripts, one after another, to move schema ixteVo_PL from version 265
 * to 266 on a single session. The static constructor fixes the logger and the ordered list of
 * script names once per type. UpgradeDatabase resolves each name to a resource under the class
 * namespace, reads it whole, and hands it to DatabaseActions.ExecuteSqlScriptAction. The first
 * failure ends the run, leaving the scripts before it applied and the scripts after it not
 * executed. CheckPrerequisites imposes no condition.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_265_To_266
{
    /// <summary>
    /// Upgrades schema "ixteVo_PL" from version 265 to 266 by running twelve embedded SQL scripts
    /// in sequence on one session.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger;
        private static readonly string[] _scriptFileNames;

        /// <summary>
        /// Runs once before the type is first used, so every instance shares the same logger and
        /// script list.
        /// </summary>
        static Upgrade()
        {
            _logger = LogManager.GetLogger(typeof(Upgrade));
            // Scripts are executed strictly in this array's order. The numeric and letter prefixes
            // make the sequence easy to read, but the order itself comes from the array, not from
            // sorting names.
            _scriptFileNames = new[]
                        {
                            "ixteVo_PL_265_266_1_cleanup.sql",
                            "ixteVo_PL_265_266_2a_SystemTemplateUpdate.sql",
                            "ixteVo_PL_265_266_2b_DevTemplateReference.sql",
                            "ixteVo_PL_265_266_2c_ComponentReference.sql",
                            "ixteVo_PL_265_266_2d_ProductionSnapshot.sql",
                            "ixteVo_PL_265_266_2e_SystemTemplate.sql",
                            "ixteVo_PL_265_266_2f_DevelopmentTemplate.sql",
                            "ixteVo_PL_265_266_2g_Patch.sql",
                            "ixteVo_PL_265_266_2h_Update.sql",
                            "ixteVo_PL_265_266_2i_Release.sql",
                            "ixteVo_PL_265_266_2j_StereoTypes.sql",
                            "ixteVo_PL_265_266_3_recreation.sql"
                        };
        }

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
            // 265 + 1 = 266. It is used only in log and exception text.
            long targetVersion = SupportedDatabaseSchemaVersion + 1;
            _logger.Info(string.Format("Starting Upgrade from Schema Version {0} to {1}",
                                       SupportedDatabaseSchemaVersion, targetVersion));

            Type type = typeof(Upgrade);
            // Every resource path starts with the namespace, so without one none of the twelve
            // scripts can be found. The step fails before the first one runs.
            if (String.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(string.Format(
                    "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                    SupportedDatabaseSchemaVersion, targetVersion));
            }

            // Suppose the fifth script (2d) throws. Then 1 through 2c have already run, and the
            // remaining seven are never read.
            foreach (string scriptFileName in _scriptFileNames)
            {
                // For example "<namespace>.SqlScripts.ixteVo_PL_265_266_1_cleanup.sql". If a file
                // is renamed or not embedded, GetManifestResourceStream returns null.
                string resourcePath = type.Namespace + ".SqlScripts." + scriptFileName;
                _logger.Info("Getting embedded Script Resources...");
                using (Stream stream = type.Assembly.GetManifestResourceStream(resourcePath))
                {
                    if (stream == null) throw new Exception("Could not find " + resourcePath + " Script Resource.");

                    _logger.Info("Execute Script...");
                    // With no encoding given, the reader honours a byte order mark and otherwise
                    // reads UTF-8.
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        string queryString = sr.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, queryString);
                    }
                }
            }
            // Reached only if all twelve scripts ran without throwing.
            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                                       SupportedDatabaseSchemaVersion, targetVersion));
        }

        /// <summary>
        /// The version this step starts from. The target is always one higher.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 265; }
        }
    }
}

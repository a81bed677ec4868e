/*
 * Moves the ixteVo_PL schema from version 184 to 185 by running SQL scripts embedded in the
 * assembly. UpgradeDatabase builds each resource name from this type's namespace, a SqlScripts
 * folder and a name from _scriptFileNames, reads the whole resource as text and passes it to
 * DatabaseActions.ExecuteSqlScriptAction. An empty namespace or a missing resource throws and
 * stops the upgrade at that point.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_184_To_185
{
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Scripts run in array order, and each name must match an embedded resource.
        /// </summary>
        private readonly string[] _scriptFileNames = new[] { "ixteVo_PL-184-185.sql" };
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName
        { get { return "ixteVo_PL"; } }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}"
                    , SupportedDatabaseSchemaVersion
                    , SupportedDatabaseSchemaVersion + 1));

            var executingType = typeof(Upgrade);

            if (string.IsNullOrEmpty(executingType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts."
                    , SupportedDatabaseSchemaVersion
                    , SupportedDatabaseSchemaVersion + 1));
            }

            foreach (var fileName in _scriptFileNames)
            {
                // With the single entry, the resource name is this namespace followed by
                // .SqlScripts.ixteVo_PL-184-185.sql.
                var sqlScriptResource = string.Format("{0}.SqlScripts.{1}"
                    , executingType.Namespace
                    , fileName);

                _logger.Info("Getting embedded Script Resources...");
                using (var stream = executingType.Assembly.GetManifestResourceStream(sqlScriptResource))
                {
                    // GetManifestResourceStream returns null when no resource has that name, so
                    // the exception reports the name that was tried.
                    if (stream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource."
                                , sqlScriptResource));
                    }

                    _logger.Info("Execute Script...");
                    using (var readerSr = new System.IO.StreamReader(stream))
                    {
                        // The entire script text is executed in one call.
                        var sqlCmd = readerSr.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlCmd);
                    }
                }
            }

            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully."
                , SupportedDatabaseSchemaVersion
                , SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// This is the source version; the log lines add one to report the target, 185.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion { get { return 184; } }
    }
}

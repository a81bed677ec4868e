/*
 * Upgrades the ixteVo_PL schema from version 179 to 180. Each listed script is read from this
 * assembly's manifest resources and its entire text is handed to
 * DatabaseActions.ExecuteSqlScriptAction with the caller's SqlSession. CheckPrerequisites always
 * returns true. The target version shown in the logs is always SupportedDatabaseSchemaVersion plus
 * one.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using System;
using System.IO;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_179_To_180
{
    /// <summary>
    /// Upgrade step for schema "ixteVo_PL" that runs the embedded SQL scripts listed below, in
    /// array order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private readonly string[] _scriptFileNames = new[]
        {
            "ixteVo_PL-179-180.sql"
        };

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));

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
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion,
                SupportedDatabaseSchemaVersion + 1));

            var anyType = typeof(Upgrade);
            // Resource names depend on the namespace, so without one no embedded script is
            // reachable. The step throws before anything is executed.
            if (string.IsNullOrEmpty(anyType.Namespace))
            {
                throw new Exception(string.Format(
                    "Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                    SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            foreach (var fileName in _scriptFileNames)
            {
                // For this class the name is its namespace followed by
                // ".SqlScripts.ixteVo_PL-179-180.sql". The embedded file must match it exactly.
                var resourceName = string.Format("{0}.SqlScripts.{1}", anyType.Namespace, fileName);
                _logger.Info("Getting embedded Script Resources...");

                using (var sqlScript = anyType.Assembly.GetManifestResourceStream(resourceName))
                {
                    // GetManifestResourceStream gives null, not an exception, when the name is
                    // unknown, so a missing or misnamed script is detected only here.
                    if (sqlScript == null)
                        throw new Exception(string.Format("Could not find {0} Script Resource.", resourceName));

                    _logger.Info("Execute Script...");
                    using (var streamReader = new StreamReader(sqlScript))
                    {
                        // The complete script is executed as one text in one call. The using
                        // blocks close the stream even if that call throws.
                        var statement = streamReader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, statement);
                    }
                }
            }

            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion,
                SupportedDatabaseSchemaVersion + 1));
        }

        public override long SupportedDatabaseSchemaVersion
        {
            get { return 179; }
        }
    }
}

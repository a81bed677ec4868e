/*
 * Upgrades a database from schema version 103 to 104 by executing one SQL script embedded in this
 * assembly. UpgradeDatabase builds the resource name from the class's namespace, opens the
 * resource stream, reads it as text and hands it to DatabaseActions.ExecuteSqlScriptAction with
 * the caller's SqlSession. Errors are not caught here; they reach the caller as exceptions after
 * the start message has been logged.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_103_To_104
{
    /// <summary>
    /// Moves a "ixteVo_PL" database from schema version 103 to 104 by running one embedded SQL
    /// script.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        #region Fields

        /// <summary>
        /// The static constructor is the current method during this initializer, so the logger is
        /// named after Upgrade.
        /// </summary>
        private static readonly log4net.ILog _logger =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The array holds one entry, so the loop below runs once. The name must match the embedded
        /// resource's file name exactly.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-103-104.sql"
        };

        #endregion

        #region Methods

        /// <summary>
        /// Returns true no matter what the session holds, so no check can block the upgrade.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        /// <summary>
        /// Source schema version. Adding one gives the 104 used in log and error messages.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 103L; }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(
                $"Starting Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1}");

            // This type fixes both the namespace prefix of the resource name and the assembly the
            // script is loaded from.
            var type = typeof(Upgrade);

            // Guard against a type with no namespace, whose resource names would all begin with
            // ".SqlScripts." and match nothing.
            if (string.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(
                    $"Upgrade 'Ixtevo_PL' from Schema Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} failed. Error: Can't get embedded scripts.");
            }

            foreach (var scriptFileName in _scriptFileNames)
            {
                // Example: "<namespace>.SqlScripts.ixteVo_PL-103-104.sql". The match is exact and
                // case-sensitive.
                var resourceName = $"{type.Namespace}.SqlScripts.{scriptFileName}";

                _logger.Info("Getting embedded Script Resources...");
                using (var stream = type.Assembly.GetManifestResourceStream(resourceName))
                {
                    // A null stream means no embedded resource has this exact name. The exception
                    // text includes the full name that was tried.
                    if (stream == null)
                    {
                        throw new Exception($"Could not find {resourceName} Script Resource.");
                    }

                    _logger.Info("Execute Script...");
                    using (var reader = new StreamReader(stream))
                    {
                        // StreamReader defaults to UTF-8 with byte order mark detection. The full
                        // text is passed in one call.
                        var sqlScript = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }
            }

            // Written only after the script executed without an exception.
            _logger.Info(
                $"Upgrade from Schema Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
        }

        #endregion
    }
}

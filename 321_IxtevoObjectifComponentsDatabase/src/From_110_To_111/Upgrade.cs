/*
 * Upgrades a database from schema version 110 to 111. UpgradeDatabase first checks that this type
 * has a namespace. Next, EnsureGlobalStereoTypesExist looks up two global stereotypes by UUID
 * through StereoTypeUpgrade and creates any that are missing. Only after that does it run four
 * embedded SQL scripts in a fixed order on the same SqlSession. Any lookup, creation or script
 * failure throws and stops the remaining steps.
 */
using System;
using System.IO;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_110_To_111
{
    /// <summary>
    /// Moves a "ixteVo_PL" database from schema version 110 to 111. It first makes sure two global
    /// stereotypes exist, then runs four embedded SQL scripts in order.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        #region Fields

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// The scripts run in this order: drop, the two upgrade scripts, then create. Each must be
        /// embedded under SqlScripts in this namespace.
        /// </summary>
        private readonly string[] _scriptFileNames =
        {
            "ixteVo_PL-110-111_1_drop.sql",
            "ixteVo_PL-110-111_2_upgrade_CVTC.sql",
            "ixteVo_PL-110-111_3_upgrade_CVTE.sql",
            "ixteVo_PL-110-111_4_create.sql"
        };

        #endregion

        #region Methods

        /// <summary>
        /// Always true. The stereotype work happens inside UpgradeDatabase, not as a prerequisite.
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
        /// Source version. It also sets the version passed when a stereotype is created: 110 + 1 =
        /// 111.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 110L; }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(
                $"Starting Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1}");

            var type = typeof(Upgrade);

            // This check runs before any stereotype is created, so a type without a namespace
            // fails with no database writes.
            if (string.IsNullOrEmpty(type.Namespace))
            {
                throw new Exception(
                    $"Upgrade 'Ixtevo_PL' from Schema Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} failed. Error: Can't get embedded scripts.");
            }

            // Runs before the first script, so both stereotype rows exist, or an exception has
            // been thrown, by the time any script executes.
            EnsureGlobalStereoTypesExist(sqlSession);

            // Sequential loop: an exception in one script, for example the CVTC upgrade, means the
            // later scripts never run.
            foreach (var scriptFileName in _scriptFileNames)
            {
                // Example: "<namespace>.SqlScripts.ixteVo_PL-110-111_1_drop.sql". Manifest
                // resource names must match exactly, including case.
                var resourceName = $"{type.Namespace}.SqlScripts.{scriptFileName}";

                _logger.Info("Getting embedded Script Resources...");
                using (var stream = type.Assembly.GetManifestResourceStream(resourceName))
                {
                    // GetManifestResourceStream returns null when nothing is embedded under this
                    // exact name.
                    if (stream == null)
                    {
                        throw new Exception($"Could not find {resourceName} Script Resource.");
                    }

                    _logger.Info("Execute Script...");
                    using (var reader = new StreamReader(stream))
                    {
                        // The text is decoded as UTF-8 unless a byte order mark says otherwise,
                        // and passed whole to ExecuteSqlScriptAction.
                        var sqlScript = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }
            }

            // Reached only if both stereotypes were resolved and all four scripts ran without
            // throwing.
            _logger.Info(
                $"Upgrade from Schema Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
        }

        /// <summary>
        /// Resolves the two stereotypes one after the other. If the first throws, the second is not
        /// attempted.
        /// </summary>
        private void EnsureGlobalStereoTypesExist(SqlSession sqlSession)
        {
            GetOrCreateGlobalStereoType(
                sqlSession,
                "CustomizedViewTypeComposition",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypeComposition",
                "fe56ea5f-07c8-406a-94dd-12517a2a36c8");

            GetOrCreateGlobalStereoType(
                sqlSession,
                "CustomizedViewTypeExtension",
                "Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypeExtension",
                "8bdad523-3797-4011-a287-6a76d4fbe87b");
        }

        /// <summary>
        /// Looks the stereotype up by UUID only, so an existing row with this UUID is accepted
        /// whatever its name or type name. If none exists, it creates one stamped with version
        /// (int)(110 + 1) = 111. It then looks up again to read the new row's id, and throws if
        /// that second lookup still finds nothing.
        /// </summary>
        private long GetOrCreateGlobalStereoType(SqlSession sqlSession, string name, string objectifTypeName,
            string uuid)
        {
            var stereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, uuid);
            if (!stereoTypeId.HasValue)
            {
                StereoTypeUpgrade.CreateGlobalStereoType(sqlSession, name, objectifTypeName, uuid,
                    (int)(SupportedDatabaseSchemaVersion + 1));

                // Creation does not return an id here, so a second lookup is what confirms the row
                // and yields its id.
                stereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, uuid);
            }

            // Covers a create call that returned normally but left no row findable by this UUID.
            if (!stereoTypeId.HasValue)
            {
                throw new Exception($"StereoType {name} does not exist.");
            }

            return stereoTypeId.Value;
        }

        #endregion
    }
}

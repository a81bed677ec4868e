/*
 * Upgrades an ixteVo_PL database from schema version 83 to 84. Before running its one embedded SQL
 * script, it creates the top-most organization when the Organization table has no rows. It then
 * makes sure eight global stereotypes exist, looking each up by a fixed uuid and creating it when
 * absent. The stereotypes form four base/derived pairs, and each derived one is created with its
 * base's id as parent, so bases are resolved first. All lookups and inserts use the SqlSession
 * passed to UpgradeDatabase.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_83_To_84
{
    public class Upgrade : UpgradeBase
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Resolved under the SqlScripts folder of this namespace. Each name here needs an embedded
        /// resource with exactly that name.
        /// </summary>
        private readonly string[] _scriptFileNames = new[] { @"ixteVo_PL-83-84.sql" };

        /// <summary>
        /// Reports the prerequisites as met without querying the session.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName { get { return "ixteVo_PL"; } }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", this.SupportedDatabaseSchemaVersion, this.SupportedDatabaseSchemaVersion + 1));
            if (string.IsNullOrEmpty(typeof(Upgrade).Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", this.SupportedDatabaseSchemaVersion, this.SupportedDatabaseSchemaVersion + 1));
            }

            // Runs before the script loop, so the organization and stereotypes are in place before
            // any script executes. If this throws, no script runs.
            EnsureTopMostOrganizationAndStereoTypesExistExists(sqlSession);

            foreach (var scriptFileName in _scriptFileNames)
            {
                // For example, "<this namespace>.SqlScripts.ixteVo_PL-83-84.sql".
                string embeddedScriptResourceName = string.Format("{0}.SqlScripts.{1}", typeof(Upgrade).Namespace, scriptFileName);
                _logger.Info(string.Format("Getting embedded Script Resources..."));
                using (var scriptStream = typeof(Upgrade).Assembly.GetManifestResourceStream(embeddedScriptResourceName))
                {
                    // A missing or misnamed resource stops the upgrade here, after the
                    // organization and stereotype work has already been done in the session.
                    if (scriptStream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", embeddedScriptResourceName));
                    }

                    _logger.Info(string.Format("Execute Script..."));
                    using (var reader = new StreamReader(scriptStream))
                    {
                        var scriptContent = reader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptContent);
                    }
                }
            }

            _logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.", this.SupportedDatabaseSchemaVersion, this.SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// Creates the organization only when the count finds zero rows. The stereotypes are
        /// ensured in both cases.
        /// </summary>
        private void EnsureTopMostOrganizationAndStereoTypesExistExists(SqlSession sqlSession)
        {
            // Older schemas do not have an organization entity
            if (!HasDatabaseOrganization(sqlSession))
            {
                OrganizationUpgrade.CreateTopMostOrganizationWithOuid(sqlSession);
            }

            EnsureGlobalStereoTypesExist(sqlSession);
        }

        /// <summary>
        /// Checks database, if an organization entity does exist
        /// </summary>
        private bool HasDatabaseOrganization(SqlSession sqlSession)
        {
            // The command is bound to the session's connection and transaction, so the count runs
            // inside that transaction. COUNT(*) comes back as a boxed int, which the cast unboxes.
            using (var command = new SqlCommand("SELECT COUNT(*) FROM Organization", sqlSession.SqlConnection, sqlSession.SqlTransaction))
            {
                return (int) command.ExecuteScalar() > 0;
            }
        }

        private void EnsureGlobalStereoTypesExist(SqlSession sqlSession)
        {
            // Each pair resolves the base stereotype first and passes its id as the parent of the
            // derived one. The base calls take no parent.
            var coreUserId = GetOrCreateGlobalStereoType(sqlSession, "CoreUser", "Ixtevo.Objectif.Components.EntityComponent.Entities.CoreUser", "8DB5C9D1-6506-443C-BC74-0C8C212A4725");
            GetOrCreateGlobalStereoType(sqlSession, "User", "Ixtevo.Objectif.Components.EntityComponent.Entities.User", "70091F5E-80AA-4BA9-8671-5A8B07C774F1", coreUserId);

            var systemId = GetOrCreateGlobalStereoType(sqlSession, "CoreSystem", "Ixtevo.Objectif.Components.EntityComponent.Entities.ISystem", "8898E67A-4743-41C8-88E1-080537BCF88E");
            GetOrCreateGlobalStereoType(sqlSession, "Project", "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "C7AEC1AD-C8C8-4069-AFBE-243992209373", systemId);

            var systemUserId = GetOrCreateGlobalStereoType(sqlSession, "SystemUser", "Ixtevo.Objectif.Components.EntityComponent.Entities.SystemUser", "5B60DADF-8FF4-4C1B-9C53-EF06402F9221");
            GetOrCreateGlobalStereoType(sqlSession, "ProjectUser", "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser", "B5E0BBF1-5393-4C63-9F78-D79A726C85CF", systemUserId);

            var systemGroupId = GetOrCreateGlobalStereoType(sqlSession, "SystemGroup", "Ixtevo.Objectif.Components.EntityComponent.Entities.SystemGroup", "621C6BFC-651A-4EC1-8674-02004852FD01");
            GetOrCreateGlobalStereoType(sqlSession, "ProjectGroup", "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup", "8F223387-3562-4D8C-9852-86E805DDED1B", systemGroupId);
        }

        /// <summary>
        /// Creates the stereotype only when the uuid lookup finds nothing, stamping it with version
        /// 84 (83 + 1, cast to int). The id is read again after the insert, and a second miss
        /// throws, so a returned value always comes from a successful lookup.
        /// </summary>
        private long GetOrCreateGlobalStereoType(
            SqlSession sqlSession,
            string name,
            string objectifTypeName,
            string uuid)
        {
            var id = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, uuid);
            if (!id.HasValue)
            {
                // StereoType does not exist; Create
                StereoTypeUpgrade.CreateGlobalStereoType(sqlSession, name, objectifTypeName, uuid, (int) (this.SupportedDatabaseSchemaVersion + 1));
                id = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, uuid);
            }

            if (!id.HasValue)
            {
                throw new Exception(string.Format("StereoType {0} does not exist.", name));
            }

            return id.Value;
        }

        /// <summary>
        /// Same lookup, create and re-read flow for a stereotype with a parent. It also passes the
        /// parent id followed by a comma; for example, parent 12 gives "12,".
        /// </summary>
        private long GetOrCreateGlobalStereoType(
            SqlSession sqlSession,
            string name,
            string objectifTypeName,
            string uuid,
            long parent)
        {
            var id = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, uuid);
            if (!id.HasValue)
            {
                // StereoType does not exist; Create
                StereoTypeUpgrade.GetOrCreateGlobalStereoType(sqlSession, name, objectifTypeName, uuid, (int) (this.SupportedDatabaseSchemaVersion + 1), parent, $"{parent},");
                id = StereoTypeUpgrade.GetGlobalStereoTypeId(sqlSession, uuid);
            }

            if (!id.HasValue)
            {
                throw new Exception(string.Format("StereoType {0} does not exist.", name));
            }

            return id.Value;
        }

        /// <summary>
        /// Starting version. Stereotypes created in this step are stamped with 83 + 1 = 84.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion { get { return 83; } }
    }
}

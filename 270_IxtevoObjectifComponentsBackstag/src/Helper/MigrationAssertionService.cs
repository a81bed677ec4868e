/*
 * Checks the metadata of an imported XMI file before an organization or project is created from
 * it. Each public check logs a readable reason and then throws an exception whose message is
 * MessagePrefix followed by a localization key, with extra values added after '|' separators. The
 * schema check requires the file's export schema version to equal the database's current version.
 * The UUID check parses the file's Uuid and requires that no element with it already exists. The
 * project-kind check requires a kind and rejects a template as a value stream. A file counts as a
 * project when its info is an XmiFileProjectInfo, and as an organization otherwise.
 */
using System;
using System.Text;
using log4net;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Import;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Helper {

    internal static class MigrationAssertionService {

        #region Methods (7) 

        // Public Methods (3) 

        public static void AssertProductSchemaVersionCompatibilityOnCreateMigration(RiaSession riaSession,
            Organization targetOrganization, XmiFileInfoBase xmiFileContextInfo) {

            // The label reads 'Project' or 'Organization' and is used only in the log text.
            string creationContext = GetMigrationContextAsString(xmiFileContextInfo is XmiFileProjectInfo);
            // A null, empty or whitespace version is rejected before the database is queried. It
            // throws ArgumentException, unlike the InvalidOperationException thrown for a
            // mismatch.
            if (string.IsNullOrWhiteSpace(xmiFileContextInfo.ExportProductSchemaVersion)) {
                _logger.Error("Migration aborted: "
                    + $"{creationContext} '{xmiFileContextInfo.Name}' cannot be migrated to '{targetOrganization.Name}' organization. "
                    + "Reason: schema version of import file is not specified.");
                throw new ArgumentException(MessagePrefix + LocalizationKey_MigrationException_SchemaVersionUnknown);
            }

            string databaseSchemaVersion = riaSession.GetNHibernateSession().GetCurrentDatabaseSchemaVersion();
            // The two versions must be equal as exact, case-sensitive strings. For example, '12.1'
            // against '12.1.0' does not match.
            if (xmiFileContextInfo.ExportProductSchemaVersion == databaseSchemaVersion) {
                return;
            }

            _logger.Error(GetInvalidSchemaVersionOnCreateMigrationErrorMessage(
                xmiFileContextInfo, targetOrganization, databaseSchemaVersion, creationContext));
            // For a file at 12.1 and a database at 12.2, the message is
            // '_MESSAGE_|MigrationAssertionService_Exceptions_SchemaVersionDiffers|12.1|12.2'.
            throw new InvalidOperationException(MessagePrefix + LocalizationKey_MigrationException_SchemaVersionDiffers
                + "|" + xmiFileContextInfo.ExportProductSchemaVersion + "|" + databaseSchemaVersion);
        }


        public static void AssertContextUuidOnCreateMigration(RiaSession riaSession,
            Organization targetOrganization, XmiFileInfoBase xmiFileContextInfo) {

            bool isProjectMigrated = xmiFileContextInfo is XmiFileProjectInfo;
            // Validity is checked first because the uniqueness query needs the parsed contextUuid,
            // so an invalid Uuid throws before the database is touched.
            AssertUuidIsValid(targetOrganization, xmiFileContextInfo, isProjectMigrated, out Guid contextUuid);
            AssertUuidIsUnique(riaSession, targetOrganization, xmiFileContextInfo, contextUuid, isProjectMigrated);
        }


        public static void AssertProjectKindOnCreateMigrationProject(Organization targetOrganization,
            ProjectCreationConfig projectCreationConfig, XmiFileProjectInfo xmiFileProjectInfo) {

            // HasProjectKind is checked before ProjectKind is read, so a file without a kind fails
            // with its own key.
            if (!xmiFileProjectInfo.HasProjectKind) {
                _logger.Error("Migration aborted: "
                    + $"Project '{xmiFileProjectInfo.Name}' cannot be created in '{targetOrganization.Name}' organization. "
                    + "Reason: import file does not have required information about project type to create.");
                throw new ArgumentException(MessagePrefix + LocalizationKey_MigrationException_ProjectKindNotValid);
            }

            // Only a template kind combined with value-stream creation is rejected here. Every
            // other combination passes.
            if (projectCreationConfig.IsValueStreamProjectCreation && xmiFileProjectInfo.ProjectKind == ProjectKind.TemplateProject) {
                _logger.Error("Migration aborted: "
                    + $"Project '{xmiFileProjectInfo.Name}' cannot be created in '{targetOrganization.Name}' organization. "
                    + "Reason: Project template cannot be assigned as value stream.");
                throw new ArgumentException(MessagePrefix + LocalizationKey_MigrationException_ProjectTemplateAsValueStream);
            }
        }

        // Private Methods (4) 

        private static void AssertUuidIsValid(Organization targetOrganization,
            XmiFileInfoBase xmiFileContextInfo, bool isProjectMigrated, out Guid contextUuid) {

            // Both an unparsable string and the default Guid are rejected. The caller uses the out
            // value only when no exception is thrown.
            if (!Guid.TryParse(xmiFileContextInfo.Uuid, out contextUuid) || contextUuid == default(Guid)) {
                
                string creationContext = GetMigrationContextAsString(isProjectMigrated);
                // The key depends on the context so the localized message can name a project or an
                // organization.
                string localizationKey = isProjectMigrated ? 
                    LocalizationKey_MigrationException_ProjectUuidNotValid :
                    LocalizationKey_MigrationException_OrganizationUuidNotValid;

                _logger.Error("Migration aborted: "
                    + $"{creationContext} '{xmiFileContextInfo.Name}' cannot be created in '{targetOrganization.Name}' organization. "
                    + "Reason: import file does not have required information about unique identifier of element to create.");
                throw new ArgumentException(MessagePrefix + localizationKey);
            }
        }


        private static void AssertUuidIsUnique(RiaSession riaSession,
            Organization targetOrganization, XmiFileInfoBase xmiFileContextInfo, Guid contextUuid, bool isProjectMigrated) {

            // A non-null lookup result means an element already uses this identifier, and creation
            // is refused.
            if (riaSession.QueryElementByUuid(contextUuid) == null) {
                return;
            }
            
            string creationContext = GetMigrationContextAsString(isProjectMigrated);
            string localizationKey = isProjectMigrated ?
                LocalizationKey_MigrationException_ProjectUuidNotUnique :
                LocalizationKey_MigrationException_OrganizationUuidNotUnique;

            _logger.Error("Migration aborted: "
                + $"{creationContext} '{xmiFileContextInfo.Name}' cannot be created in '{targetOrganization.Name}' organization. "
                + "Reason: element with same unique identifier already exists in database.");
            throw new ArgumentException(MessagePrefix + localizationKey);
        }


        private static string GetInvalidSchemaVersionOnCreateMigrationErrorMessage(XmiFileInfoBase xmiFileContextInfo,
            Organization targetOrganization, string databaseSchemaVersion, string creationContext) {

            // Builds the multi-line log text that names both versions. It goes only to the log and
            // is fixed English text, not a localization key.
            return new StringBuilder()
                .AppendLine($"{creationContext} '{xmiFileContextInfo.Name}' cannot be migrated to '{targetOrganization.Name}' "
                    + $"organization. Reason: Schema version of import file must match database schema.")
                .AppendLine($"   Schema version of import file: {xmiFileContextInfo.ExportProductSchemaVersion}")
                .AppendLine($"   Schema version of database: {databaseSchemaVersion}")
                .ToString();
        }


        private static string GetMigrationContextAsString(bool isProjectMigrated) {
            return isProjectMigrated ? "Project" : "Organization";
        }
        #endregion Methods 

        #region static fields and constants 

        /// <summary>
        /// Put before every exception message thrown here. Its trailing '|' separates it from the
        /// localization key.
        /// </summary>
        private const string MessagePrefix = "_MESSAGE_|";

        /// <summary>
        /// These values are localization keys that are added after MessagePrefix, not display text.
        /// </summary>
        private const string LocalizationKey_MigrationException_ProjectKindNotValid
            = "MigrationAssertionService_Exceptions_ProjectKindUnknown";

        private const string LocalizationKey_MigrationException_ProjectTemplateAsValueStream
            = "MigrationAssertionService_Exceptions_ProjectTemplateAsValueStream";

        private const string LocalizationKey_MigrationException_OrganizationUuidNotUnique
            = "MigrationAssertionService_Exceptions_OrganizationUuidNotUnique";

        private const string LocalizationKey_MigrationException_OrganizationUuidNotValid
            = "MigrationAssertionService_Exceptions_OrganizationUuidNotValid";

        private const string LocalizationKey_MigrationException_ProjectUuidNotUnique
            = "MigrationAssertionService_Exceptions_ProjectUuidNotUnique";

        private const string LocalizationKey_MigrationException_ProjectUuidNotValid
            = "MigrationAssertionService_Exceptions_ProjectUuidNotValid";

        private const string LocalizationKey_MigrationException_SchemaVersionDiffers
            = "MigrationAssertionService_Exceptions_SchemaVersionDiffers";

        private const string LocalizationKey_MigrationException_SchemaVersionUnknown
            = "MigrationAssertionService_Exceptions_SchemaVersionUnknown";

        private static readonly ILog _logger = LogManager
            .GetLogger(typeof(MigrationAssertionService));

        #endregion static fields and constants 
    }
}

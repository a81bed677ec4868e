/*
 * Creates organizations for a command dispatcher in three ways: from an uploaded encrypted XMI
 * file (optionally as a migration from another database), from an existing template organization,
 * or as an empty organization. It also builds the view data for the creation dialog. Both
 * file-based paths end in the same import: an OrganizationCreationInfo with names, parent uuid,
 * topmost organization id, an organization-to-owner mapping and import settings is passed, with a
 * decrypting stream, to EntitiesExportImport. Template creation first exports the template into a
 * temporary encrypted file and then re-imports it under the chosen owner. Every path checks the
 * name and the user's rights before importing, then pins the result to the user board.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Helper;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Import;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using log4net;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    /// <summary>
    /// Stateless apart from the static logger and the SQL text built once in the static
    /// constructor, so one instance can serve every command; all per-call state travels through
    /// parameters, the RiaSession and the config and info objects built along the way.
    /// </summary>
    public class CreateOrganizationService : IModelService
    {
        /// <summary>
        /// Log4net-logger
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(CreateProjectService));

        /// <summary>
        /// Query, used in order to retrieve the ids of all projects to which a user has access to
        ///  AND which are located in the hierarchy of a given owner organization.
        /// </summary>
        private static readonly string Query_DatabaseUserAssignedProjectsInHierarchy;

        private const int FS_BUFFERSIZE = 131072;

        static CreateOrganizationService() 
        {
            var queryBuilder = new StringBuilder();
            // The native SQL starts at a database user and follows user, project user and element
            // rows to the owning project. It keeps only projects whose element's
            // HierarchicalOwnerId matches the LIKE pattern. DISTINCT makes a project reached
            // through several ProjectUser rows appear once. The named parameters
            // :hierarchicalOwnerId and :databaseUserId are bound in
            // RetrieveDatabaseUserAssociatedProjectsInHierarchy.
            Query_DatabaseUserAssignedProjectsInHierarchy = queryBuilder.AppendLine("SELECT DISTINCT p.[ID]")
                .AppendLine("FROM [DatabaseUser] du")
                .AppendLine("JOIN [USER] u ON u.[DatabaseUserID] = du.[DatabaseUserID]")
                .AppendLine("JOIN [ProjectUser] pu ON pu.[USER] = u.[ID]")
                .AppendLine("JOIN [IElement] pu_e ON pu_e.[IElementID] = pu.[ID]")
                .AppendLine("JOIN [Project] p ON p.[ID] = pu_e.[OwnerID]")
                .AppendLine("JOIN [IElement] p_e ON p_e.[IElementID] = p.[ID]")
                .AppendLine("WHERE p_e.[HierarchicalOwnerId] LIKE :hierarchicalOwnerId")
                .AppendLine("AND du.[DatabaseUserID] = :databaseUserId")
                .ToString();
        }

        #region Utility Functions

        /// <summary>
        /// Converts a <see cref="string" /> id to a <see cref="long" />.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The converted id.</returns>
        /// <exception cref="System.OverflowException">If value does not fit in a <see cref="long" />.</exception>
        /// <exception cref="System.FormatException">
        /// If value does not consist of an optional sign followed by a sequence of digits
        /// (0&#8211;9).
        /// </exception>
        private static long ConvertToNHibernateId(string id)
        {
            // Accepts an optional sign followed by digits: "42" gives 42L and "-7" gives -7L.
            // Values such as "4.2" or "" throw FormatException; values beyond long range throw
            // OverflowException. No fallback value is returned.
            return long.Parse(id);
        }

        #endregion Utility Functions

        #region IModelService Members

        /// <summary>
        /// Executes the command.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, 
                                       RiaSession session, 
                                       object contextEntity, 
                                       IEnumerable<ViewData> inputViewDatas, 
                                       IEnumerable<Filter> filter)
        {
            // Starts as null, but every branch below either assigns it or throws, so a null result
            // can only come from the called operation itself.
            var retViewData = (ViewData)null;

            // Operation ids are matched with exact, case-sensitive string equality, so
            // "createOrganizationFromTemplate" falls through to the unknown-operation exception.
            if (operationId == "CreateOrganizationFromTemplate")
            {
                // contextEntity and filter are passed along but the template path reads only the
                // first input view data and the session.
                retViewData = CreateOrganizationFromTemplate(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateOrganizationFromXmi")
            {
                // The XMI path reads its whole configuration, including the file path and the
                // target organization, from the first input view data.
                retViewData = CreateOrganizationFromXmi(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetCreateOrganizationDialogInContextOrganization")
            {
                // Always asks for creation inside the context organization, although the helper
                // still falls back to the topmost organization when contextEntity is not an
                // Organization.
                retViewData = GetCreateOrganizationDialogInContextOrganization(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetCreateOrganizationDialog")
            {
                // Decides from the type of contextEntity whether the dialog preselects the context
                // organization.
                retViewData = GetCreateOrganizationDialog(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id not listed above ends here, so adding an operation means adding a branch
                // before this else.
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }

            return retViewData;
        }

        #endregion
        #region CreateOrganization

        /// <summary>
        /// Creates an organization from xmi.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input <see cref="ViewData"/>.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>The created <see cref="OrganizationViewData"/>.</returns>
        public ViewData CreateOrganizationFromXmi(RiaSession session,
                                                  object contextEntity,
                                                  IEnumerable<ViewData> inputViewDatas,
                                                  IEnumerable<Filter> filter)
        {
            // The steps below run in a fixed order. The file header is scanned first because the
            // name check and the migration checks need its content. Import only starts after all
            // assertions pass. Setup and post-processing work on the persisted organization the
            // import returns.
            Log.Info("Create Organization (from sxmi): started.");

            OrganizationCreationConfig organizationCreationConfig;
            // Only a CreateOrganizationViewData is accepted as the first element; a missing
            // element or any other type makes the helper return false and aborts here.
            if (!TryGetOrganizationCreationConfigFromViewData(session, inputViewDatas.FirstOrDefault(), out organizationCreationConfig))
            {
                throw new InvalidOperationException("Couldn't create organization from file.");
            }

            XmiFileOrganizationInfo xmiFileOrganizationInfo = new XmiFileOrganizationInfo();
            // The file is opened once just to scan organization metadata (uuid, owner uuid, name,
            // short name) into xmiFileOrganizationInfo; the stream is disposed before the real
            // import reopens the same path.
            using (ExportImportEncryptedStream stream = new ExportImportEncryptedStream(organizationCreationConfig.XmiFilePath, ExportImportEncryptedStream.TransformType.Decrypt))
            {
                EntitiesExportImport.ScanXmiForOrganization(stream, true, ref xmiFileOrganizationInfo);
            }

            // May return null for an unknown id; the assertion method checks for null first,
            // before anything dereferences the organization.
            Organization targetOrganization = session.QueryEntity<Organization>(organizationCreationConfig.TargetOrganizationId);
            // Throws on a missing target, a duplicate child name, missing rights or, for
            // migrations, incompatible schema or context uuid; nothing has been written yet at
            // this point.
            AssertCanCreateOrganizationFromXmi(session, targetOrganization, organizationCreationConfig, xmiFileOrganizationInfo);

            // A single export/import instance is created for this call and handed to the file
            // import below.
            EntitiesExportImport entitiesExportImport = new EntitiesExportImport();
            Guid parentOrganizationGuid;
            // parentOrganizationGuid becomes the owner uuid recorded in the file, or Guid.Empty if
            // it is not a valid Guid; the returned dictionary maps the file's organization uuid to
            // targetOrganization.
            var organizationToOwnerOrganizationMapping = InitCreateOrganizationToOwnerOrganizationMapping(xmiFileOrganizationInfo, targetOrganization, out parentOrganizationGuid);

            // Combines the user's config and the scanned file data; for a migration the names come
            // from the file, otherwise from the dialog.
            var organizationCreationInfo = InitOrganizationCreationInfo(organizationCreationConfig, xmiFileOrganizationInfo, targetOrganization, parentOrganizationGuid, organizationToOwnerOrganizationMapping);

            // Reopens the encrypted file for decryption and imports it; the result is reloaded
            // from the session by the id the import returns.
            var createdOrganization = CreateOrganizationFromFile(session, organizationCreationConfig.XmiFilePath, organizationCreationInfo, entitiesExportImport);
            // A null organization means the import id did not resolve to an Organization entity,
            // which is reported with a localizable message key.
            if (createdOrganization == null)
            {
                throw new Exception("_MESSAGE_|ReplicationService_Exceptions_CouldNotCreateOrganization");
            }

            // Skipped entirely for migrations; otherwise it applies kind, short name and, for
            // templates, the geographical region, and pushes the kind down the whole imported
            // tree.
            SetUpCreatedOrganizationFromFile(
                session,
                createdOrganization,
                organizationCreationConfig);

            // The uploaded file is removed only after import and setup succeed; an exception in
            // any earlier step leaves it on disk.
            File.Delete(organizationCreationConfig.XmiFilePath);

            // The migration flag chooses between plain pinning and pinning plus the user's
            // projects in the migrated tree.
            var retViewData = PostProcessCreateOrganization(session, createdOrganization, organizationCreationConfig.IsMigrationFromOtherDatabase);

            Log.Info("Create Organization (from sxmi): finished.");
            return retViewData;
        }

        /// <summary>
        /// Asserts that a new organization can be created.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="targetOrganization">The organization to create the new in.</param>
        /// <param name="organizationCreationConfig">The organization creation config.</param>
        private void AssertCanCreateOrganizationFromXmi(RiaSession session, Organization targetOrganization, OrganizationCreationConfig organizationCreationConfig, XmiFileOrganizationInfo xmiFileOrganizationInfo)
        {
            // Must run before the other checks, since AssertNewOrganizationName reads
            // targetOrganization.ChildOrganizations.
            if (targetOrganization == null)
            {
                throw new ArgumentException("_MESSAGE_|CreateSystemService_Exceptions_NoValidOwnerOrganization");
            }

            // Read once here and used for the rights check that follows.
            var currentUser = session.GetDatabaseUser();

            // For migrations the name checked is the one stored in the XMI file, because that is
            // the name the import keeps.
            AssertNewOrganizationName(targetOrganization, organizationCreationConfig, xmiFileOrganizationInfo);

            // Rights are checked against the target organization, the one that will own the new
            // organization.
            AssertUserHasRightToCreateProjectOrOrganization(currentUser, targetOrganization);

            // Does nothing unless the config marks a migration.
            AssertCanMigrateFromOtherDatabase(session, targetOrganization, organizationCreationConfig, xmiFileOrganizationInfo);
        }

        /// <summary>
        /// If migration from an other database should be performed -> additional assertions are needed.
        /// </summary>
        private void AssertCanMigrateFromOtherDatabase(RiaSession riaSession,
                                                       Organization targetOrganization,
                                                       OrganizationCreationConfig organizationCreationConfig,
                                                       XmiFileOrganizationInfo xmiFileOrganizationInfo)
        {
            // A normal file import skips the cross-database checks; only migrations compare schema
            // version and context uuid.
            if (!organizationCreationConfig.IsMigrationFromOtherDatabase)
            {
                return;
            }

            // Both migration checks get the session, the target and the scanned file info, and run
            // in this order: schema version first, then context uuid.
            MigrationAssertionService.AssertProductSchemaVersionCompatibilityOnCreateMigration(riaSession, targetOrganization, xmiFileOrganizationInfo);
            MigrationAssertionService.AssertContextUuidOnCreateMigration(riaSession, targetOrganization, xmiFileOrganizationInfo);
        }

        /// <summary>
        /// Sets up several additional properties of the newly created organization, after import.
        /// </summary>
        private void SetUpCreatedOrganizationFromFile(RiaSession session, 
                                                      Organization createdOrganization,
                                                      OrganizationCreationConfig organizationCreationConfig)
        {
            // Migrated organizations keep kind, short name and region exactly as imported.
            if (organizationCreationConfig.IsMigrationFromOtherDatabase)
            {
                // If it is a migration -> no changes should be necessary.
                return;
            }

            // The kind comes from IsTemplate on the config; a template import becomes
            // TemplateOrganization, anything else a plain Organization.
            createdOrganization.OrganizationKind = organizationCreationConfig.IsTemplate ? OrganizationKind.TemplateOrganization : OrganizationKind.Organization;
            // Overrides whatever short name the import produced with the one entered in the
            // dialog.
            createdOrganization.ShortName = organizationCreationConfig.ShortName;

            // Only templates get the region from the dialog; a plain organization keeps the region
            // the import assigned.
            if (organizationCreationConfig.IsTemplate)
            {
                createdOrganization.GeographicalRegion = session.QueryEntity<GeographicalRegion>(organizationCreationConfig.GeographicalRegionId);
            }

            // The project kind is derived from the organization kind so that a template
            // organization only holds template projects and a plain one only plain projects.
            var projectKind = createdOrganization.OrganizationKind == OrganizationKind.TemplateOrganization ? ProjectKind.TemplateProject : ProjectKind.Project;
            // Passes the organization's own kind down the tree, which also clears wizard
            // configurations when the result is a plain Organization.
            SynchronizeChildOrganizationKind(createdOrganization, createdOrganization.OrganizationKind, projectKind);
        }

        /// <summary>
        /// Initializes the createOrganizationToOwnerOrganizationMapping.
        /// </summary>
        /// <param name="xmiOrganizationExportInfo">The xmi organization export info.</param>
        /// <param name="parentOrganization">The parent organization.</param>
        /// <param name="parentOrganizationGuid">The parent organization guid.</param>
        /// <returns>The <see cref="IDictionary{TKey, TValue}"/>.</returns>
        private IDictionary<string, object> InitCreateOrganizationToOwnerOrganizationMapping(XmiFileOrganizationInfo xmiOrganizationExportInfo, Organization parentOrganization, out Guid parentOrganizationGuid)
        {
            // An owner uuid that is missing or not a valid Guid is not an error: the parent uuid
            // is then Guid.Empty.
            if (!Guid.TryParse(xmiOrganizationExportInfo.OwnerUuid, out parentOrganizationGuid))
            {
                parentOrganizationGuid = Guid.Empty;
            }

            Guid organizationToImportGuid;
            // The organization's own uuid must parse; the parsed value is used only for this
            // check, and the mapping below keys on the original string.
            if (!Guid.TryParse(xmiOrganizationExportInfo.Uuid, out organizationToImportGuid))
            {
                // A file without a usable organization uuid cannot be imported, so this raises the
                // localizable "no organization found" message.
                throw new Exception("_MESSAGE_|ReplicationService_Exceptions_NoOrganizationFoundForImport");
            }

            // The mapping key is the uuid string exactly as read from the file, so it must match
            // the form the import uses when it looks up owners.
            return InitCreateOrganizationToOwnerOrganizationMapping(xmiOrganizationExportInfo.Uuid, parentOrganization);
        }

        /// <summary>
        /// Initializes the <paramref name="organizationToImportGuid"/> to map to the expected <paramref name="parentOrganization"/>.
        /// </summary>
        /// <param name="organizationToImportGuid">The uuid of the organization to be imported.</param>
        /// <param name="parentOrganization">The parent organization.</param>
        /// <returns>A mapping of organization uuid to owner organization.</returns>
        private IDictionary<string, object> InitCreateOrganizationToOwnerOrganizationMapping(string organizationToImportGuid, Organization parentOrganization)
        {
            // Holds exactly one entry: the imported organization's uuid mapped to its new owner.
            // The import uses it to attach the root of the imported tree.
            return new Dictionary<string, object> { { organizationToImportGuid, parentOrganization } };
        }

        /// <summary>
        /// Initializes the <see cref="CreateOrganizationViewData"/> from <paramref name="inputViewDatas"/> and returns it. 
        /// Additionally, the selected owner organization is returned in <paramref name="parentOrganization"/>.
        /// </summary>
        private CreateOrganizationViewData TryRetrieveCreateOrganizationViewData(RiaSession session, IEnumerable<ViewData> inputViewDatas, out CreateOrganizationViewData createOrganizationViewData, out Organization parentOrganization)
        {
            // Tolerates a null collection through ?. and takes only the first element; a different
            // ViewData type becomes null through the as-cast.
            createOrganizationViewData = inputViewDatas?.FirstOrDefault() as CreateOrganizationViewData;
            if (createOrganizationViewData == null)
            {
                throw new ArgumentException("Collection does not contain expected CreateOrganizationViewData with import information.", nameof(inputViewDatas));
            }

            // The selected organization id comes from the dialog data; an unknown id yields null
            // and fails below.
            parentOrganization = session.QueryEntity<Organization>(createOrganizationViewData.SelectedOrganizationId);
            if (parentOrganization == null)
            {
                // Both out values are set before any successful return; on failure the view data
                // out parameter may already be set while the exception is thrown.
                throw new InvalidOperationException("_MESSAGE_|ReplicationService_Exceptions_InvalidOwnerOrganization");
            }

            return createOrganizationViewData;
        }

        /// <summary>
        /// Returns <see cref="OrganizationViewData"/> based on <paramref name="createdOrganization"/> and does some post-processing.
        /// </summary>
        private ViewData PostProcessCreateOrganization(RiaSession session, Organization createdOrganization, bool isMigrationFromOtherDatabase)
        {
            // Non-migrations clear delete protection and pin only the organization; migrations pin
            // the organization and the user's projects in it, but only when a database user is
            // logged in.
            if (!isMigrationFromOtherDatabase)
            {
                PostProcessCreateOrganization(session, createdOrganization);
            }
            else
            {
                PostProcessCreateOrganizationOnMigration(session, createdOrganization);
            }

            Log.Info("Create Organization: create organization view data.");
            // Only an identifying-level view of the new organization is returned to the caller,
            // whatever path created it.
            OrganizationViewData createdOrganizationViewData = session.QueryViewData<OrganizationViewData>(createdOrganization, ViewDataDetailLevel.Identifying);
            Log.Info("Create Organization: create organization view data... finished.");

            return createdOrganizationViewData;
        }

        /// <summary>
        /// Post processes creation of organization <paramref name="createdOrganization"/>.
        /// </summary>
        private void PostProcessCreateOrganization(RiaSession session, Organization createdOrganization)
        {
            // Setting DeleteProtectionDisabled to false re-enables delete protection on the new
            // organization; migrations do not touch this flag.
            createdOrganization.DeleteProtectionDisabled = false;

            Log.Info("Create Organization: pin to user board.");
            // The pin uses the session's current user context inside UserBoardService.
            UserBoardService.PinElementToUserBoard(session, createdOrganization);
            Log.Info("Create Organization: pin to user board... finished.");
        }

        /// <summary>
        /// Post-Processes the creation of an organization on migration from an other database.
        /// </summary>
        private void PostProcessCreateOrganizationOnMigration(RiaSession session, Organization createdOrganization)
        {
            // Migrations may run without a logged-in database user; in that case nothing is pinned
            // at all.
            DatabaseUser currentDatabaseUser = session.GetDatabaseUser();
            if (currentDatabaseUser == null)
            {
                // If no database user is logged in -> no further actions should be necessary.
                return;
            }

            Log.Info("Create Organization: pin to user board.");
            // The organization is pinned first; its projects follow only if the SQL query finds
            // projects assigned to this database user.
            UserBoardService.PinElementToUserBoard(session, createdOrganization);

            // If a migration is performed -> pin associated projects on user board in migrated structure.
            PinAssociatedProjectsToUserBoardOnMigratedOrganization(session, createdOrganization, currentDatabaseUser);
            Log.Info("Create Organization: pin to user board... finished.");
        }

        #endregion
        #region CreateOrganizationFromTemplate

        /// <summary>
        /// Creates the organization from template.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>The created OrganizationViewData.</returns>
        public ViewData CreateOrganizationFromTemplate(RiaSession session,
                                                       object contextEntity,
                                                        IEnumerable<ViewData> inputViewDatas,
                                                        IEnumerable<Filter> filter)
        {
            // Covers both the empty-organization and the template-based creation, chosen by
            // CreateEmptyOrganization on the input.
            Log.Info("Create Organization (from template): started.");
            // First() throws on an empty collection and the cast throws if the first item is not a
            // CreateOrganizationViewData.
            var organization = (CreateOrganizationViewData)inputViewDatas.First();

            var currentUser = session.GetDatabaseUser();

            // Disabled users are rejected before any entity lookup; the exception carries no
            // message.
            if (currentUser.IsDisabled)
            {
                throw new InvalidOperationException();
            }

            Organization createdOrganization = null;

            // The owner is the organization chosen in the dialog, not contextEntity.
            Organization ownerOrganization = session.QueryEntity<Organization>(organization.SelectedOrganizationId);

            if (ownerOrganization == null)
            {
                throw new Exception("_MESSAGE_|CreateOrganizationService_Exceptions_InvalidOwnerOrganization");
            }

            // Inside a template organization only template organizations may be created; creating
            // a template inside a plain organization is allowed.
            if (ownerOrganization.OrganizationKind == OrganizationKind.TemplateOrganization && !organization.CreateAsTemplate)
            {
                throw new Exception("_MESSAGE_|CreateOrganizationService_Exceptions_OnlyTemplatesInTemplatesAllowed");
            }

            // Only the dialog name is checked here, because the template path always uses it.
            AssertNewOrganizationName(ownerOrganization, organization.Name);

            // Checked after the name, so a duplicate name is reported even to users without
            // rights.
            AssertUserHasRightToCreateProjectOrOrganization(currentUser, ownerOrganization);

            // An empty organization is built in memory and saved directly; otherwise the selected
            // template is exported and re-imported.
            if (organization.CreateEmptyOrganization)
            {
                createdOrganization = CreateEmptyOrganization(session, organization, ownerOrganization);
            }
            else
            {
                createdOrganization = CreateOrganizationFromTemplate(session, organization, ownerOrganization);
            }

            // Always passes false, so template-based creation is always post-processed as a
            // non-migration.
            var retViewData = PostProcessCreateOrganization(session, createdOrganization, false);

            Log.Info("Create Organization (from template): finished.");
            return retViewData;
        }

        /// <summary>
        /// Synchronizes child organization kind.
        /// </summary>
        /// <param name="organization">The organization.</param>
        /// <param name="organizationKind">Kind of organization.</param>
        /// <param name="projectKind">Kind of child project.</param>
        /// <remarks>
        /// Organization and project kind are usually linked together: An organization of kind <see cref="OrganizationKind.Template"/> only
        /// allows projects of kind <see cref="ProjectKind.ProjectTemplate"/>. Therefore, whenever the <paramref name="organization"/> 
        /// kind changes, this method should be invoked in order to ensure kind synchronization.
        /// </remarks>
        private void SynchronizeChildOrganizationKind(Organization organization, OrganizationKind organizationKind, ProjectKind projectKind)
        {
            // A null organization ends the recursion quietly, so the method may be called with an
            // absent organization.
            if (organization == null)
            {
                return;
            }

            // The same kinds are applied at every level, so after the call the whole subtree has
            // one organization kind and one project kind.
            organization.OrganizationKind = organizationKind;
            // Wizard configuration is kept for template organizations and cleared when an
            // organization becomes a plain Organization.
            if (organizationKind == OrganizationKind.Organization)
            {
                // reset the "OrgWizardConfiguration":
                organization.OrgWizardConfiguration = null;
            }

            // set the project kind of each child project
            foreach (var childProject in organization.Projects)
            {
                // Example: turning a template organization with two template projects into a plain
                // one sets both projects to ProjectKind.Project and nulls their
                // ProjectWizardConfiguration.
                childProject.ProjectKind = projectKind;
                if (projectKind == ProjectKind.Project)
                {
                    // reset the "ProjWizardConfiguration":
                    childProject.ProjectWizardConfiguration = null;
                }
            }

            // Recurses depth-first into every child organization with the unchanged kinds, so
            // grandchildren are updated as well.
            foreach (var childOrganization in organization.ChildOrganizations)
            {
                SynchronizeChildOrganizationKind(childOrganization, organizationKind, projectKind);
            }
        }

        /// <summary>
        /// Exports the organization to file.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="organizationId">The organization id.</param>
        /// <param name="topmostOrganizationId">The topmost organization id.</param>
        /// <param name="exportImport">The export import.</param>
        private static void ExportOrganizationToFile(RiaSession session, string fileName, object organizationId, object topmostOrganizationId, EntitiesExportImport exportImport)
        {
            // try to get the create revision flag from the session
            CreateRevisionExtendedSessionData createRevisionData = null;
            // includeRevisions is true whenever the create-revision entry exists in the session;
            // the returned data object itself is not inspected.
            bool includeRevisions = session.TryGetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out createRevisionData);

            // The export is written through an encrypting stream so that
            // CreateOrganizationFromFile can read it back with the matching decrypt transform.
            using (ExportImportEncryptedStream stream = new ExportImportEncryptedStream(fileName, ExportImportEncryptedStream.TransformType.Encrypt))
            {
                // Exports the organization by id with its topmost organization id; disposing the
                // stream at the end of the using completes the file before it is re-read.
                exportImport.ExportOrganizationAsXmi(session, organizationId, topmostOrganizationId, stream, includeRevisions, -1);
            }
        }

        /// <summary>
        /// Creates the organization from file.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="organizationCreationInfo">The organization creation info.</param>
        /// <param name="exportImport">The export import.</param>
        /// <returns>The created organization.</returns>
        private Organization CreateOrganizationFromFile(RiaSession session, string fileName, OrganizationCreationInfo organizationCreationInfo, EntitiesExportImport exportImport)
        {
            // The stream stays open until the created organization has been loaded from the
            // session.
            using (ExportImportEncryptedStream stream = new ExportImportEncryptedStream(fileName, ExportImportEncryptedStream.TransformType.Decrypt))
            {
                // prepare update name action, depending on whether this import is part of a migration or not:
                Action<RiaSession, Organization, CreateOrgOrProjectImportSettings> updateNameAction = null;
                // Outside migrations, the import applies the organization placeholder name through
                // the helper; migrations pass null so names in the file are kept.
                if (!organizationCreationInfo.IsMigrationFromOtherDatabase)
                {
                    updateNameAction = ImportUpdateNameHelper.ApplyOrganizationPlaceholderName;
                }

                // The import returns only an id; the entity is then loaded from the session, and
                // an id that does not resolve to an Organization yields null for the caller to
                // check.
                object createdOrganizationId = exportImport.CreateOrganizationFromXmiStream(session, stream, organizationCreationInfo, updateNameAction);
                return session.Get<Organization>(createdOrganizationId);
            }
        }

        /// <summary>
        /// Creates the empty organization.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="createOrganizationViewData">The create organization view data.</param>
        /// <param name="ownerOrganization">The owner organization.</param>
        /// <returns>The created organization.</returns>
        private static Organization CreateEmptyOrganization(RiaSession session, CreateOrganizationViewData createOrganizationViewData, Organization ownerOrganization)
        {
            // Nothing is imported: the new organization has no projects or children, only the
            // fields set below and the global stereotype for Organization.
            Organization createdOrganization = new Organization();
            createdOrganization.Name = createOrganizationViewData.Name;
            createdOrganization.ShortName = createOrganizationViewData.ShortName;
            createdOrganization.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Organization));
            createdOrganization.Owner = ownerOrganization;

            // Unlike the template path, the region is set for both kinds, from whatever region id
            // the dialog sent.
            createdOrganization.OrganizationKind = createOrganizationViewData.CreateAsTemplate ? OrganizationKind.TemplateOrganization : OrganizationKind.Organization;
            createdOrganization.GeographicalRegion = session.QueryEntity<GeographicalRegion>(createOrganizationViewData.GeographicalRegionId);

            // Saved right away in the current session so that the caller can post-process and
            // query view data for it.
            session.Save(createdOrganization);

            return createdOrganization;
        }

        /// <summary>
        /// Creates the organization from template.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="createOrganizationViewData">The create organization view data.</param>
        /// <param name="ownerOrganization">The owner organization.</param>
        /// <returns>The created organization.</returns>
        private Organization CreateOrganizationFromTemplate(RiaSession session, CreateOrganizationViewData createOrganizationViewData, Organization ownerOrganization)
        {
            EntitiesExportImport entitiesExportImport = new EntitiesExportImport();
            // The template's string id is parsed into the long NHibernate id needed by the export;
            // a non-numeric id throws here before anything is written.
            var selectedTemplateNHibernateId = ConvertToNHibernateId(createOrganizationViewData.SelectedTemplateId.Id);
            object topmostOrganizationId = null;

            Organization selectedTemplate = session.QueryEntity<Organization>(createOrganizationViewData.SelectedTemplateId);
            // A template without a topmost organization leaves topmostOrganizationId null for the
            // export.
            Organization topmostOrganization = selectedTemplate.GetTopmostOrganization();
            if (topmostOrganization != null)
            {
                topmostOrganizationId = topmostOrganization.Id;
            }

            // GetTempFileName creates an empty unique file, which the export then overwrites with
            // the encrypted template.
            string organizationTempFileName = Path.GetTempFileName();
            ExportOrganizationToFile(session, organizationTempFileName, selectedTemplateNHibernateId, topmostOrganizationId, entitiesExportImport);

            // refetch the selected template and its parent organization for reliable checks later on
            selectedTemplate = session.QueryEntity<Organization>(createOrganizationViewData.SelectedTemplateId);
            // A template without a parent gets Guid.Empty as parent uuid, the same convention as
            // the XMI path.
            Guid selectedTemplateParentGuid = selectedTemplate.ParentOrganization != null ? selectedTemplate.ParentOrganization.Uuid : Guid.Empty;

            // The template's own uuid is the root of the exported tree, so mapping it to
            // ownerOrganization makes the import attach the copy under the chosen owner.
            var organizationToOwnerOrganizationMapping = InitCreateOrganizationToOwnerOrganizationMapping(selectedTemplate.Uuid.ToString(), ownerOrganization);

            // The creation info is built from the template's topmost organization, and its import
            // settings carry the template's placeholders and start dates.
            var organizationCreationInfo = InitOrganizationCreationInfo(createOrganizationViewData
                                                                        , topmostOrganization
                                                                        , selectedTemplateParentGuid
                                                                        , organizationToOwnerOrganizationMapping);

            // Reads the temporary file back through the decrypting stream; outside migrations the
            // placeholder naming action runs during the import.
            Organization createdOrganization = CreateOrganizationFromFile(session, organizationTempFileName, organizationCreationInfo, entitiesExportImport);
            if (createdOrganization == null)
            {
                // Raises the localizable creation-failed message; the temporary file stays on disk
                // in this case.
                throw new Exception("_MESSAGE_|CreateOrganizationService_Exceptions_CouldNotCreateOrganization");
            }

            // The kind is set from the dialog, so a copy of a template can become a plain
            // organization and the other way round.
            createdOrganization.OrganizationKind = createOrganizationViewData.CreateAsTemplate ? OrganizationKind.TemplateOrganization : OrganizationKind.Organization;
            createdOrganization.ShortName = createOrganizationViewData.ShortName;
            // Only template copies get the region from the dialog; a plain copy keeps the region
            // taken from the template.
            if (createOrganizationViewData.CreateAsTemplate)
            {
                createdOrganization.GeographicalRegion = session.QueryEntity<GeographicalRegion>(createOrganizationViewData.GeographicalRegionId);
            }

            var projectKind = createdOrganization.OrganizationKind == OrganizationKind.TemplateOrganization ? ProjectKind.TemplateProject : ProjectKind.Project;
            // Applies the same kind to every nested organization and project copied from the
            // template.
            SynchronizeChildOrganizationKind(createdOrganization, createdOrganization.OrganizationKind, projectKind);

            // remove the temporary file
            File.Delete(organizationTempFileName);

            return createdOrganization;
        }

        /// <summary>
        /// Builds the import settings for template creation. The template flag is always set.
        /// Placeholders and start dates are added only when the selected template is found in the
        /// dialog's list and has a configuration.
        /// </summary>
        private static CreateOrgOrProjectImportSettings CreateOrganizationImportSettings(CreateOrganizationViewData createOrganizationViewData)
        {
            // This minimal settings object is what every early return below gives back.
            var projectImportSettings = new CreateOrgOrProjectImportSettings(createOrganizationViewData.CreateAsTemplate);

            if (createOrganizationViewData.OrganizationTemplates == null
                || createOrganizationViewData.OrganizationTemplates.Items == null)
            {
                return projectImportSettings;
            }

            // The template is matched by entity id ignoring version, so a version change between
            // opening the dialog and submitting still finds it.
            var selectedTemplate = createOrganizationViewData.OrganizationTemplates.Items
                .FirstOrDefault(pt => pt.EntityId.EqualsIgnoreVersion(createOrganizationViewData.SelectedTemplateId));

            // A template that is not found (null) and one without a configuration are handled the
            // same way: no placeholders or start dates are applied.
            if (selectedTemplate?.HasConfiguration != true)
            {
                return projectImportSettings;
            }

            // Property placeholders, placeholders and start dates are filled in that order into
            // the same settings object.
            InitPropertyPlaceholders(selectedTemplate, projectImportSettings);
            InitPlaceholders(selectedTemplate, projectImportSettings);
            InitStartDate(selectedTemplate, projectImportSettings);

            return projectImportSettings;
        }

        /// <summary>
        /// Inits the property placeholders.
        /// </summary>
        /// <param name="selectedTemplate">The selected template.</param>
        /// <param name="orgImportSettings">The org import settings.</param>
        private static void InitPropertyPlaceholders(OrganizationTemplateViewData selectedTemplate, CreateOrgOrProjectImportSettings orgImportSettings)
        {
            // Delegates to the project service so organizations and projects share one placeholder
            // handling; Items is read without a null check.
            CreateProjectService.InitPropertyPlaceholders(selectedTemplate.PropertyPlaceholders.Items, orgImportSettings);
        }

        /// <summary>
        /// Inits the placeholders.
        /// </summary>
        /// <param name="selectedTemplate">The selected template.</param>
        /// <param name="orgImportSettings">The org import settings.</param>
        private static void InitPlaceholders(OrganizationTemplateViewData selectedTemplate, CreateOrgOrProjectImportSettings orgImportSettings)
        {
            // Same delegation as for property placeholders, with the template's general
            // placeholder list.
            CreateProjectService.InitPlaceholders(selectedTemplate.Placeholders.Items, orgImportSettings);
        }

        /// <summary>
        /// Inits the start date.
        /// </summary>
        /// <param name="selectedTemplate">The selected template.</param>
        /// <param name="projectImportSettings">The project import settings.</param>
        private static void InitStartDate(OrganizationTemplateViewData selectedTemplate, CreateOrgOrProjectImportSettings projectImportSettings)
        {
            // Repeats the configuration check and also returns when there is no start-date
            // collection, so the method can be called on its own.
            if (!selectedTemplate.HasConfiguration || selectedTemplate.ProjectStartDates?.Items == null)
            {
                return;
            }

            foreach (ProjectStartDateViewData projectStartDate in selectedTemplate.ProjectStartDates.Items)
            {
                // Each entry maps a project uuid from the template to its start date; the import
                // can then date each copied project.
                projectImportSettings.ProjectStartDates.Add(projectStartDate.ProjectUuid, projectStartDate.StartDate);
            }
        }

        #endregion
        #region GetCreateOrganizationDialog

        /// <summary>
        /// Gets the create organization dialog model (in the context owner organization).
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>Gets a view data containing information for the UI dialog.</returns>
        public ViewData GetCreateOrganizationDialogInContextOrganization(RiaSession session,
                                                                         object contextEntity,
                                                                         IEnumerable<ViewData> inputViewDatas,
                                                                         IEnumerable<Filter> filter)
        {
            // The dialog preselects the context organization whenever contextEntity is an
            // Organization.
            return InternalGetCreateOrganizationDialog(session, contextEntity, createInContextOrganization: true);
        }

        /// <summary>
        /// Gets the create organization dialog model.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>Gets a view data containing information for the UI dialog.</returns>
        public ViewData GetCreateOrganizationDialog(RiaSession session,
                                                    object contextEntity,
                                                    IEnumerable<ViewData> inputViewDatas,
                                                    IEnumerable<Filter> filter)
        {
            // Example: called with a project as context, the flag is false and the dialog falls
            // back to the administrator's or the topmost organization.
            var createInContextOrganization = (contextEntity is Organization);
            return InternalGetCreateOrganizationDialog(session, contextEntity, createInContextOrganization);
        }

        private ViewData InternalGetCreateOrganizationDialog(RiaSession session, object contextEntity, bool createInContextOrganization)
        {
            // Both flags start from the database user's administrator status; IsAdministrator may
            // be raised below by the organization user.
            DatabaseUser currentDatabaseUser = session.GetDatabaseUser();
            var creationViewData = new CreateOrganizationViewData()
            {
                IsDatabaseAdministrator = currentDatabaseUser.IsAdministrator,
                IsAdministrator = currentDatabaseUser.IsAdministrator
            };

            // All template organizations are listed, whatever their position in the hierarchy or
            // the user's rights.
            IList<Organization> templates = (session.PlatformSpecificSession as NHibernateSession).NHibernateISession
                .CreateCriteria(typeof(Organization))
                .Add(Restrictions.Eq("OrganizationKind", OrganizationKind.TemplateOrganization))
                .List<Organization>();

            // All geographical regions are loaded for the region selector, without filtering.
            IList<GeographicalRegion> geoRegions = session.GetNHibernateSession()
                .CreateCriteria<GeographicalRegion>()
                .List<GeographicalRegion>();

            creationViewData.OrganizationTemplates = session.QueryViewDataCollection<OrganizationTemplateViewData>(templates, ViewDataDetailLevel.Identifying);
            creationViewData.AllAvailableGeographicalRegions = session.QueryViewDataCollection<GeographicalRegionViewData>(geoRegions, ViewDataDetailLevel.Identifying);

            // The context user is the session user, or else the database user's first organization
            // user; without a database user it stays null.
            User contextUser = currentDatabaseUser != null
                ? (session.GetSessionUserOrDefault() ?? currentDatabaseUser.OrganizationUsers.FirstOrDefault())
                : null;
            // An organization-level administrator gets IsAdministrator and the hierarchical owner
            // id of the organization they administer, which the client can use to limit the
            // choice.
            if (contextUser != null && contextUser.IsAdministrator)
            {
                creationViewData.IsAdministrator = true;
                creationViewData.OrganizationHierarchicalIdWhereUserIsAdmin = contextUser.ParentOrganization.HierarchicalOwnerId;
            }

            // Non-administrators get only templates and regions, with no organization list and no
            // preselected owner.
            if (!creationViewData.IsAdministrator)
            {
                return creationViewData;
            }

            Organization topMostOrganization = UserBoardService.GetTopMostOrganization(session);
            Organization contextOrganization = contextEntity as Organization;
            // The in-context request only takes effect when the context really is an organization;
            // otherwise the topmost organization is offered.
            createInContextOrganization = createInContextOrganization && contextOrganization != null;
            // Only this one root organization is passed in; the filter below decides which
            // organizations are actually available.
            Organization organization = createInContextOrganization ? contextOrganization : topMostOrganization;

            if (organization != null)
            {
                // The filter is built from both the database user and the context user, matching
                // the two administrator levels above.
                var availableOrganizationFilter = BackstageService.GetOrganizationFilterForCreateOfProjectOrOrganization(currentDatabaseUser, contextUser);
                creationViewData.Organizations = session.QueryViewDataCollection<OrganizationViewData>(
                    new Organization[] { organization },
                    ViewDataDetailLevel.Identifying,
                    availableOrganizationFilter
                );

                // The preselection follows the priority in GetEntityIdOfOrganizationToSelect; when
                // no rule applies it stays null.
                creationViewData.SelectedOrganizationId = GetEntityIdOfOrganizationToSelect(
                    session,
                    topMostOrganization,
                    contextOrganization,
                    currentDatabaseUser,
                    contextUser,
                    createInContextOrganization
                );
            }

            return creationViewData;
        }

        /// <summary>
        /// Gets entity id of organization to select in the dialog.
        /// </summary>
        internal static EntityId GetEntityIdOfOrganizationToSelect(RiaSession session,
                                                                   Organization topMostOrganization,
                                                                   Organization contextOrganization,
                                                                   DatabaseUser contextDatabaseUser,
                                                                   User contextUser,
                                                                   bool createInContextOrganization)
        {
            // Stays null when none of the rules apply, and the method then returns null instead of
            // an id.
            Organization selectedOrganization = null;
            // First rule: an explicit in-context request wins over any administrator rights.
            if (contextOrganization != null && createInContextOrganization)
            {
                // Note: even if the user has more permitted organizations, his current organization has priority here:
                selectedOrganization = contextOrganization;
            }
            else if (contextUser != null && contextUser.IsAdministrator)
            {
                // Note: use context user's organization here, since it is safer than getting the organization by its hierarchical id from session:
                selectedOrganization = contextUser.ParentOrganization;
            }
            else if (contextDatabaseUser != null && contextDatabaseUser.IsAdministrator)
            {
                // If the database user is a database administrator, return topmost organization here:
                selectedOrganization = topMostOrganization;
            }

            // The null-conditional returns null rather than throwing when no organization was
            // chosen.
            return selectedOrganization?.GetEntityId(session);
        }

        #endregion

        #region Assertions

        /// <summary>
        /// Asserts that a new organization can be created.
        /// </summary>
        /// <param name="targetOrganization">The organization to create the new in.</param>
        /// <param name="organizationCreationConfig">The organization creation config.</param>
        private void AssertNewOrganizationName(Organization targetOrganization, OrganizationCreationConfig organizationCreationConfig, XmiFileOrganizationInfo xmiFileOrganizationInfo)
        {
            // For migrations the file's name is checked, since that is the name the import keeps;
            // otherwise the name typed into the dialog.
            string organizationName = organizationCreationConfig.IsMigrationFromOtherDatabase
                ? xmiFileOrganizationInfo.Name
                : organizationCreationConfig.Name;

            AssertNewOrganizationName(targetOrganization, organizationName);
        }

        /// <summary>
        /// Asserts that a new organization can be created.
        /// </summary>
        /// <param name="targetOrganization">The organization to create the new in.</param>
        /// <param name="newOrganizationName">The new organization name.</param>
        private void AssertNewOrganizationName(Organization targetOrganization, string newOrganizationName)
        {
            // Only direct children are compared, with exact ordinal string equality: "Sales"
            // collides with an existing "Sales", but not with "sales" or with a grandchild named
            // "Sales".
            if (targetOrganization.ChildOrganizations.Any(cur => cur.Name == newOrganizationName))
            {
                Log.Error($"Organization '{newOrganizationName}' cannot be created in '{targetOrganization.Name}' organization (reason: organization with same name already exists).");
                // The message key carries the new name and the target name, separated by '|', so
                // the client can fill them into the localized text.
                throw new ArgumentException($"_MESSAGE_|CreateOrganizationService_Exceptions_OrganizationNameAlreadyExists|{newOrganizationName}|{targetOrganization.Name}");
            }
        }

        /// <summary>
        /// Asserts whether the user has rights to create a project or organization.
        /// </summary>
        private void AssertUserHasRightToCreateProjectOrOrganization(DatabaseUser currentUser, Organization ownerOrganization)
        {
            // The rights decision lives entirely in CanCreateProjectOrOrganizationIn; this method
            // only turns a false result into an exception.
            if (currentUser.CanCreateProjectOrOrganizationIn(ownerOrganization))
            {
                return;
            }

            // The user's login is appended to the message key so the localized message can name
            // the user.
            throw new Exception("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|" + currentUser.Login);
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// The XMI variant takes names from the file for migrations and from the dialog otherwise.
        /// Its import settings carry only the template flag, with no placeholders or start dates.
        /// </summary>
        private OrganizationCreationInfo InitOrganizationCreationInfo(OrganizationCreationConfig organizationCreationConfig, XmiFileOrganizationInfo xmiFileOrganizationInfo, Organization parentOrganization, Guid parentOrganizationGuid, IDictionary<string, object> organizationToOwnerOrganizationMapping)
        {
            OrganizationCreationInfo organizationCreationInfo = new OrganizationCreationInfo
            {
                IsMigrationFromOtherDatabase = organizationCreationConfig.IsMigrationFromOtherDatabase,
                OrganizationName = organizationCreationConfig.IsMigrationFromOtherDatabase ? xmiFileOrganizationInfo.Name : organizationCreationConfig.Name,
                OrganizationShortName = organizationCreationConfig.IsMigrationFromOtherDatabase ? xmiFileOrganizationInfo.ShortName : organizationCreationConfig.ShortName,
                ParentOrganizationUuid = parentOrganizationGuid,
                TopMostOrganizationId = parentOrganization.GetTopmostOrganization().Id,
                OrganizationToOwnerOrganizationMapping = organizationToOwnerOrganizationMapping,
                CreateOrganizationSettings = new CreateOrgOrProjectImportSettings(organizationCreationConfig.OrganizationKind == OrganizationKind.TemplateOrganization),
            };
            return organizationCreationInfo;
        }
        /// <summary>
        /// The template variant takes the migration flag and names from the dialog and builds full
        /// import settings from the selected template.
        /// </summary>
        private OrganizationCreationInfo InitOrganizationCreationInfo(CreateOrganizationViewData createOrganizationViewData, Organization parentOrganization, Guid parentOrganizationGuid, IDictionary<string, object> organizationToOwnerOrganizationMapping)
        {
            OrganizationCreationInfo organizationCreationInfo = new OrganizationCreationInfo
            {
                IsMigrationFromOtherDatabase = createOrganizationViewData.IsMigrationFromOtherSystem,
                OrganizationName = createOrganizationViewData.Name,
                OrganizationShortName = createOrganizationViewData.ShortName,
                ParentOrganizationUuid = parentOrganizationGuid,
                TopMostOrganizationId = parentOrganization.GetTopmostOrganization().Id,
                OrganizationToOwnerOrganizationMapping = organizationToOwnerOrganizationMapping,
                CreateOrganizationSettings = CreateOrganizationImportSettings(createOrganizationViewData),
            };
            return organizationCreationInfo;
        }

        /// <summary>
        /// The out config is always a new non-null object, even when false is returned, so callers
        /// can rely on it only when the result is true.
        /// </summary>
        private bool TryGetOrganizationCreationConfigFromViewData(RiaSession session, ViewData viewData, out OrganizationCreationConfig organizationCreationConfig)
        {
            organizationCreationConfig = new OrganizationCreationConfig();

            // The pattern match is false for null as well as for any other ViewData type.
            if (viewData is CreateOrganizationViewData createOrganizationViewData)
            {
                InitOrganizationCreationConfigFromCreateOrganizationViewData(organizationCreationConfig, createOrganizationViewData);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the dialog fields one to one; the kind is derived from CreateAsTemplate, so the
        /// config's IsTemplate follows from it.
        /// </summary>
        private void InitOrganizationCreationConfigFromCreateOrganizationViewData(OrganizationCreationConfig organizationCreationConfig, CreateOrganizationViewData createOrganizationViewData)
        {
            organizationCreationConfig.IsMigrationFromOtherDatabase = createOrganizationViewData.IsMigrationFromOtherSystem;
            organizationCreationConfig.Name = createOrganizationViewData.Name;
            organizationCreationConfig.ShortName = createOrganizationViewData.ShortName;
            organizationCreationConfig.XmiFilePath = createOrganizationViewData.XMIFilePath;
            organizationCreationConfig.TargetOrganizationId = createOrganizationViewData.SelectedOrganizationId;
            organizationCreationConfig.GeographicalRegionId = createOrganizationViewData.GeographicalRegionId;
            organizationCreationConfig.OrganizationKind = createOrganizationViewData.CreateAsTemplate ? OrganizationKind.TemplateOrganization : OrganizationKind.Organization;
        }

        /// <summary>
        /// Pins all associated projects to user board in <paramref name="createdOrganization"/>.
        /// </summary>
        private void PinAssociatedProjectsToUserBoardOnMigratedOrganization(RiaSession session, Organization createdOrganization, DatabaseUser currentDatabaseUser)
        {
            // Runs one SQL query for the whole migrated tree instead of one per project.
            IList<long> associatedProjectDatabaseIds = RetrieveDatabaseUserAssociatedProjectsInHierarchy(session.GetNHibernateSession(), createdOrganization, currentDatabaseUser);
            // Nothing is pinned below the organization when the user has no projects in it, or
            // when the query failed and returned an empty list.
            if (associatedProjectDatabaseIds.Count == 0)
            {
                return;
            }

            PinAssociatedProjectsToUserBoardOnMigratedOrganization(session, createdOrganization, currentDatabaseUser, associatedProjectDatabaseIds);
        }

        /// <summary>
        /// Walks the organization tree recursively: child organizations first, then the
        /// organization's own projects.
        /// </summary>
        private void PinAssociatedProjectsToUserBoardOnMigratedOrganization(RiaSession session, Organization createdOrganization, DatabaseUser currentDatabaseUser, IList<long> associatedProjectIds)
        {
            foreach (var organization in createdOrganization.ChildOrganizations)
            {
                PinAssociatedProjectsToUserBoardOnMigratedOrganization(session, organization, currentDatabaseUser, associatedProjectIds);
            }

            foreach (var project in createdOrganization.Projects)
            {
                // Contains on the id list is a linear scan per project; a project is pinned only
                // if its database id was returned by the query.
                if (associatedProjectIds.Contains(project.Id))
                {
                    UserBoardService.PinElementToUserBoard(session, project);
                }
            }
        }

        private IList<long> RetrieveDatabaseUserAssociatedProjectsInHierarchy(ISession session, Organization createdOrganization, DatabaseUser currentDatabaseUser)
        {
            try
            {
                // Appending "%" makes the LIKE a prefix match: an owner id "X" becomes "X%", which
                // matches every element whose hierarchical owner id starts with the created
                // organization's own id.
                var parameters = new
                {
                    hierarchicalOwnerId = createdOrganization.HierarchicalOwnerId + "%",
                    databaseUserId = currentDatabaseUser.Id
                };

                // List<long> expects the DISTINCT ID column to map to long; the result is already
                // made unique by the query.
                var associatedProjecDatabaseIds = session.CreateSQLQuery(Query_DatabaseUserAssignedProjectsInHierarchy)
                     .SetParameter("hierarchicalOwnerId", parameters.hierarchicalOwnerId)
                     .SetParameter("databaseUserId", parameters.databaseUserId)
                     .List<long>()
                     ;

                return associatedProjecDatabaseIds;
            }
            catch
            {
                // Any failure, such as a SQL error or a type mismatch, gives an empty list, so the
                // migration still ends normally with only the organization pinned.
                return new List<long>();
            }
        }

        #endregion
    }
}

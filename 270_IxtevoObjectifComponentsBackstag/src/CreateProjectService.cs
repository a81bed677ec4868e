/*
 * Creates projects for the backstage UI, either by cloning a template (a live template project or
 * one of its revisions) or by importing an encrypted XMI file, and builds the data for the
 * create-project dialog. Cloning first exports the source into an encrypted temp file and then
 * imports that file through the same file-based import path that XMI uploads use, applying
 * placeholder, property and start-date settings from the template's configuration. Before any
 * import, checks run on the owner organization, the user's rights and name uniqueness; XMI imports
 * also check product compatibility and migration rules. After import, project kind, short name,
 * delete protection, the value-stream link and, for template clones, project-admin membership are
 * adjusted, and the new project is returned as view data.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{    
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;

    using NHibernate;
    using NHibernate.Criterion;

    using log4net;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Helper;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Import;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.RiaFilter;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

    /// <summary>
    /// Model service whose operations are selected by a string operation id in ExecuteCommand; it
    /// holds no per-call state, so all data flows through the session and the view data passed in.
    /// </summary>
    public class CreateProjectService : IModelService
    {
        /// <summary>
        /// Shared log4net logger used for progress messages and for the reasons a creation is
        /// refused.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(CreateProjectService));

        /// <summary>
        /// The two product-name constants are compared only in AssertXmiFileProductCompatibility,
        /// to refuse one direction of cross-product import.
        /// </summary>
        private const string objectiFRMProductName = "objectiF RM";
        private const string objectiFRPMProductName = "objectiF RPM";

        /// <summary>
        /// 131072 bytes equals 128 × 1024, a 128 KiB buffer size.
        /// </summary>
        private const int FS_BUFFERSIZE = 131072;

        #region 

        /// <summary>
        /// Maps the operation id to a handler by exact, case-sensitive string comparison and passes
        /// every argument through unchanged; any other id throws, so a new operation needs a branch
        /// here as well as a method.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData res = null;
            if (operationId == "CreateProjectFromTemplate")
            {
                res = this.CreateProjectFromTemplate(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateProjectFromXmi") 
            {
                res = this.CreateProjectFromXmi(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LoadProjectConfiguration")
            {
                res = this.LoadProjectConfiguration(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetCreateProjectDialogInContextOrganization")
            {
                res = this.GetCreateProjectDialogInContextOrganization(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetCreateProjectDialog")
            {
                res = this.GetCreateProjectDialog(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            
            return res;
        }

        #endregion

        /// <summary>
        /// Clones the selected template into a new project under the organization chosen in the
        /// dialog. The steps are: validate, export the source to an encrypted temp file, re-import
        /// it with the template's configuration, then adjust the imported project and its admin
        /// user.
        /// </summary>
        public ViewData CreateProjectFromTemplate(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Log.Info("Create Project (from template): started.");

            // Only the first input view data is used; First throws on an empty sequence and the
            // cast throws if that item is not a CreateProjectViewData.
            CreateProjectViewData viewData = (CreateProjectViewData)inputViewDatas.First();
            DatabaseUser user = session.GetDatabaseUser();
            // A disabled user is refused before any query or file work is done.
            if (user.IsDisabled)
            {
                throw new System.InvalidOperationException();
            }

            CreateRevisionExtendedSessionData createRevisionExtendedSessionData = null;
            // The flag is true when the session already carries revision-creation data; the same
            // object is written back after the import, so the session ends with the value it
            // started with.
            bool suppressRevisions = session.TryGetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out createRevisionExtendedSessionData);

            EntitiesExportImport exportImport = new EntitiesExportImport();

            // The template id's Id string must be a decimal number, for example "42" becomes 42L;
            // a non-numeric id throws FormatException from long.Parse.
            object systemId = ConvertToNHibernateId(viewData.SelectedTemplateId.Id);
            object projectId = null;

            // True only when the selected id's entity type name equals Project's full type name;
            // the value is handed to the project export.
            bool isProject = viewData.SelectedTemplateId.EntityTypeId == typeof(Project).FullName;
            
            long? sourceOrganizationRevisionPointId = null;

            Organization topmostOrganization = null;
         
            Organization projectOwnerTemporarily = null;

            // A target organization is required; the message string carries a resource key behind
            // the "_MESSAGE_|" prefix.
            if (viewData.SelectedOrganizationId == null)
            {
                throw new ArgumentException("_MESSAGE_|CreateSystemService_Exceptions_NoValidOwnerOrganization");
            }

            projectOwnerTemporarily = session.QueryEntity<Organization>(viewData.SelectedOrganizationId);
    
            ValueStream containerValueStream = null;
            if (viewData.ContainerValueStreamId != null)
            {
                containerValueStream = session.QueryEntity<ValueStream>(viewData.ContainerValueStreamId);
            }

            // Both checks run before the temp file is created, so a duplicate name or missing
            // rights stops the call without touching the file system.
            this.AssertNewProjectName(projectOwnerTemporarily, viewData.Name);
            this.AssertUserCanCreateProjectOrOrganization(session, projectOwnerTemporarily);

            // Path.GetTempFileName creates an empty file and returns its path; that one path is
            // first the export target and then the import source.
            string tempFileName = Path.GetTempFileName();

            Project projectCloned;

            Guid sourceTemplateUuid = Guid.Empty;

            // Maps the template's UUID string to the organization chosen by the user, so the
            // imported copy is attached there rather than to the organization that owns the
            // template.
            IDictionary<string, object> templateToOrganizationMapping = new Dictionary<string, object>();

            // A RevisionEntityId selects a historical template revision; any other id selects the
            // current state of a live template project.
            if (viewData.SelectedTemplateId is RevisionEntityId)
            {
                ProjectRevision selectedProjectRevision = session.QueryEntity<ProjectRevision>(viewData.SelectedTemplateId);

                sourceTemplateUuid = selectedProjectRevision.Uuid;

                // The owner UUID comes from the revision data, while the topmost organization is
                // looked up by UUID among current organizations; if no current organization
                // matches, projectId stays null.
                Guid ownerOrganizationUuid = selectedProjectRevision.ParentOrganization.Uuid;
                OrganizationRevision topmostOrganizationRevision = GetTopmostOrganizationRevision(selectedProjectRevision);
                topmostOrganization = session.QueryElement<Organization>(topmostOrganizationRevision.Uuid);
                if (topmostOrganization != null)
                {
                    // projectId receives the topmost organization's id and is later passed as the
                    // topmost-organization id for the import.
                    projectId = topmostOrganization.Id;
                }

                // Writes the revision as encrypted XMI into the temp file; this must finish before
                // the import reads the same file.
                ExportProjectRevision(session, selectedProjectRevision, tempFileName);

                templateToOrganizationMapping.Add(selectedProjectRevision.Uuid.ToString(), projectOwnerTemporarily);

                projectCloned = CreateProjectFromTemplate(viewData, sourceTemplateUuid, tempFileName, ownerOrganizationUuid, projectId, templateToOrganizationMapping, exportImport, session);
                
             
                // Records which revision point of the template the project was cloned from; the
                // live-project branch leaves this unset.
                projectCloned.SourceTemplateRevisionPointId = selectedProjectRevision.ProjectRevisionPointId;
            }
            else
            {
                Project selectedProject = session.QueryEntity<Project>(viewData.SelectedTemplateId);

                sourceTemplateUuid = selectedProject.Uuid;

                Organization topmostOrganizationOfSourceProject = selectedProject.GetTopmostOrganization();
                if (topmostOrganizationOfSourceProject != null)
                {
                    projectId = topmostOrganizationOfSourceProject.Id;
                }

                // Exports the live project's current state, keyed by the parsed systemId and its
                // topmost organization id, into the encrypted temp file.
                ExportProjectToFile(session, tempFileName, systemId, projectId, isProject, exportImport);

                Guid ownerOrganizationUuid = selectedProject.ParentOrganization.Uuid;

                templateToOrganizationMapping.Add(selectedProject.Uuid.ToString(), projectOwnerTemporarily);

                projectCloned = CreateProjectFromTemplate(viewData, sourceTemplateUuid, tempFileName, ownerOrganizationUuid, projectId, templateToOrganizationMapping, exportImport, session);
            }

            // Neither branch yields a project when the import's returned id does not load, so this
            // guards the property updates below.
            if (projectCloned == null)
            {
                throw new Exception("Couldn't create project.");
            }

            // The kind comes from the dialog's CreateAsTemplate flag, overriding whatever kind the
            // imported XMI carried.
            projectCloned.ProjectKind = viewData.CreateAsTemplate ? ProjectKind.TemplateProject
                                                                : ProjectKind.Project;
            projectCloned.ShortName = viewData.ShortName;
            projectCloned.SourceTemplateUuid = sourceTemplateUuid;
            // Every new copy starts with delete protection enabled, even if the template had it
            // disabled.
            projectCloned.DeleteProtectionDisabled = false;
            if (projectCloned.ProjectKind == ProjectKind.Project)
            {
                // Ordinary projects drop the wizard configuration; a copy created as a template
                // keeps it so it can be cloned again later.
                projectCloned.ProjectWizardConfiguration = null;                                                                
            }

            // Remove if revision of value stream creation is fixed
            if (containerValueStream != null && containerValueStream.ValueStreamProject == null)
            {
                containerValueStream.ValueStreamProject = projectCloned;
            }

            // Also this is a workaround for an issue with revision and creation of project;
            User userOfValueStream = user.OrganizationUsers.FirstOrDefault();
            // Only for ordinary projects: the first organization user of the calling database user
            // is made project administrator, either through a new project user or by updating the
            // existing one.
            if (projectCloned.ProjectKind == ProjectKind.Project && 
                    userOfValueStream != null)
            {
                ProjectUser projectUser = userOfValueStream.GetProjectUser(projectCloned);
                if (projectUser == null)
                {
                    UserService.CreateProjectUser(session, projectCloned, userOfValueStream, true);
                }
                else
                {
                    // A disabled existing project user is re-enabled and activated before being
                    // given admin rights; an enabled one only gets the admin flag.
                    if (projectUser.IsDisabled)
                    {
                        projectUser.IsDisabled = false;
                        projectUser.IsActive = true;
                    }

                    projectUser.IsProjectAdministrator = true;
                    session.SaveOrUpdate(projectUser);
                }
            }

            //Reset revision suppressing if necessary
            if (suppressRevisions)
            {
                // Puts back the revision-creation session data captured before the import, using
                // the same key.
                session.SetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, createRevisionExtendedSessionData);
            }

            // Only reached once the project exists and has been adjusted; the encrypted temp copy
            // is removed.
            File.Delete(tempFileName);

            Log.Info("Create Project: create project view data.");

            // The response is the view data of the created project, not the dialog's input view
            // data.
            var result = ViewDataServiceFactory.QueryViewData<ImportedSystemViewData>(session, projectCloned);
            Log.Info("Create Project: create project view data... finished.");

            Log.Info("Create Project (from template): finished.");

            return result;
        }

        #region Export Methods

        /// <summary>
        /// Exports a single project revision as encrypted XMI. The element list holds just the
        /// revision's type and id, the project list holds just its project id, and the export runs
        /// context-independent at the revision's own revision point.
        /// </summary>
        public static void ExportProjectRevision(RiaSession session, ProjectRevision projectRevisionToExport, string tempFileName)
        {
            NHibernate.ISession nHibernateSession = RiaSessionExtensions.GetNHibernateSession(session);

            List<Tuple<Type, object>> elementServices = new List<Tuple<Type, object>>();
            elementServices.Add(new Tuple<Type, object>(typeof(ProjectRevision), projectRevisionToExport.Id));

            IList<long> projectIds = new List<long>();

            ExportContextKind exportContextKind = ExportContextKind.ContextIndependent;

            // The revision's topmost organization revision anchors the export of the organization
            // context.
            long topmostOrganizationRevisionId = GetTopmostOrganizationRevision(projectRevisionToExport).Id;
            projectIds.Add(projectRevisionToExport.ProjectId);

            // The using block disposes the encrypting stream before returning, so the file is
            // complete when the caller opens it for import.
            using (var fileStream = new ExportImportEncryptedStream(tempFileName, ExportImportEncryptedStream.TransformType.Encrypt))
            {
                EntityRevisionsExport entityRevisionsExport = new EntityRevisionsExport();
                entityRevisionsExport.ExportEntityAsXmi(nHibernateSession, topmostOrganizationRevisionId, projectIds, fileStream, elementServices, projectRevisionToExport.ProjectRevisionPointId, ExportType.Default, exportContextKind);
            }
        }

        /// <summary>
        /// Walks ParentOrganization links up from the revision's own parent. For example, a
        /// revision under C, where C's parent is B and B has no parent, returns B; a revision
        /// without a parent organization returns null.
        /// </summary>
        public static OrganizationRevision GetTopmostOrganizationRevision(ProjectRevision entityRevision)
        {
            OrganizationRevision topmostOrganizationRevision = entityRevision.ParentOrganization;
            if (topmostOrganizationRevision != null)
            {
                while (topmostOrganizationRevision.ParentOrganization != null)
                {
                    topmostOrganizationRevision = topmostOrganizationRevision.ParentOrganization;
                }
            }

            return topmostOrganizationRevision;
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Template ids from the view data are numeric strings, and the live-project export expects
        /// a long key.
        /// </summary>
        private static long ConvertToNHibernateId(string id)
        {
            return long.Parse(id);
        }

        /// <summary>
        /// Builds the import settings from the configuration of the selected template or template
        /// revision, then creates the project from the exported file.
        /// </summary>
        private static Project CreateProjectFromTemplate(CreateProjectViewData inputViewData,
                                                Guid sourceTemplateUuid,
                                                string fileName,
                                                Guid organizationUuid,
                                                object topmostOrganizationId,
                                                IDictionary<string, object> templateToOrganizationMapping,
                                                EntitiesExportImport exportImport,
                                                RiaSession session)
        {
            // Looks for the selected id among top-level templates, comparing ids without regard to
            // version; a revision id is not found here and falls to the else branch.
            var selectedTemplate = inputViewData.ProjectTemplates.Items.FirstOrDefault(pt => pt.EntityId.EqualsIgnoreVersion(inputViewData.SelectedTemplateId));
            // The settings carry whether the result is to be a template; placeholders, properties
            // and start dates are added only when the template has a configuration.
            var createProjectSettings = new CreateOrgOrProjectImportSettings(inputViewData.CreateAsTemplate);
            if (selectedTemplate != null)
            {
                if (selectedTemplate.HasConfiguration)
                {
                    InitPropertyPlaceholders(selectedTemplate.PropertyPlaceholders.Items, createProjectSettings);
                    InitPlaceholders(selectedTemplate.Placeholders.Items, createProjectSettings);
                    if (selectedTemplate.RequestStartDate)
                    {
                        // The start date is keyed by the source template UUID so the import can
                        // find it for that project.
                        InitStartDate(sourceTemplateUuid, selectedTemplate.StartDate, createProjectSettings);
                    }
                }
            }
            else
            {
                // Flattens the revisions of all listed templates and takes the first one whose id
                // matches the selected id.
                var selectedTemplateRevision = inputViewData.ProjectTemplates.Items
                    .SelectMany(pt => pt.ProjectTemplateRevisions.Items)
                    .FirstOrDefault(ptr => ptr.EntityId.EqualsIgnoreVersion(inputViewData.SelectedTemplateId));
                // The null-conditional compare is false both when no revision matched and when it
                // has no configuration; the import then runs with default settings.
                if (selectedTemplateRevision?.HasConfiguration == true)
                {
                    InitPropertyPlaceholders(selectedTemplateRevision.PropertyPlaceholders.Items, createProjectSettings);
                    InitPlaceholders(selectedTemplateRevision.Placeholders.Items, createProjectSettings);
                    if (selectedTemplateRevision.RequestStartDate)
                    {
                        InitStartDate(sourceTemplateUuid, selectedTemplateRevision.StartDate, createProjectSettings);
                    }
                }
            }

            // The name and short name typed in the dialog override those in the file; the owner
            // UUID and mapping tell the import where the project belongs.
            var projectCreationInfo = new ProjectCreationInfo
            {
                ProjectName = inputViewData.Name,
                ProjectShortName = inputViewData.ShortName,
                OrganizationUuid = organizationUuid,
                TopMostOrganizationId = topmostOrganizationId,
                ProjectToOwnerOrganizationMapping = templateToOrganizationMapping,
                CreateProjectSettings = createProjectSettings
            };

            return CreateProjectFromFile(session, projectCreationInfo, fileName, exportImport);
        }

        /// <summary>
        /// Opens the file with a decrypting stream and runs the XMI import with a callback that
        /// applies placeholder names to the new project, then loads the project by the returned id.
        /// The finally block closes the stream even when the import throws.
        /// </summary>
        private static Project CreateProjectFromFile(RiaSession session, ProjectCreationInfo projectCreationInfo, string fileName, EntitiesExportImport exportImport)
        {
            var fileStream = new ExportImportEncryptedStream(fileName, ExportImportEncryptedStream.TransformType.Decrypt);
            try
            {
                var action = new Action<RiaSession, Project, CreateOrgOrProjectImportSettings>(ImportUpdateNameHelper.ApplyProjectPlaceholderName);
                object projectId = exportImport.CreateProjectFromXmiStream(session, fileStream, projectCreationInfo, action);
                return session.Get<Project>(projectId);
            }
            finally
            {
                fileStream.Close();
            }
        }

        /// <summary>
        /// Imports a project from an uploaded or cloud-storage XMI file into a target organization.
        /// The file is read twice: once to scan its header info for validation, and once for the
        /// actual import.
        /// </summary>
        public ViewData CreateProjectFromXmi(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Log.Info("Create Project (from sxmi): started.");

            ProjectCreationConfig projectCreationConfig;
            // Accepts either a CreateProjectViewData or an
            // AvailableProjectFromCloudStorageViewData; any other type, or no input at all
            // (FirstOrDefault yields null), ends in an exception.
            if (!this.TryGetProjectCreationConfigFromViewData(session, inputViewDatas.FirstOrDefault(), out projectCreationConfig))
            {
                throw new Exception("Couldn't create project.");
            }

            bool suppressRevisions = session.TryGetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out CreateRevisionExtendedSessionData createRevisionExtendedSessionData);

            XmiFileProjectInfo xmiFileProjectInfo = new XmiFileProjectInfo();
            // The scan fills only project header info (UUID, names, owner UUID, export product),
            // which the checks and the creation info below need before the full import starts.
            using (var fileStream = new ExportImportEncryptedStream(projectCreationConfig.XmiFilePath, ExportImportEncryptedStream.TransformType.Decrypt))
            {
                EntitiesExportImport.ScanXmiForFullProject(fileStream, ref xmiFileProjectInfo);
            }

            // A null target organization is rejected by AssertCanCreateProjectFromXmi, which must
            // run before any member of it is used.
            Organization targetOrganization = session.QueryEntity<Organization>(projectCreationConfig.TargetOrganizationId);
            ValueStream containerValueStream = projectCreationConfig.ContainerValueStreamId != null ? session.QueryEntity<ValueStream>(projectCreationConfig.ContainerValueStreamId) : null;
            this.AssertCanCreateProjectFromXmi(session, targetOrganization, projectCreationConfig, xmiFileProjectInfo);

            // The export/import helper is constructed with true only for common-library projects.
            var exportImport = new EntitiesExportImport(projectCreationConfig.ProjectKind == ProjectKind.CommonLibrary);
            // Keyed by the project UUID read from the file, so the import attaches that project to
            // the target organization.
            var projectToOwnerOrganizationMapping = new Dictionary<string, object>
            {
                { xmiFileProjectInfo.Uuid, targetOrganization }
            };

            // For a migration the name and short name come from the file, otherwise from the
            // config; Guid.Parse throws if the file's owner UUID is not a valid GUID.
            ProjectCreationInfo projectCreationInfo = new ProjectCreationInfo
            {
                IsMigrationFromOtherDatabase = projectCreationConfig.IsMigrationFromOtherDatabase,
                ProjectName = projectCreationConfig.IsMigrationFromOtherDatabase ? xmiFileProjectInfo.Name : projectCreationConfig.Name,
                ProjectShortName = projectCreationConfig.IsMigrationFromOtherDatabase ? xmiFileProjectInfo.ShortName : projectCreationConfig.ShortName,
                OrganizationUuid = Guid.Parse(xmiFileProjectInfo.OwnerUuid),
                TopMostOrganizationId = targetOrganization.GetTopmostOrganization().Id,
                ProjectToOwnerOrganizationMapping = projectToOwnerOrganizationMapping,
                CreateProjectSettings = new CreateOrgOrProjectImportSettings(projectCreationConfig.ProjectKind == ProjectKind.TemplateProject)
            };
            Project projectCreated = CreateProjectFromFile(session, projectCreationInfo, projectCreationConfig.XmiFilePath, exportImport);

            if (projectCreated == null)
            {
                throw new Exception("Couldn't create project.");
            }

            // Must run after a successful import because it sets properties on the created entity.
            UpdateProjectAfterCreationFromFile(projectCreated, containerValueStream, projectCreationConfig);

            //Reset revision suppressing if necessary
            if (suppressRevisions)
            {
                session.SetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, createRevisionExtendedSessionData);
            }

            // Removes the source XMI file from the server path once it has been imported.
            File.Delete(projectCreationConfig.XmiFilePath);

            Log.Info("Create Project: create project view data.");

            // Like the template path, the response is the created project's view data.
            var result = ViewDataServiceFactory.QueryViewData<ImportedSystemViewData>(session, projectCreated);
            
            Log.Info("Create Project: create project view data... finished.");
            Log.Info("Create Project (from sxmi): finished.");

            return result;
        }

        /// <summary>
        /// Links the project to the container value stream if that stream has none, then, unless
        /// this is a migration, applies kind, delete protection and short name from the config.
        /// </summary>
        private static void UpdateProjectAfterCreationFromFile(Project project, ValueStream containerValueStream, ProjectCreationConfig projectCreationConfig)
        {
            if (containerValueStream != null && containerValueStream.ValueStreamProject == null)
            {
                containerValueStream.ValueStreamProject = project;
            }

            if (projectCreationConfig.IsMigrationFromOtherDatabase)
            {
                // The basic project data (name, short name, kind) comes from the project cache file, no need to override it.
                return;
            }

            project.ProjectKind = projectCreationConfig.ProjectKind;
            project.DeleteProtectionDisabled = false;

            // An empty or null short name keeps the imported one; for example, the cloud-storage
            // path sets ShortName to null, so the file's short name stays.
            if (!string.IsNullOrEmpty(projectCreationConfig.ShortName))
            {
                project.ShortName = projectCreationConfig.ShortName;
            }
        }

        /// <summary>
        /// Exports a live project into an encrypted XMI file with revisions disabled, replication
        /// point -1 and a full rather than selection export; the stream is closed in finally so the
        /// file is released before the import reopens it.
        /// </summary>
        private static void ExportProjectToFile(RiaSession session, string fileName, object systemId, object topmostOrganizationId, bool isProject, EntitiesExportImport exportImport)
        {
            var fileStream = new ExportImportEncryptedStream(fileName, ExportImportEncryptedStream.TransformType.Encrypt);
            try
            {
                exportImport.ExportProjectAsXmi(session, systemId, topmostOrganizationId, fileStream, revisionsEnabled: false, replicationPointId: -1, isSelectionExport: false);
            }
            finally
            {
                fileStream.Close();
            }
        }

        public ViewData LoadProjectConfiguration(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Always asks for the dialog rooted at the context organization, if the context entity is
        /// one.
        /// </summary>
        public ViewData GetCreateProjectDialogInContextOrganization(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return this.InternalGetCreateProjectDialog(session, contextEntity, inputViewDatas, filter, true);
        }

        /// <summary>
        /// Roots the dialog at the context organization only when the context entity is an
        /// Organization.
        /// </summary>
        public ViewData GetCreateProjectDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var createInContextOrganization = contextEntity is Organization;

            return this.InternalGetCreateProjectDialog(session, contextEntity, inputViewDatas, filter, createInContextOrganization);
        }

        /// <summary>
        /// Builds the create-project dialog: every caller gets the list of template projects, while
        /// administrators also get an organization tree and a preselected owner.
        /// </summary>
        public ViewData InternalGetCreateProjectDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter, bool createInContextOrganization)
        {
            CreateProjectViewData viewData = ViewDataServiceFactory.QueryViewData<CreateProjectViewData>(session, null);

            // Criteria for template projects that are not marked deleted; the list is then
            // narrowed by the caller's filters.
            ICriteria projectListCriteria = (session.PlatformSpecificSession as NHibernateSession)
                .NHibernateISession.CreateCriteria(typeof(Project))
                .Add(Restrictions.Eq("IsDeleted", false))
                .Add(Restrictions.Eq("ProjectKind", ProjectKind.TemplateProject));
            // The "*" argument and the caller's filters go to FilterService, which picks which
            // templates are shown.
            IEnumerable<Project> projectsToBeShown = FilterService.GetItems(session, projectListCriteria.List<Project>(), "*", filter);
            ViewDataCollection<ProjectTemplateViewData> templates = ViewDataServiceFactory.QueryViewDataCollection<ProjectTemplateViewData>(session, projectsToBeShown, ViewDataTypeEnum.None, filter);
            viewData.ProjectTemplates = templates;            

            // Without a database user the dialog carries only the template list, with no
            // organizations and no selection.
            DatabaseUser databaseUser = session.GetDatabaseUser();
            if (databaseUser == null)
            {
                return viewData;
            }

            // Both flags start from the database user's administrator flag; IsAdministrator may
            // still be raised by the organization user below.
            viewData.IsAdministrator = databaseUser.IsAdministrator;
            viewData.IsDatabaseAdministrator = databaseUser.IsAdministrator;

            // Prefers the session's own user and falls back to the first organization user of the
            // database user.
            User user = session.GetSessionUserOrDefault() ?? databaseUser.OrganizationUsers.FirstOrDefault();
            if (user != null && user.IsAdministrator)
            {
                viewData.IsAdministrator = true;
                // Records the hierarchical owner id of the organization in which this user is an
                // administrator.
                viewData.OrganizationHierarchicalIdWhereUserIsAdmin = user.ParentOrganization.HierarchicalOwnerId;
            }

            // Non-administrators stop here, so their dialog has no organization list and no
            // selection.
            if (!viewData.IsAdministrator)
            {
                return viewData;
            }

            Organization topMostOrganization = UserBoardService.GetTopMostOrganization(session);

            Organization parentOrganizationOrDefault = contextEntity as Organization;
            // The context organization becomes the root only when it was requested and the context
            // entity really is an Organization; otherwise the topmost organization is the root.
            createInContextOrganization = createInContextOrganization && (parentOrganizationOrDefault != null);
            Organization rootOrganization = createInContextOrganization ? parentOrganizationOrDefault : topMostOrganization;
            
            if (rootOrganization != null)
            {
                // The organization view data is built for the single root, filtered to the
                // organizations this user may create in, and the id to preselect is chosen by
                // CreateOrganizationService.
                List<Filter> organizationFilter = BackstageService.GetOrganizationFilterForCreateOfProjectOrOrganization(databaseUser, user);
                viewData.Organizations = ViewDataServiceFactory.QueryViewDataCollection<OrganizationViewData>(session, new Organization[] { rootOrganization }, ViewDataTypeEnum.None, organizationFilter);
                viewData.SelectedOrganizationId = CreateOrganizationService.GetEntityIdOfOrganizationToSelect(session, topMostOrganization, parentOrganizationOrDefault, databaseUser, user, createInContextOrganization);
            }

            return viewData;
        }

        #endregion

        #region implementation 

        /// <summary>
        /// Adds each property placeholder whose name is not yet present; the first entry for a name
        /// wins, and placeholders with an unsupported type are left out.
        /// </summary>
        internal static void InitPropertyPlaceholders(List<ConfigurationPropertyViewData> propertyPlaceholders, CreateOrgOrProjectImportSettings projectImportSettings)
        {
            foreach (ConfigurationPropertyViewData propertyPlaceholder in propertyPlaceholders)
            {
                if (projectImportSettings.Properties.ContainsKey(propertyPlaceholder.Name))
                {
                    continue;
                }

                CreateOrgOrProjectConfigurationPropertySetting propertyPlaceholderSetting;
                if (TryInitPropertyPlaceholderSettings(propertyPlaceholder, out propertyPlaceholderSetting))
                {
                    projectImportSettings.Properties[propertyPlaceholder.Name] = propertyPlaceholderSetting;
                }
            }
        }

        /// <summary>
        /// Adds a replacement-name setting for each placeholder name not yet present; the
        /// ContainsKey guard keeps Add from meeting a duplicate name.
        /// </summary>
        internal static void InitPlaceholders(List<ConfigurationPlaceholderViewData> placeholders, CreateOrgOrProjectImportSettings projectImportSettings)
        {
            foreach (ConfigurationPlaceholderViewData placeholder in placeholders)
            {
                if (projectImportSettings.Placeholders.ContainsKey(placeholder.Name))
                {
                    continue;
                }

                CreateOrgOrProjectPlaceholderSetting placeholderSetting = new CreateOrgOrProjectPlaceholderSetting(placeholder.ReplacementName, placeholder.ContextOrganizationsOrProjects);
                projectImportSettings.Placeholders.Add(placeholder.Name, placeholderSetting);
            }
        }

        /// <summary>
        /// Stores the requested start date under the source template's UUID.
        /// </summary>
        private static void InitStartDate(Guid sourceTemplateUuid, DateTime startDate, CreateOrgOrProjectImportSettings projectImportSettings)
        {
            projectImportSettings.ProjectStartDates.Add(sourceTemplateUuid, startDate);
        }

        /// <summary>
        /// Runs the XMI checks in order: target organization present, user rights, product
        /// compatibility, name uniqueness, then the migration rules, so a missing organization
        /// fails before any of its members are read.
        /// </summary>
        private void AssertCanCreateProjectFromXmi(RiaSession riaSession, Organization targetOrganization, ProjectCreationConfig projectCreationConfig, XmiFileProjectInfo xmiFileProjectInfo)
        {
            if (targetOrganization == null)
            {
                throw new ArgumentException("_MESSAGE_|CreateSystemService_Exceptions_NoValidOwnerOrganization");
            }

            this.AssertUserCanCreateProjectOrOrganization(riaSession, targetOrganization);
            this.AssertXmiFileProductCompatibility(xmiFileProjectInfo);
            this.AssertNewProjectName(targetOrganization, projectCreationConfig, xmiFileProjectInfo);
            this.AssertCanMigrateFromOtherDatabase(riaSession, targetOrganization, projectCreationConfig, xmiFileProjectInfo);
        }

        /// <summary>
        /// Migration-only checks: product schema version, context UUID and project kind must suit
        /// the target organization.
        /// </summary>
        private void AssertCanMigrateFromOtherDatabase(RiaSession riaSession, Organization targetOrganization, ProjectCreationConfig projectCreationConfig, XmiFileProjectInfo xmiFileProjectInfo)
        {
            if (!projectCreationConfig.IsMigrationFromOtherDatabase)
            {
                return;
            }

            MigrationAssertionService.AssertProductSchemaVersionCompatibilityOnCreateMigration(riaSession, targetOrganization, xmiFileProjectInfo);
            MigrationAssertionService.AssertContextUuidOnCreateMigration(riaSession, targetOrganization, xmiFileProjectInfo);
            MigrationAssertionService.AssertProjectKindOnCreateMigrationProject(targetOrganization, projectCreationConfig, xmiFileProjectInfo);
        }

        /// <summary>
        /// Fails if the organization already has a project with exactly this name (ordinal,
        /// case-sensitive comparison); the thrown message carries the resource key followed by the
        /// name and organization as pipe-separated arguments.
        /// </summary>
        private void AssertNewProjectName(Organization targetOrganization, string newProjectName)
        {
            Project existingProject = targetOrganization.Projects.FirstOrDefault(cur => cur.Name == newProjectName);
            if (existingProject == null)
            {
                return;
            }

            Log.Error($"Project '{newProjectName}' cannot be created in '{targetOrganization.Name}' organization (reason: project with same name already exists).");
            throw new ArgumentException($"_MESSAGE_|CreateSystemService_Exceptions_ProjectNameAlreadyExists|{newProjectName}|{targetOrganization.Name}");
        }

        /// <summary>
        /// Chooses the name the import will use, the file's name for migrations and the configured
        /// name otherwise, so the check matches the ProjectName given to the import.
        /// </summary>
        private void AssertNewProjectName(Organization targetOrganization, ProjectCreationConfig projectCreationConfig, XmiFileProjectInfo xmiFileProjectInfo)
        {
            string newProjectName = projectCreationConfig.IsMigrationFromOtherDatabase ? xmiFileProjectInfo.Name : projectCreationConfig.Name;

            this.AssertNewProjectName(targetOrganization, newProjectName);
        }

        /// <summary>
        /// Asks the database user whether creating in the target organization is allowed; on
        /// refusal the message carries the user's login as its argument.
        /// </summary>
        private void AssertUserCanCreateProjectOrOrganization(RiaSession session, Organization targetOrganization)
        {
            DatabaseUser user = session.GetDatabaseUser();
            if (user.CanCreateProjectOrOrganizationIn(targetOrganization))
            {
                return;
            }

            Log.Error($"User '{user.Login} has not enough rights to create project in '{targetOrganization.Name}' organization.");
            throw new Exception("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|" + user.Login);
        }

        /// <summary>
        /// Refuses only one direction: running as the first product constant while the file was
        /// exported by the second one; every other pairing passes.
        /// </summary>
        private void AssertXmiFileProductCompatibility(XmiFileProjectInfo xmiFileProjectInfo)
        {
            if (ProductExtensions.GetProductName() == objectiFRMProductName && xmiFileProjectInfo.ExportProductName == objectiFRPMProductName)
            {
                throw new Exception("CreateProjectViewModel_MsgBoxMessage_CreationFailed_RPM_to_RM");
            }
        }

        /// <summary>
        /// Copies the dialog input into the creation config; the kind is TemplateProject or
        /// Project, so common-library creation never comes from this path.
        /// </summary>
        private void InitProjectCreationConfigFromCreateProjectViewData(ProjectCreationConfig projectCreationConfig, CreateProjectViewData createProjectViewData)
        {
            projectCreationConfig.IsValueStreamProjectCreation = createProjectViewData.IsValueStreamProjectCreation;
            projectCreationConfig.IsMigrationFromOtherDatabase = createProjectViewData.IsMigrationFromOtherSystem;
            projectCreationConfig.Name = createProjectViewData.Name;
            projectCreationConfig.ShortName = createProjectViewData.ShortName;
            projectCreationConfig.XmiFilePath = createProjectViewData.XMIFilePath;
            projectCreationConfig.TargetOrganizationId = createProjectViewData.SelectedOrganizationId;
            projectCreationConfig.ContainerValueStreamId = createProjectViewData.ContainerValueStreamId;
            projectCreationConfig.ProjectKind = createProjectViewData.CreateAsTemplate ? ProjectKind.TemplateProject : ProjectKind.Project;
        }

        /// <summary>
        /// Configures creation of a cloud-storage project in the topmost organization, found as the
        /// organization with no owner; NHibernate's UniqueResult throws if more than one row
        /// matches.
        /// </summary>
        private void InitProjectCreationConfigFromAvailableProjectFromCloudStorageViewData(ProjectCreationConfig projectCreationConfig, AvailableProjectFromCloudStorageViewData createTemplateFromCloudStorageViewData, RiaSession session)
        {
            NHibernate.ISession nHibernateSession = RiaSessionExtensions.GetNHibernateSession(session);
            Organization topmostOrganization = nHibernateSession.CreateCriteria(typeof(Organization)).Add(Restrictions.IsNull(nameof(Organization.Owner))).UniqueResult<Organization>();

            string newTemplateName = createTemplateFromCloudStorageViewData.Name;
            int count = 1;
            // Appends a counter until the name is free in the topmost organization; for example,
            // with "Plan" and "Plan (1)" taken, the result is "Plan (2)".
            while (topmostOrganization.Projects.Any(p => p.Name == newTemplateName))
            {
                newTemplateName = $"{createTemplateFromCloudStorageViewData.Name} ({count++})";
            }

            projectCreationConfig.Name = newTemplateName;
            projectCreationConfig.ShortName = null;
            projectCreationConfig.XmiFilePath = createTemplateFromCloudStorageViewData.XMIFilePathOnServer;
            projectCreationConfig.ProjectKind = createTemplateFromCloudStorageViewData.ProjectKindToImport;
            // Neither a short name nor a value stream is set, so the imported short name stays and
            // no stream is linked.
            projectCreationConfig.TargetOrganizationId = EntityService.GetEntityId(session, topmostOrganization);

            projectCreationConfig.ContainerValueStreamId = null;
        }

        /// <summary>
        /// Always fills the out config with a new instance; returns false when the view data is of
        /// neither supported type.
        /// </summary>
        private bool TryGetProjectCreationConfigFromViewData(RiaSession session, ViewData viewData, out ProjectCreationConfig projectCreationConfig)
        {
            projectCreationConfig = new ProjectCreationConfig();
            CreateProjectViewData createProjectViewData = viewData as CreateProjectViewData;
            if (createProjectViewData != null)
            {
                InitProjectCreationConfigFromCreateProjectViewData(projectCreationConfig, createProjectViewData);
                return true;
            }

            AvailableProjectFromCloudStorageViewData createTemplateFromCloudStorageViewData = viewData as AvailableProjectFromCloudStorageViewData;
            if (createTemplateFromCloudStorageViewData != null)
            {
                InitProjectCreationConfigFromAvailableProjectFromCloudStorageViewData(projectCreationConfig, createTemplateFromCloudStorageViewData, session);
                return true;
            }

            return false;
        }

        #region Import helper methods

        /// <summary>
        /// Converts one dialog property placeholder into an import setting, copying all five value
        /// fields whatever the type; returns false with a null setting when the type is
        /// unsupported.
        /// </summary>
        public static bool TryInitPropertyPlaceholderSettings(ConfigurationPropertyViewData sourceViewData, out CreateOrgOrProjectConfigurationPropertySetting targetPropertyPlaceholder)
        {
            targetPropertyPlaceholder = null;
            XmiConfigurationPropertyType propertyPlaceholderType;
            if (!TryGetPropertyPlaceholderType(sourceViewData, out propertyPlaceholderType))
            {
                return false;
            }

            targetPropertyPlaceholder = new CreateOrgOrProjectConfigurationPropertySetting(sourceViewData.Name, propertyPlaceholderType, sourceViewData.ContextOrganizationsOrProjects)
            {
                ValueAsBool = sourceViewData.ValueAsBool,
                ValueAsDateTime = sourceViewData.ValueAsDateTime,
                ValueAsDouble = sourceViewData.ValueAsDouble,
                ValueAsLong = sourceViewData.ValueAsLong,
                ValueAsText = sourceViewData.ValueAsText
            };

            return true;
        }

        /// <summary>
        /// Maps the dialog's property type to the XMI property type; large strings count only in
        /// plain-text format, and any other type or format returns false so
        /// InitPropertyPlaceholders skips that placeholder.
        /// </summary>
        private static bool TryGetPropertyPlaceholderType(ConfigurationPropertyViewData sourceViewData, out XmiConfigurationPropertyType propertyPlaceholderType)
        {
            propertyPlaceholderType = default(XmiConfigurationPropertyType);
            switch (sourceViewData.PropertyType)
            {
                case PropertyTypeType.PTT_DATEPROPERTY:
                    propertyPlaceholderType = XmiConfigurationPropertyType.Date;
                    return true;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    propertyPlaceholderType = XmiConfigurationPropertyType.Double;
                    return true;
                case PropertyTypeType.PTT_MULTIDATEPROPERTY:
                    propertyPlaceholderType = XmiConfigurationPropertyType.DateList;
                    return true;
                case PropertyTypeType.PTT_MULTITEXTPROPERTY:
                    propertyPlaceholderType = XmiConfigurationPropertyType.StringList;
                    return true;
                case PropertyTypeType.PTT_MULTIENUMPROPERTY:
                    propertyPlaceholderType = XmiConfigurationPropertyType.EnumList;
                    return true;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    propertyPlaceholderType = XmiConfigurationPropertyType.Enum;
                    return true;
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    propertyPlaceholderType = XmiConfigurationPropertyType.Boolean;
                    return true;
                case PropertyTypeType.PTT_STRINGPROPERTY:
                    propertyPlaceholderType = XmiConfigurationPropertyType.String;
                    return true;
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    if (sourceViewData.LargeTextFormat == LargeTextFormat.PlainText)
                    {
                        propertyPlaceholderType = XmiConfigurationPropertyType.LargeString;
                        return true;
                    }
                    return false;
            }
            return false;
        }

        #endregion

        #endregion

    }
}

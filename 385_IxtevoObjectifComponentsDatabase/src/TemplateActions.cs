/*
 * Imports an encrypted XMI template into a database, either as full database content (ImportXmi)
 * or as one project under the root organization (ImportProjectFromXmi). Both paths find the file
 * with GetTemplateFileInfo, point NHibernateEntityService at the connection string, open a
 * RiaSession with a serializable transaction and log progress through localized message keys. Any
 * failure is logged and rethrown as a new Exception with the localized "not all templates
 * imported" text, with the original as InnerException. The ConnectionInfo overloads only build a
 * pooled connection string and delegate. The project path uses two sessions in a fixed order: the
 * first finds the current Windows user, and the second runs as that user.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Encryption;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
using NHibernate;
using NHibernate.Criterion;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using System.Security.Principal;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Settings;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{
    public static class TemplateActions
	{
		private readonly static ILog _logger = LogManager.GetLogger(typeof(TemplateActions));

        //  Notice internal constants must be duplicated internal those defined
        //  within the component, as availability of namespaces in this place
        //  should be minimized
        /// <summary>
        /// String representation of for identification of component Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService 
        /// </summary>
        private const string ACTIVITY_SERVICE_ID = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";
        /// <summary>
        /// String representation of for identification of component operation MoveProjectsToPresent 
        /// </summary>
        private const string MOVE_PROJECTS_TO_PRESENT_OPERATION_ID = "MoveProjectsToPresent";

		/// <summary>
		/// Imports database from XMI file
		/// </summary>
		/// <param name="connectionInfo">The connection info.</param>
		/// <param name="databaseName">Name of the database.</param>
		/// <param name="templateFileName">Name of the template file.</param>
		/// <exception cref="Exception">
		/// </exception>
		public static void ImportXmi(ConnectionInfo connectionInfo, string databaseName, string templateFileName)
		{
            // GetConnectionString(database) enables pooling (MinPoolSize 2) with a 120 second
            // connect timeout, and sets databaseName as the initial catalog only when it is not
            // empty.
            ImportXmi(connectionInfo.GetConnectionString(databaseName), databaseName, templateFileName);
		}

        /// <summary>
        /// Imports database from XMI file.
        /// </summary>
        /// <param name="connectionString">Specify connection to NHibernateEntityService to selected tables.</param>
        /// <param name="templateFileName">Name of the template file.</param>
        public static void ImportXmi(string connectionString, string databaseName, string templateFileName)
        {
			// Message text is a "_MESSAGE_|key|argument" string resolved by LocalizationManager;
			// because of the "as string" cast, msg becomes null if Localize returns anything other
			// than a string.
			string msg = string.Format("_MESSAGE_|DatabaseInstallDialog_Info_StartImportingDatabaseTemplates|{0}", databaseName);
			msg = LocalizationManager.Instance.Localize(msg, true, false, false) as string;
			_logger.Info(msg);

			FileInfo importFileInfo;
            // A missing template is reported before any database connection is made, with the same
            // localized text as an import failure, so callers get one kind of error for both.
            if (!GetTemplateFileInfo(templateFileName, out importFileInfo))
            {
                var ex = new Exception(string.Format("Templatefile <{0}> not found.", templateFileName));
                string errMsg = string.Format("_MESSAGE_|DatabaseInstaller_Exception_NotAllTemplatesImported");
                errMsg = LocalizationManager.Instance.Localize(errMsg, true, false, false) as string;
				_logger.Error(errMsg, ex);
                throw new Exception(errMsg, ex);
            }

			// The try covers connecting, decrypting, importing and committing, so an error from
			// any of these steps reaches the wrapping catch below.
			try
			{
                NHibernateEntityService svc = new NHibernateEntityService();
			    // The RiaSession below is given no connection string of its own, so this call must
			    // come before the session is created.
			    svc.ConnectToDataBase(new Dictionary<string, string>
			    {
			        {"connection.connection_string", connectionString}
			    });

				using (RiaSession session = new RiaSession(new SessionInfo()))
				{
					// The whole import runs in one serializable transaction; if
					// CreateDatabaseFromXmiStream throws, Commit is never reached.
					session.BeginTransaction(IsolationLevel.Serializable);
					// The stream decrypts the file while it is read, and it is disposed before
					// Commit runs.
					using (ExportImportEncryptedStream sr = new ExportImportEncryptedStream(importFileInfo.FullName, ExportImportEncryptedStream.TransformType.Decrypt))
					{
                    	msg = string.Format("_MESSAGE_|DatabaseInstallDialog_Info_StartImportingTemplateX|{0}", importFileInfo.FullName);
						msg = LocalizationManager.Instance.Localize(msg, true, false, false) as string;
						_logger.Info(msg);

						var entitiesExportImport = new EntitiesExportImport();
						// Every entity read from the stream is created through the same session,
						// so one commit covers the whole import.
						entitiesExportImport.CreateDatabaseFromXmiStream(sr, session);

                        msg = string.Format("_MESSAGE_|DatabaseInstallDialog_Hint_TemplateXSuccessfullyImported|{0}", importFileInfo.FullName);
						msg = LocalizationManager.Instance.Localize(msg, true, false, false) as string;
						_logger.Info(msg);
				    }
					session.Commit();
				}
			}
			catch (Exception ex)
			{
                string errMsg = string.Format("_MESSAGE_|DatabaseInstaller_Exception_NotAllTemplatesImported");
                errMsg = LocalizationManager.Instance.Localize(errMsg, true, false, false) as string;
				_logger.Error(errMsg, ex);
                throw new Exception(errMsg, ex);
			}
            // The final success message is logged only when the try block finished without an
            // exception.
            msg = "_MESSAGE_|DatabaseInstallDialog_Hint_TemplatesSuccessfullyImported";
			msg = LocalizationManager.Instance.Localize(msg, true, false, false) as string;
			_logger.Info(msg);
        }

        /// <summary>
        /// Returns a file info based on the given file path.
        /// If the specified file can't be found the method also tries to combine the specified file name with the templates folder to find the specified file.
        /// </summary>
        /// <param name="templateFileName"> Name of the searched file.</param>
        /// <param name="fileInfo">A file info for the searched file.</param>
        /// <returns>True if the file was found, otherwise false.</returns>
        private static bool GetTemplateFileInfo(string templateFileName, out FileInfo fileInfo)
        {
            // An empty name becomes "*", so the search below matches any .sxmi file in the
            // Templates folder and takes the first one found.
            if (string.IsNullOrEmpty(templateFileName))
            {
                templateFileName = "*";
            }

            fileInfo = new FileInfo(templateFileName);
            // A path is used as given only if it has an extension and exists; "Base" has no
            // extension, so it always goes on to the Templates search.
            if (!string.IsNullOrEmpty(fileInfo.Extension) && fileInfo.Exists)
            {
                return true;
            }

            // The Templates folder sits under the application base directory. The name is used as
            // a search pattern with ".sxmi" added: "Base" becomes "Base.sxmi", and a path such as
            // "Base.xml" that does not exist becomes "Base.xml.sxmi". GetFiles throws
            // DirectoryNotFoundException if the folder is missing.
            DirectoryInfo templatesDirectory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates"));
            fileInfo = templatesDirectory.GetFiles(string.Format("{0}.sxmi", templateFileName)).FirstOrDefault();

            // On false, fileInfo is null.
            return fileInfo != null;
        }

        /// <summary>
        /// Imports project from XMI file
        /// </summary>
        /// <param name="connectionInfo"></param>
        /// <param name="databaseName"></param>
        /// <param name="templateFileName"></param>
        /// <param name="projectName">Optional: Project name</param>
        /// <param name="projectShortName">Optional: Short name of the project.</param>
        /// <param name="projectKind">Optional: ProjektArt.</param>
        /// <param name="moveProjectToPresent">Optional: (Default: true) Move the project to present?</param>
        public static void ImportProjectFromXmi(ConnectionInfo connectionInfo, string databaseName,
            string templateFileName, string projectName, string projectShortName, ProjectKind? projectKind, bool moveProjectToPresent)
        {
			// databaseName is used only to build the connection string; the string overload does
			// not take a database name.
			ImportProjectFromXmi(connectionInfo.GetConnectionString(databaseName), templateFileName, projectName, projectShortName, projectKind, moveProjectToPresent);
        }

        /// <summary>
        /// Imports project from XMI file
        /// </summary>
        /// <param name="connectionString">Specify connection to NHibernateEntityService to selected tables.</param>
        /// <param name="templateFileName"></param>
        /// <param name="projectName">Optional: Project name</param>
        /// <param name="projectShortName">Optional: Short name of the project.</param>
        /// <param name="projectKind">Optional: ProjektArt.</param>
        /// <param name="moveProjectToPresent">Optional: (Default: true) Move the project to present?</param>
        public static void ImportProjectFromXmi(string connectionString, string templateFileName, string projectName, string projectShortName, ProjectKind? projectKind, bool moveProjectToPresent)
        {
            FileInfo importFileInfo;
            // The template is checked before connecting, just as in ImportXmi.
            if (!GetTemplateFileInfo(templateFileName, out importFileInfo))
            {
                var ex = new Exception(string.Format("Templatefile <{0}> not found.", templateFileName));
				string errMsg = string.Format("_MESSAGE_|DatabaseInstaller_Exception_NotAllTemplatesImported");
				errMsg = LocalizationManager.Instance.Localize(errMsg, true, false, false) as string;
                _logger.Error(errMsg, ex);
                throw new Exception(errMsg, ex);
            }

            try
            {
                NHibernateEntityService svc = new NHibernateEntityService();
                svc.ConnectToDataBase(new Dictionary<string, string>
			    {
			        {"connection.connection_string", connectionString}
			    });

                //  Look up the current Windows user in the database
                EntityId dbuId = null;
                // This first session only resolves the entity id of the current Windows user; the
                // id is then used to build the second session.
                using (RiaSession session = new RiaSession(new SessionInfo()))
                {
                    session.BeginTransaction(IsolationLevel.Serializable);
                    if (!EntityService.TryGetEntityId(session, session.GetNHibernateSession().
                        CreateCriteria<DatabaseUser>().
                        Add(Restrictions.Eq("Login", WindowsIdentity.GetCurrent().Name)).List<DatabaseUser>().FirstOrDefault(), out dbuId))
                    {
                        throw new Exception("User not found in database.");
                    }

                    session.Commit();
                }

                //  Create session for generic project manipulations, i.e. Revision etc.
                var sessionInfo = new ObjectifSessionInfo { DatabaseUserEntityId = dbuId };
                // sessionInfo holds the user id found above, so the project is created and changed
                // in the name of that user.
                using (RiaSession session = new RiaSession(sessionInfo))
                {
                    session.BeginTransaction(IsolationLevel.Serializable);
                    // Keeps the revision session data found at the start, so it can be written
                    // back just before Commit.
                    bool hadRevisionUserInfo = session.TryGetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, out CreateRevisionExtendedSessionData revisionSessionData);
                    XmiFileProjectInfo proj = new XmiFileProjectInfo();
                    // First pass over the file: ScanXmiForFullProject only fills proj with project
                    // header data (Uuid, Name, OwnerUuid). CreateProjectFromFile opens the file
                    // again for the actual import.
                    using (ExportImportEncryptedStream sr = new ExportImportEncryptedStream(importFileInfo.FullName, ExportImportEncryptedStream.TransformType.Decrypt))
                    {
                        //  Scan the import file.
                        EntitiesExportImport.ScanXmiForFullProject(sr, ref proj);
                    }

                    // A file whose scan yields no project Uuid is rejected, such as a full
                    // database export.
                    if (string.IsNullOrEmpty(proj.Uuid))
                    {
                        throw new Exception("Template file is not a project export.");
                    }

                    var entitiesExportImport = new EntitiesExportImport(false);
					// The owning organization is the first Organization without a parent, in the
					// order the query returns them.
					Organization owningOrg = session.GetNHibernateSession().CreateCriteria(typeof(Organization))
                        .List<Organization>().FirstOrDefault(org => org.ParentOrganization == null);
                    if (owningOrg == null)
                    {
                        throw new Exception("Owner organization not found.");
                    }

                    // When no name is given, the project keeps the name stored in the template.
                    if (string.IsNullOrEmpty(projectName))
                    {
                        projectName = proj.Name;
                    }

                    // Names are checked for duplicates only among the owning organization's
                    // projects. The message arguments are the template file name and the
                    // organization name.
                    if (owningOrg.Projects.Any(cur => cur.Name == projectName))
					{
                        throw new ArgumentException(
							"_MESSAGE_|CreateSystemService_Exceptions_ProjectNameAlreadyExists|" + 
                            importFileInfo.Name + "|" + 
							owningOrg.Name);
					}

					DatabaseUser currentUser = session.GetDatabaseUser();
                    // Rights are checked for the session's user, who is the Windows user resolved
                    // above.
                    if (!currentUser.CanCreateProjectOrOrganizationIn(owningOrg))
                    {
                        throw new Exception("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|" + currentUser.Login);
                    }

                    // Guid.Parse throws if the template's OwnerUuid is missing or is not a valid
                    // GUID; the outer catch wraps that exception.
                    Guid orgUuid = Guid.Parse(proj.OwnerUuid);
                    // Maps the template project's Uuid to the owning organization, so the imported
                    // project is attached to this organization.
                    IDictionary<string, object> templateOrgMapping = new Dictionary<string, object> { { proj.Uuid, owningOrg } };

                    // The owner Uuid comes from the template, and the topmost organization id
                    // comes from the owning organization in the target database.
                    Project result = CreateProjectFromFile(projectName, projectShortName, importFileInfo, orgUuid, owningOrg.GetTopmostOrganization().Id, templateOrgMapping, entitiesExportImport, session);
                    if (result == null)
                    {
                        throw new Exception("Couldn't create project.");
                    }

                    // A null projectKind falls back to ProjectKind.Tutorial.
                    result.ProjectKind = projectKind.GetValueOrDefault(ProjectKind.Tutorial);
                    // The short name is set again on the loaded project when one was given;
                    // otherwise the project keeps the value set during import.
                    if (!string.IsNullOrEmpty(projectShortName))
                    {
                        result.ShortName = projectShortName;
                    }

                    // An error while moving the project to the present is only logged, so the
                    // imported project is still committed.
                    try
                    {
                        if (moveProjectToPresent)
                        {
                            //CAUTION: The activity component may reside in a standalone assembly in the future
                            session.SessionInfo.ComponentRegistries = RiaService.QueryServerComponents();
                            ModelServiceFactory.ExecuteCommand(session,
                                    ACTIVITY_SERVICE_ID, MOVE_PROJECTS_TO_PRESENT_OPERATION_ID,
                                    result, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>());
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex.Message, ex);
                    }

                    // Writes back the revision session data saved at the start, since the import
                    // and the command above may have changed it.
                    if (hadRevisionUserInfo)
                    {
                        session.SetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, revisionSessionData);
                    }
                    session.Commit();
                }
            }
            catch (Exception ex)
            {
                // Every exception thrown above, such as "User not found in database." or a
                // duplicate project name, ends up here and is replaced by the general localized
                // message, with the original kept as InnerException.
                string errMsg = string.Format("_MESSAGE_|DatabaseInstaller_Exception_NotAllTemplatesImported");
                errMsg = LocalizationManager.Instance.Localize(errMsg, true, false, false) as string;
                _logger.Error(errMsg, ex);
                throw new Exception(errMsg, ex);
            }
            string msg = "_MESSAGE_|DatabaseInstallDialog_Hint_TemplatesSuccessfullyImported";
			msg = LocalizationManager.Instance.Localize(msg, true, false, false) as string;
			_logger.Info(msg);
        }

        /// <summary>
        /// Create a project from an opened knowledge source file
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="projectShortName"></param>
        /// <param name="fileInfo"></param>
        /// <param name="topmostOrganizationId"></param>
        /// <param name="exportImport"></param>
        /// <param name="session"></param>
        /// <returns>A new project with default operations and default timeScaleTypes.</returns>
        private static Project CreateProjectFromFile(string projectName, string projectShortName, FileInfo fileInfo, Guid organizationUuid, object topmostOrganizationId, IDictionary<string, object> templateToOrganizationMapping, EntitiesExportImport exportImport, RiaSession session)
        {
            // A second decrypting stream on the same file; the finally block closes it whether the
            // import succeeds or throws.
            ExportImportEncryptedStream sr = new ExportImportEncryptedStream(fileInfo.FullName, ExportImportEncryptedStream.TransformType.Decrypt);
            try
            {
                Action<RiaSession, Project, CreateOrgOrProjectImportSettings> afterImportAction = null;
                ProjectCreationInfo projectCreationInfo = new ProjectCreationInfo()
                {
                    ProjectName = projectName,
                    ProjectShortName = projectShortName,
                    OrganizationUuid = organizationUuid,
                    TopMostOrganizationId = topmostOrganizationId,
                    ProjectToOwnerOrganizationMapping = templateToOrganizationMapping
                };

                // CreateProjectFromXmiStream returns the new project's id, which is then loaded
                // through the session; the caller treats a null result as failure.
                object idProject = exportImport.CreateProjectFromXmiStream(session, sr, projectCreationInfo, afterImportAction);

                return session.Get<Project>(idProject);
            }
            finally
            {
                sr.Close();
            }
        }

	}

}

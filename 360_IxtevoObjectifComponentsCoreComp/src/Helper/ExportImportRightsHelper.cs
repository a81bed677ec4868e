using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    public class ExportImportRightsHelper
    {
        /// <summary>
        /// Verifies the export import rights for the context referenced by <paramref name="contextEntityToCheck"/>.
        /// This method checks FIRST if the user a) is still assigned to the project or organization and second if he has the required rights for the export/import operation that will be performed.
        /// </summary>
        /// <param name="session">Riasession</param>
        /// <param name="contextEntityToCheck">Current Entity on which the export is started</param>
        /// <param name="necessaryRights">The necessary rights for this operation</param>
        public static void VerifyExportImportRights(RiaSession session, object contextEntityToCheck, ExportImportRights necessaryRights)
        {
            // Non-element inputs, including null, fall back to the session's current context.
            VerifyExportImportRights(session, contextEntityToCheck as IElement ?? session.GetContextOrDefault(), necessaryRights);
        }

        /// <summary>
        /// Verifies the export import rights for the context referenced by <paramref name="contextElement"/>.
        /// This method checks FIRST if the user a) is still assigned to the project or organization and second if he has the required rights for the export/import operation that will be performed.
        /// </summary>
        /// <param name="session">Riasession</param>
        /// <param name="contextElement">Current Entity on which the export is started</param>
        /// <param name="necessaryRights">The necessary rights for this operation</param>
        public static void VerifyExportImportRights(RiaSession session, IElement contextElement, ExportImportRights necessaryRights)
        {
            if (contextElement == null)
            {
                throw new ArgumentNullException(nameof(contextElement));
            }

            var currentUserRights = GetContextRights(session, contextElement);

            // Passing requires at least one of the necessary flags, not all of them; no rights
            // found at all (null) also fails.
            if ((!currentUserRights.HasValue) || ((currentUserRights & necessaryRights) == 0))
            {
                ThrowMissingRightsException(necessaryRights);
            }
        }

        /// <summary>
        /// Indicates if the <paramref name="exportImportRights"/> includes the <paramref name="expectedRightsFlag"/>.
        /// </summary>
        /// <param name="exportImportRights">Instance of <see cref="ExportImportRights"/> that is checked.</param>
        /// <param name="expectedRightsFlag">Flag that should be included in <paramref name="exportImportRights"/>.</param>
        public static bool IncludesValue(ExportImportRights exportImportRights, ExportImportRights expectedRightsFlag)
        {
            // True when any of the given flags is set.
            return (exportImportRights & expectedRightsFlag) > 0;
        }

        /// <summary>
        /// Determines the export import rights for the context referenced by <paramref name="contextElement"/>.
        /// </summary>
        /// <param name="session">Current sessoin</param>
        /// <param name="contextElement">The context where rights should be checked</param>
        /// <returns>ExportImportRights on contextElements. Databaseuser is needed, <c>null</c> will be retrurned otherwise.</returns>
        public static ExportImportRights? GetContextRights(RiaSession session, IElement contextElement)
        {
            ProjectUser projectUser = null;
            User user = null;
            var dbUser = session.GetDatabaseUser();

            // Throws on a missing context rather than returning null.
            var context = contextElement.GetElementContext(session);
            if (context == null)
            {
                throw new ArgumentException("context is not set", nameof(contextElement));
            }

            if (context is Project project)
            {
                projectUser = dbUser.GetProjectUser(project);
                // If the user has no project membership, the user's rights in the parent
                // organisation are used instead.
                user = projectUser != null ? projectUser.User : dbUser.GetUser(project.ParentOrganization);
            }
            else if (context is Organization organization)
            {
                user = dbUser.GetUser(organization);
            }

            // Precedence: project user, then organisation user, then the database user's global
            // rights.
            return projectUser != null ? projectUser.GetExportImportRights() : user != null ? user.GetExportImportRights() : dbUser.ExportImportRights;
        }

        public static void ThrowMissingRightsException(ExportImportRights missingRights)
        {
            // The message is a "_MESSAGE_|key|argument" string that carries the missing rights as
            // the argument.
            throw new Exception($"_MESSAGE_|ExportImportRights_MissingRights|{missingRights}");
        }

        /// <summary>
        /// Indicates whether the databaseuser of the current user providing the specified session
        /// has the required export/import rights for the specified project and whether the project is an actual user project.<br />
        /// At the same time, any of these requirements can be disabled.
        /// </summary>
        /// <param name="session">riasesssion</param>
        /// <param name="contextProject">project which is checked for export rights</param>
        /// <param name="necessaryRights">expected rights</param>
        /// <param name="checkIfProjectIsArchived">This parameter can be used to disable a project archive check. 
        /// Therefore, this function will return <c>true</c> if the project is archived even if the origin user has the required rights.</param>
        /// <param name="checkIfUserCanAccessProject">This parameter can be used to disable a project access check. 
        /// Therefore, this function will return <c>true</c> if the origin user is not assigned to the project even if the origin user has the required rights.
        /// The latter check may cause issue within admin sessions and should therefore be disabled for such operations.</param>
        /// <param name="checkClientRightsDerivedFromContext">The rights derived from the project's context (project user, then organization user, then database user) allow.</param>
        /// <param name="sessionRepositoryIsContext">The session's repository is a context too: the database user's own rights allow.</param>
        /// <returns>
        /// <c>true</c> if the users databaseuser has the specified export/import rights for the specified project, otherwise <c>false</c>.
        /// </returns>
        public static bool HasNecessaryExportImportRights(RiaSession session, Project contextProject, ExportImportRights necessaryRights, bool checkIfProjectIsArchived = false, bool checkIfUserCanAccessProject = false,
            bool checkClientRightsDerivedFromContext = true, bool sessionRepositoryIsContext = false)
        {
            if (contextProject == null)
            {
                throw new ArgumentNullException(nameof(contextProject));
            }

            // The archive check runs before any user lookup, so archived projects fail even for
            // users who hold the rights.
            if (checkIfProjectIsArchived && IsProjectArchived(contextProject))
            {
                return false;
            }

            var dbUser = session.GetDatabaseUser();
            if (dbUser == null)
            {
                return false;
            }

            if (checkIfUserCanAccessProject && !dbUser.CanOpenProject(contextProject))
            {
                return false;
            }

            // As in VerifyExportImportRights, any single matching flag is enough.
            return (checkClientRightsDerivedFromContext && HasNecessaryExportImportRights(session, contextProject, necessaryRights))
                || (sessionRepositoryIsContext && IncludesValue(dbUser.ExportImportRights, necessaryRights));
        }

        private static bool IsProjectArchived(Project project)
        {
            return project.ProjectStatus == ProjectStatusKind.Archived;
        }

        private static bool HasNecessaryExportImportRights(RiaSession session, Project project, ExportImportRights necessaryRights)
        {
            var rights = GetContextRights(session, project);

            if (!rights.HasValue)
            {
                return false;
            }

            return (rights.Value & necessaryRights) > 0;
        }
    }
}

/*
 * Enforces export rights for organizations, projects and the elements they own, throwing
 * InsufficientAccessRightsException when the session's user may not export. Each public check
 * first asks whether the database user is administrator in the context and returns at once if so.
 * Otherwise it throws when administrative rights are required. The entity checks then look up the
 * access kinds assigned in each element's hierarchy and refuse the export if a lookup fails or any
 * element has Read or None assigned. One shared instance is exposed through Instance.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    public class ElementHierarchyAccessExportValidator
    {
        /// <summary>
        /// Private so that Instance is the only way to get a validator.
        /// </summary>
        private ElementHierarchyAccessExportValidator()
        {
        }

        public static ElementHierarchyAccessExportValidator Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Checks whether the user has appropriate right within the given <paramref name="contextOrganization"/>
        /// to export.
        /// </summary>
        /// <remarks>
        /// Throws if validation fails.
        /// </remarks>
        public void VerifyAccessKindOfOrganizationToExport(RiaSession session, Organization contextOrganization, bool requiresAdministrativeRights = true)
        {
            // Non-admins pass silently when requiresAdministrativeRights is false, since no
            // per-entity check follows at this level.
            if (IsUserAdminInContext(session, contextOrganization))
            {
                return;
            }

            if (requiresAdministrativeRights)
            {
                throw new InsufficientAccessRightsException(AccessKind.Export, AccessKind.None);
            }
        }

        /// <summary>
        /// Checks whether the user has appropriate right within the given <paramref name="contextOrganization"/>
        /// to export entities that are directly owned by the organization.
        /// </summary>
        /// <remarks>
        /// Throws if validation fails.
        /// </remarks>
        public void VerifyAccessKindOfOrganizationEntitiesToExport(
            RiaSession session, Organization contextOrganization, IList<IElement> elementsToExport, bool requiresAdministrativeRights = false)
        {
            DatabaseUser user = session.GetDatabaseUserOrDefault();
            // Administrators may export everything in the organization, so the per-element check
            // is skipped for them.
            if (user.IsAdminInContext(contextOrganization))
            {
                return;
            }

            if (requiresAdministrativeRights)
            {
                throw new InsufficientAccessRightsException(AccessKind.Export, AccessKind.None);
            }

            // Reached only for non-admins when administrative rights are not required.
            VerifyAccessKindOfEntitiesToExport(session, contextOrganization.Id, user.Id, elementsToExport);
        }

        /// <summary>
        /// Checks whether the user has appropriate right within the given <paramref name="contextProject"/>
        /// to export.
        /// </summary>
        /// <remarks>
        /// Throws if validation fails.
        /// </remarks>
        public void VerifyAccessKindOfProjectToExport(RiaSession session, Project contextProject, bool requiresAdministrativeRights = true)
        {
            if (IsUserAdminInContext(session, contextProject))
            {
                return;
            }

            if (requiresAdministrativeRights)
            {
                throw new InsufficientAccessRightsException(AccessKind.Export, AccessKind.None);
            }
        }

        /// <summary>
        /// Checks whether the user has appropriate right within the given <paramref name="contextProject"/>
        /// to export entities that are can be owned by the project.
        /// </summary>
        /// <remarks>
        /// Throws if validation fails.
        /// </remarks>
        public void VerifyAccessKindOfProjectEntitiesToExport(
            RiaSession session,
            Project contextProject,
            IList<IElement> elementsToExport,
            bool requiresAdministrativeRights = false)
        {
            DatabaseUser user = session.GetDatabaseUserOrDefault();
            // Passes the already fetched user so the project check does not look it up again; the
            // overload also weighs the session's project user.
            if (IsUserAdminInContext(session, contextProject, user))
            {
                return;
            }

            if (requiresAdministrativeRights)
            {
                throw new InsufficientAccessRightsException(AccessKind.Export, AccessKind.None);
            }

            VerifyAccessKindOfEntitiesToExport(session, contextProject.Id, user.Id, elementsToExport);
        }

        /// <summary>
        /// Walks the elements and stops at the first refusal. An empty list passes, and so does an
        /// element whose hierarchy has no assigned access kinds.
        /// </summary>
        private void VerifyAccessKindOfEntitiesToExport(RiaSession session, long contextId, long userId, IList<IElement> elementsToExport)
        {
            bool hasPermission = true;

            bool hasNoneAccessKind = false;
            foreach (IElement elementToExport in elementsToExport)
            {
                IList<AccessKind> exportElementAssignedAccesses;
                if (!Ixtevo.RiaFramework.RiaServices.AccessScope.AccessScope.ElementHierarchyAccessScope.TryGetAccessKindAssignedInHierarchyOf(
                    session, contextId, userId, elementToExport.ElementHierarchyId, out exportElementAssignedAccesses))
                {
                    // hasNoneAccessKind is still false here, because an earlier None would already
                    // have ended the loop, so this refusal reports Read as missing.
                    hasPermission = false;
                    break;
                }

                if (exportElementAssignedAccesses.Any())
                {
                    // Any Read or None assignment refuses export. For example, assignments {Write,
                    // Read} refuse with Read reported, and {None} refuses with None reported.
                    bool isExportNotAllowed =
                        exportElementAssignedAccesses.Any(ak => ak == AccessKind.Read);
                    hasNoneAccessKind =
                        exportElementAssignedAccesses.Any(ak => ak == AccessKind.None);
                    if (isExportNotAllowed || hasNoneAccessKind)
                    {
                        hasPermission = false;
                        break;
                    }
                }
            }

            if (hasPermission)
            {
                return;
            }

            // None is reported when the refusing element had None assigned, and every other
            // refusal reports Read.
            var missingAccessKind = hasNoneAccessKind ? AccessKind.None : AccessKind.Read;
            throw new InsufficientAccessRightsException(AccessKind.Export, missingAccessKind);
        }

        private bool IsUserAdminInContext(RiaSession session, Organization contextOrganization)
        {
            DatabaseUser databaseUser = session.GetDatabaseUser();
            return IsUserAdminInContext(session, contextOrganization, databaseUser);
        }

        private bool IsUserAdminInContext(RiaSession session, Organization contextOrganization, DatabaseUser databaseUser)
        {
            // A missing session, context or user counts as not admin, so the caller falls through
            // to its requiresAdministrativeRights check.
            if ((session == null) || (contextOrganization == null) || (databaseUser == null))
            {
                return false;
            }

            return databaseUser.IsAdminInContext(contextOrganization);
        }

        private bool IsUserAdminInContext(RiaSession session, Project contextProject)
        {
            DatabaseUser databaseUser = session.GetDatabaseUser();
            return IsUserAdminInContext(session, contextProject, databaseUser);
        }

        private bool IsUserAdminInContext(RiaSession session, Project contextProject, DatabaseUser databaseUser)
        {
            if ((session == null) || (contextProject == null) || (databaseUser == null))
            {
                return false;
            }

            // Passes the session's project user, if there is one, along with the project.
            return databaseUser.IsAdminInContext(contextProject, session.GetProjectUserOrDefault());
        }

        /// <summary>
        /// Created once when the type is initialized. The validator has no other fields, so one
        /// instance serves every caller.
        /// </summary>
        private static ElementHierarchyAccessExportValidator _instance = new ElementHierarchyAccessExportValidator();
    }
}

/*
 * Deletes projects, organizations and single entities through NHibernate, and counts how many
 * elements a delete would remove. ExecuteCommand routes an operation id string to one of the
 * public operations. Elements form subtrees through HierarchicalOwnerId: most queries match rows
 * whose owner id begins with the context element's owner id, and many also require the referencing
 * row to lie outside that subtree. A project is deleted in three phases, each opening, committing
 * or rolling back its own session and handing on only the project's EntityId. An organization is
 * deleted in the caller's session after permission and emptiness checks. Apart from the logger,
 * the only state kept between calls is a static list of type names used in one query.
 */
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Reflection;
using NHibernate;
using NHibernate.Collection;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityConflicts;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using NHibernate.Exceptions;
using System.Data;
using log4net;
using System.Data.SqlClient;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// Every operation reads its target from contextEntity; inputViewDatas and filter are passed
    /// along but never read here. Each operation returns null, except the two counting operations,
    /// which return an ElementsToDeleteCountInfoData.
    /// </summary>
    public class DeleteEntityService : IModelService
    {
        /// <summary>
        /// Names the three project-delete transactions. When the database reports one of the two
        /// listed error numbers, ProcessException uses the failing phase to choose between the
        /// not-deleted and the partially-deleted message.
        /// </summary>
        private enum DeletePhase
        {
            DeleteProjectExternalReferences,
            DeleteProjectContent,
            DeleteProjectFinalize,
        }
    
        private static readonly ILog Log = LogManager.GetLogger(typeof(DeleteEntityService));

        /// <summary>
        /// Subtype names of domain elements that can point into a subtree from outside it;
        /// RemoveExternalElementReferences deletes such elements. This field must stay declared
        /// above the filter field, because static initializers run in textual order and the filter
        /// reads this list while the type is being initialized.
        /// </summary>
        private static IList<string> ExternalReferencingDomainWrapperTypes = new List<string>
        {
            "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardChart",
            "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardKPI",
            "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoardView",
            "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping",
            "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointFileReference",
            "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings",
            "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormDesignerSettings",
            "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetAndStereoTypeSettings",
        };

        /// <summary>
        /// Built once when the type is initialized. Each name is wrapped in single quotes and the
        /// names are joined with commas, so names A and B become 'A','B', ready to be inlined into
        /// an HQL IN list. Later changes to the list do not reach this string.
        /// </summary>
        private static readonly string ExternalReferencingDomainWrapperTypesFilter = string.Join(",", ExternalReferencingDomainWrapperTypes.Select(s => $"'{s}'"));

        #region IModelService Members
        /// <summary>
        /// Gets an InfoData about the command that will be (or was previously) performed by this operation for the specified context and input. 
        /// </summary>
        /// <param name="session">The server session.</param>
        /// <param name="contextEntity">The entity wrapper in context.</param>
        /// <param name="inputViewDatas">The views to be use as input to apply the command. IViewDatas must not be null but can be empty if the 
        /// command has no input.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        public ViewData DeleteEntity(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // A null context counts as nothing to delete and yields null without touching the
            // session.
            if (contextEntity == null) return null;

            Type type = contextEntity.GetType();
            
            // Only types that implement NHibernate's classic ILifecycle interface are accepted as
            // entities; anything else fails before any database work.
            if (!typeof(NHibernate.Classic.ILifecycle).IsAssignableFrom(type))
            {
                throw new ArgumentException("Context to delete is not an entity.", "contextEntity");
            }
            // The id is read by reflection, so the runtime type must expose a public Id property
            // whose boxed value is exactly a long. The unboxing cast rejects an int or any other
            // type with InvalidCastException.
            PropertyInfo propInfo = type.GetProperty("Id");
            long id = (long)propInfo.GetValue(contextEntity,null);


            // Deletion is handed the raw id and the runtime type and runs in the caller's
            // NHibernate session, not in a session of its own.
            EntityConflictExtensions.DeleteEntity(session.GetNHibernateSession(), id, type);

            return null;
        }

        public ViewData ExecuteCommand(
            string operationId,
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData returnData = null;
            // Operation ids are compared with ordinal, case-sensitive string equality. An id that
            // matches none of the six branches, null included, ends in a plain Exception that
            // carries the id.
            if (operationId == "DeleteEntity")
            {
                returnData = DeleteEntity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteProject")
            {
                returnData = DeleteProject(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DeleteOrganization")
            {
                returnData = DeleteOrganization(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetCountOfElementsToDelete")
            {
                returnData = GetCountOfElementsToDelete(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetCountOfProjectElementsToDelete")
            {
                returnData = GetCountOfProjectElementsToDelete(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RemoveValueStreamProject")
            {
                returnData = RemoveValueStreamProject(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return returnData;
        }
        #endregion

        #region Public methods for IModelService operationIDs
        /// <summary>
        /// Deletes the project in context and all of its content.
        /// The deletion runs in three steps, each in a separate session and transaction: first the external entities that 
        /// depend on the project are removed or reset, then the project content (packages, activities, settings, groups, ...) 
        /// is deleted and the project is flagged as deleted, finally the project DeletePending flag is set to <b>true</b> 
        /// and the project is deleted.
        /// </summary>
        /// <param name="session">The server session provided; may not be <b>null</b>.</param>
        /// <param name="contextEntity">The project to delete.</param>
        /// <param name="inputViewDatas">This operationId has no input.</param>
        /// <param name="filter">This operationId has no filter.</param>
        /// <returns>This operation has no return value.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is <b>null</b>.</exception>
        /// <exception cref="ArgumentException"><paramref name="contextEntity"/> is not a project or <paramref name="session"/> does not have a connected DatabaseUser.</exception>
        /// <exception cref="InvalidOperationException">The DatabaseUser of <paramref name="session"/> may not edit the project users 
        /// or <paramref name="contextEntity"/>.<i>DeleteProtectionDisabled</i> is set to <b>false</b>.</exception>
        public ViewData DeleteProject(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null context returns before any check runs, so a missing project is not reported
            // as an error.
            if (contextEntity == null) return null;

            // Any non-null context that is not a Project is rejected before any database work.
            Project projectToDelete = contextEntity as Project;
            if (projectToDelete == null)
            {
                throw new ArgumentException("Entity is not a project", "contextEntity");
            }
            
            //
            // Check called operation again to rely not only on the UI's check.
            //

            CheckCanDeleteProject(session, projectToDelete);

            //
            // Perform deletion steps.
            //

            // Because we may deal with potential many PO entites the deletion is split in three steps, 
            // each of them running in a separate session.

            EntityId projectToDeleteId = EntityService.GetEntityId(session, projectToDelete);

            // 1. Delete or reset the external dependent entities.
            DeleteProjectExternalEntities(session, projectToDeleteId);

            // 2. Delete the project content and flag the project as deleted.
            DeleteProjectContent(session, projectToDeleteId);

            // 3. Set DeletePending on project and finalize deletion (e.g. delete SelectTarget settings, ...)
            DeleteProjectFinalizeDelete(session, projectToDeleteId);

            // Reached only when all three phases commit. A failing phase throws out of
            // ProcessException, so the phases after it never run, while the phases before it have
            // already committed.
            return null;
        }


        /// <summary>
        /// Performs the DeleteOrganization operation for the given session and context entity. 
        /// </summary>
        /// <param name="session">The server session provided; may not be null.</param>
        /// <param name="contextEntity">The organization to delete.</param>
        /// <param name="inputViewDatas">This operationId has no input.</param>
        /// <param name="filter">This operationId has no filter.</param>
        /// <returns>This operation has no return value.</returns>
        /// <exception cref="ArgumentException">If <paramref name="contextEntity"/> is not an organization or <paramref name="session"/> does not have connected database user.</exception>
        /// <exception cref="InvalidOperationException">
        /// If the <paramref name="session"/>'s DatabaseUser property <i>CanEditUsers</i> is false for the given organization, 
        /// or <paramref name="contextEntity"/>'s <i>DeleteProtectionDisabled</i> property is false.
        /// </exception>
        /// <exception cref="Exception">If the organization is the topmost organization or is not empty.</exception>
        public ViewData DeleteOrganization(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // As in DeleteProject, a null context returns null before any check runs.
            if (contextEntity == null) return null;

            Organization organizationToDelete = contextEntity as Organization;
            if (organizationToDelete == null)
            {
                throw new ArgumentException("Entity is not an organization", "contextEntity");
            }

            // Only an organization without a parent counts as topmost. It is refused with a
            // message key in a plain Exception, not with a typed exception.
            if (organizationToDelete.ParentOrganization == null)
            {
                throw new Exception("_MESSAGE_|CoreComponent_Exceptions_CannotDeleteTopmostOrganization");
            }

            // Loads the organization and every organization whose owner id begins with its owner
            // id. Their Uuids are needed at the end to find organization settings, so they are
            // read before anything is removed.
            IList<Organization> organizationsToDelete = GetOrganizationHierarchy(session, organizationToDelete);

            // Permission, delete protection and emptiness are verified before the first change.
            // Each of these checks throws, so a refused delete leaves the session unmodified.
            VerifyOrganizationDeleteRights(session, organizationToDelete);
            // Refuses to go on if the organization still has child organizations, projects in its
            // subtree, users who are members of outside projects, or resource pools requested from
            // outside.
            VerifyOrganizationExternalReferences(session, organizationToDelete);

            // With isOrganization true, only patterns that do not lie below a nested project or
            // organization are cleared. The removals from here to the flush all run in the
            // caller's session and transaction, unlike project deletion. Their results are
            // discarded, except the three results that decide the flush.
            ResetPatternProperties(session, organizationToDelete.HierarchicalOwnerId, true);
            RemoveObjectifTaskConfigurations(session, organizationToDelete.ObjectifTaskConfigurations);
            RemoveExternalElementReferences(session, organizationToDelete);
            RemoveExternalBacklogContexts(session, organizationToDelete);
            RemoveExternalQueryReferences(session, organizationToDelete);
            RemoveElementNotifications(session, organizationToDelete);
            RemoveTextSnippetReferences(session, organizationToDelete);
            RemoveElementLocks(session, organizationToDelete);
            ResetMessageSharedElements(session, organizationToDelete);
            // RemoveUserBoardTiles sits to the left of || so it runs for every organization in the
            // hierarchy. With current on the left, the first true result would short-circuit all
            // later calls. The seed false means an empty hierarchy reports no change.
            bool changed = organizationsToDelete.Aggregate(false, (current, currentOrg) => RemoveUserBoardTiles(session, currentOrg) || current);
            // Same operand order: each removal runs whatever the earlier results were, and changed
            // only records whether any of them did something.
            changed = RemovePackageCurrentStates(session, organizationToDelete) || changed;
            changed = RemoveProjectOrOrganizationConfigurationElements(session, organizationToDelete.OrganizationConfiguration) || changed;

            if (changed)
            {
                // Flush necessary because of deferred bulk update of CurrentState and ReferencedElement properties.
                // Direct bulk update does not set the version property on the dependent entities, resulting in StaleObjectStateExceptions.
                session.Flush();
            }

            // Runs after the optional flush. The Uuids come from the hierarchy read at the start,
            // before any of it was touched.
            RemoveOrganization(session, organizationToDelete, 
                organizationsToDelete.Select(o => o.Uuid).ToList());

            return null;
        }

        /// <summary>
        /// Collects the ids of the organization and its dependent entities into one id-to-type map,
        /// hands the map to a single bulk delete, and then removes the settings stored for each
        /// Uuid. Dictionary.Add throws ArgumentException on a repeated id, so the gathered sets
        /// must not share an id, even across types.
        /// </summary>
        private static void RemoveOrganization(RiaSession session, Organization organization, IEnumerable<Guid> orgGuids)
        {
            NHibernate.ISession nHibernateSession = session.GetNHibernateSession();

            IDictionary<long, Type> entitiesToDelete = new Dictionary<long, Type>
                                                           {
                                                               {organization.Id, typeof (Organization)}
                                                           };

            // Only referencing domain elements of the SelectTargetSettings subtype are added. They
            // are recorded under the interface type IDomainElement, not under their concrete type.
            foreach (IDomainElement orgDependentDomainElement in organization.GetReferencingElements(session).OfType<IDomainElement>()
                .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetSettings"))
            {
                entitiesToDelete.Add(orgDependentDomainElement.Id, typeof(IDomainElement));
            }

            // Property types returned for the organization are recorded under the IPropertyType
            // interface type.
            foreach (IPropertyType typeToDelete in organization.GetOrganizationPropertyTypes(session))
            {
                entitiesToDelete.Add(typeToDelete.Id, typeof(IPropertyType));
            }

            // Context elements that bind an element inside the subtree to a query instance outside
            // it.
            foreach (QueryInstanceContextElement contextElement in GetQueryInstanceContextElements(session, organization))
            {
                entitiesToDelete.Add(contextElement.Id, typeof(QueryInstanceContextElement));
            }

            // Setting groups on subtree elements whose parent user has an Owner other than this
            // organization.
            foreach (SettingGroup settingGroup in GetExternalSettingGroupsOfExternalUsers(session, organization))
            {
                entitiesToDelete.Add(settingGroup.Id, typeof(SettingGroup));
            }

            foreach (HierarchicalQueryContextElement contextElement in GetHierarchicalQueryContextElements(session, organization))
            {
                entitiesToDelete.Add(contextElement.Id, typeof(HierarchicalQueryContextElement));
            }

            // One call deletes every collected entity in the caller's NHibernate session.
            EntityConflictExtensions.DeleteEntities(nHibernateSession, entitiesToDelete);

            // Settings are looked up by each hierarchy Uuid after the entity deletion has been
            // queued.
            foreach (Guid projectUuid in orgGuids)
            {
                DeleteOrganizationSettings(nHibernateSession, projectUuid);
            }
        }

        /// <summary>
        /// Finds domain elements of the OrganizationSettings subtype that carry a property named
        /// OrganizationUuid whose string value equals the Guid, and calls Remove on each.
        /// Guid.ToString() gives the 36-character lowercase hyphenated form, so the stored text
        /// must match that format exactly.
        /// </summary>
        private static void DeleteOrganizationSettings(ISession session, Guid projectUuid)
        {
            IList<IDomainElement> organizationSettings = session.CreateCriteria<IDomainElement>()
                .CreateAlias("DomainElementProperties", "dep", NHibernate.SqlCommand.JoinType.InnerJoin)
                .Add(Restrictions.Eq("dep.PropertyName", "OrganizationUuid"))
                .Add(Restrictions.Eq("dep.ValueAsString", projectUuid.ToString()))
                .Add(Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings"))
                .List<IDomainElement>();

            foreach (IElement domEl in organizationSettings)
            {
                domEl.Remove();
            }
        }

        /// <summary>
        /// Get the organization hierarchy below and including the organization to delete.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="organizationToDelete"></param>
        /// <returns></returns>
        private static IList<Organization> GetOrganizationHierarchy(RiaSession session, Organization organizationToDelete)
        {
            // The trailing % turns LIKE into a prefix match, so the organization's own row matches
            // as well. For example, owner id 'K1' matches both 'K1' and 'K1Z'.
            var nHibSession = session.GetNHibernateSession();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select o from Organization as o");
            sb.Append("where o.HierarchicalOwnerId like :ownerIdPattern");
            var q = nHibSession.CreateQuery(sb.ToString());
            q.SetParameter("ownerIdPattern", organizationToDelete.HierarchicalOwnerId + "%");
            return q.List<Organization>();
        }

        /// <summary>
        /// Remove all user board tiles that reference the project.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="projectToDelete">The project to remove.</param>
        /// <returns><b>true</b> if board tiles were found and deleted; otherwise <b>false</b>.</returns>
        private static bool RemoveProjectUserBoardTiles(RiaSession session, Project projectToDelete)
        {
            // Project-typed wrapper around the shared helper, which accepts any element.
            return RemoveUserBoardTiles(session, projectToDelete);
        }

        /// <summary>
        /// Remove all elements that reference the project.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="projectToDelete">The project to remove.</param>
        /// <returns><b>true</b> if references were found and deleted; otherwise <b>false</b>.</returns>
        private static bool RemoveProjectExternalReferencingElements(RiaSession session, Project projectToDelete)
        {
            // Project-typed wrapper. The shared helper deletes outside elements of the listed
            // wrapper subtypes that reference something inside the project's subtree.
            return RemoveExternalElementReferences(session, projectToDelete);
        }

        /// <summary>
        /// Remove key performance indicators for the project.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="projectToDelete">The project.</param>
        /// <returns><b>true</b> if the indicators were deleted; otherwise <b>false</b>.</returns>
        private static bool RemoveProjectKeyPerformanceIndicators(RiaSession session, Project projectToDelete)
        {
            // Project-typed wrapper. The shared helper selects indicators by the location of their
            // activity.
            return RemoveKeyPerformanceIndicators(session, projectToDelete);
        }

        /// <summary>
        /// Loads every element that references the given element and deletes each domain element
        /// whose subtype name ends with UserBoardTile, whatever its namespace. Referencing elements
        /// that are not domain elements are skipped. Returns true once at least one tile has been
        /// deleted.
        /// </summary>
        private static bool RemoveUserBoardTiles(RiaSession session, IElement elementToDelete)
        {
            var removed = false;

            // ToList materializes the referencing elements first, so no deletion happens while the
            // source sequence is still being enumerated.
            foreach (var dependsRelationship in elementToDelete.GetReferencingElements(session).ToList())
            {
                if (dependsRelationship is IDomainElement)
                {
                    var domainElement = dependsRelationship as IDomainElement;
                    if (domainElement.SubtypeName.EndsWith("UserBoardTile"))
                    {
                        session.Delete(domainElement);
                        removed = true;
                    }
                }
            }

            return removed;
        }

        /// <summary>
        /// Remove current state of all packages that have such a state.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="elementToDelete">The context element like the project to remove all stored state from.</param>
        /// <returns><b>true</b> if at least one current state was removed; otherwise <b>false</b>.</returns>
        private static bool RemovePackageCurrentStates(RiaSession session, IElement elementToDelete)
        {
            var changed = false;
            var nHibSession = session.GetNHibernateSession();

            var sb = new StringBuilder();
            // Selects packages inside the subtree whose current state lies within the package's
            // own subtree, meaning the state's owner id starts with the package's owner id. For
            // example, package 'P5' with a state owned by 'P5Q' is selected; a state owned outside
            // 'P5' is not.
            sb.AppendLine("select p from IPackage as p");
            sb.AppendLine("inner join p.CurrentState as st");
            sb.AppendLine("where p.HierarchicalOwnerId like :ownerIdPattern");
            sb.AppendLine("     and st.HierarchicalOwnerId like p.HierarchicalOwnerId + '%'");
            var strQ = sb.ToString();

            IList<IPackage> requirementInstances;

            try
            {
                requirementInstances = nHibSession.CreateQuery(strQ)
                    .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                    .List<IPackage>();
            }
            catch (System.Exception exception)
            {
                // throw; rethrows the original exception with its stack trace unchanged. The same
                // try/catch shape recurs in the query helpers below.
                throw;
            }

            foreach (IPackage requirementInstance in requirementInstances)
            {
                // ResetCurrentState sits to the left of || so it runs for every package, not only
                // up to the first reset.
                changed = ResetCurrentState(session, requirementInstance) || changed;
            }

            return changed;
        }

        /// <summary>
        /// Remove all contextelements that reference any of the elements to delete.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="elementToDelete">The element to delete.</param>
        /// <returns><b>true</b> if referencing elements were found and deleted; otherwise <b>false</b>.</returns>
        private static bool RemoveExternalQueryReferences(RiaSession session, IElement elementToDelete)
        {
            bool removed = false;
            var nHibSession = session.GetNHibernateSession();

            var sb = new StringBuilder();
            // Matches references stored outside the subtree that point at a server element inside
            // it. References stored inside the subtree are not matched by this query.
            sb.AppendLine("SELECT ref FROM QueryInstanceReference AS ref");
            sb.AppendLine("INNER JOIN ref.ServerElement AS ctx");
            sb.AppendLine("WHERE ref.HierarchicalOwnerId NOT LIKE :ownerIdPattern");
            sb.AppendLine("AND ctx.HierarchicalOwnerId LIKE :ownerIdPattern");
            var strQ = sb.ToString();
            IList<QueryInstanceReference> queryInstanceReferences;
            try
            {
                queryInstanceReferences = nHibSession.CreateQuery(strQ)
                    .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                    .List<QueryInstanceReference>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var queryInstanceReference in queryInstanceReferences)
            {
                session.Delete(queryInstanceReference);
                removed = true;
            }
            return removed;
        }

        /// <summary>
        /// Remove all mail attachments of the project.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="elementToDelete">The element to delete.</param>
        private static bool RemoveMailAttachments(RiaSession session, IElement elementToDelete)
        {
            bool removed = false;
            var nHibSession = session.GetNHibernateSession();

            // Unlike the other reference queries, this one does not filter on the relationship's
            // own owner id. Every attachment relationship whose client element lies in the subtree
            // is deleted, wherever the relationship itself is stored.
            var q = "SELECT mar FROM MailAttachmentRship AS mar INNER JOIN mar.ClientElement AS ctx WHERE ctx.HierarchicalOwnerId LIKE :ownerIdPattern";
            IList<MailAttachmentRship> dependencies;
            try
            {
                dependencies = nHibSession.CreateQuery(q)
                    .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                    .List<MailAttachmentRship>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var domainDependency in dependencies)
            {
                session.Delete(domainDependency);
                removed = true;
            }

            return removed;
        }

        /// <summary>
        /// Removes all domain dependencies between external elements and the provided element to delete.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="elementToDelete">The element to delete.</param>
        private static bool RemoveExternalDomainDependencies(RiaSession session, IElement elementToDelete)
        {
            bool removed = false;
            var nHibSession = session.GetNHibernateSession();

            var sb = new StringBuilder();
            sb.AppendLine("SELECT ref FROM IDomainDependency AS ref");
            sb.AppendLine("INNER JOIN ref.ServerElement AS ctx");
            sb.AppendLine("WHERE ref.HierarchicalOwnerId NOT LIKE :ownerIdPattern");
            sb.AppendLine("AND ctx.HierarchicalOwnerId LIKE :ownerIdPattern");
            // Only the two listed dependency subtypes are matched. The names are inlined as quoted
            // literals into the HQL IN list, so external dependencies of any other subtype remain.
            sb.AppendLine($"AND ref.SubtypeName IN ('{"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference"}', '{"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship"}')");
            var strQ = sb.ToString();
            
            IList<IDomainDependency> dependencies;
            try
            {
                dependencies = nHibSession.CreateQuery(strQ)
                    .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                    .List<IDomainDependency>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var domainDependency in dependencies)
            {
                session.Delete(domainDependency);
                removed = true;
            }
            return removed;
        }

        private static bool ResetPatternProperties(RiaSession session, string contextHierarchicalOwnerId, bool isOrganization)
        {
            bool changed = false;
            var nHibSession = session.GetNHibernateSession();
            var hierarchicalOwnerIdName = "HierarchicalOwnerId";

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT p FROM Pattern AS p");
            sb.AppendLine("WHERE p." + hierarchicalOwnerIdName + " LIKE :ownerIdPattern");
            
            // For organizations, a pattern is skipped when a project or organization nested below
            // the context owns it. With context 'X', a nested project 'XA' and a pattern 'XAB',
            // 'XA' matches 'X_%' and 'XAB' matches 'XA%_', so that pattern is kept. A pattern 'XQ'
            // with no nested element prefixing it is cleared.
            if (isOrganization)
            {
                sb.AppendLine("AND NOT EXISTS (");
                sb.AppendLine(2, "SELECT 1 FROM IElement e");
                sb.AppendLine(2, "WHERE e.EntityTypeName IN ('Project', 'Organization')");
                sb.AppendLine(2, "AND e." + hierarchicalOwnerIdName + " LIKE :childOwnerIdPattern");
                sb.AppendLine(2, "AND p." + hierarchicalOwnerIdName + " LIKE e." + hierarchicalOwnerIdName + " + '%_'");
                sb.AppendLine(")");
            }
            var strQ = sb.ToString();

            IList<Pattern> requirementInstances;
            try
            {
                var query = nHibSession.CreateQuery(strQ)
                    .SetParameter("ownerIdPattern", contextHierarchicalOwnerId + "%");
                if (isOrganization)
                {
                    // '_' needs at least one character, so this pattern matches only owner ids
                    // strictly longer than the context's, which keeps the context element itself
                    // out of the nested check.
                    query.SetParameter("childOwnerIdPattern", contextHierarchicalOwnerId + "_%");
                }
                requirementInstances = query.List<Pattern>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var requirementInstance in requirementInstances)
            {
                // Clears the pattern's pointer to the element to edit and saves the pattern. Every
                // matched pattern counts as a change, even if the property was already null.
                requirementInstance.ElementToEditAfterApplyPattern = null;
                session.SaveOrUpdate(requirementInstance);
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// Returns setting groups attached to elements inside the organization's subtree whose
        /// parent user has an Owner id different from the organization's own id. Only the
        /// organization itself is compared, so users owned by a nested organization also fall into
        /// the result.
        /// </summary>
        private static IEnumerable<SettingGroup> GetExternalSettingGroupsOfExternalUsers(RiaSession session, Organization organization)
        {
            var nHibSession = session.GetNHibernateSession();
            var hierarchicalOwnerIdName = "HierarchicalOwnerId";

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT sg FROM SettingGroup AS sg");
            sb.AppendLine("INNER JOIN sg.ParentAsUser AS parentUser");
            sb.AppendLine("INNER JOIN sg.Element AS ref");
            sb.AppendLine("WHERE ref." + hierarchicalOwnerIdName + " LIKE :ownerIdPattern");
            // string.Format inlines the fixed path Owner, giving parentUser.Owner.Id <>
            // :organizationId.
            sb.AppendLine(string.Format("  AND parentUser.{0}.Id <> :organizationId", "Owner"));
            var strQ = sb.ToString();

            try
            {
                return nHibSession.CreateQuery(strQ)
                    .SetParameter("ownerIdPattern", organization.HierarchicalOwnerId + "%")
                    .SetParameter("organizationId", organization.Id)
                    .List<SettingGroup>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
        }

        private static bool RemoveProjectSpecificSettings(RiaSession session, Project projectToDelete)
        {
            var changed = false;

            // Filters the project's own DomainElements collection in memory by exact,
            // case-sensitive subtype name, and deletes each match through the RiaSession.
            foreach (var dependsRelationship in projectToDelete.DomainElements.Where(de => de.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DeriveRequirementFromProjectSettings"))
            {
                session.Delete(dependsRelationship);
                changed = true;
            }

            return changed;
        }

        private static bool RemoveRestApiConfigurationReferences(RiaSession innerSession, Project projectToDelete)
        {
            var removed = false;
            // Matching configurations are not deleted. Their ReferencedElement is set to null and
            // the element is saved, so they no longer point at the project.
            foreach (var dependsRelationship in projectToDelete.DomainElements.Where(de => de.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration"))
            {
                dependsRelationship.ReferencedElement = null;
                innerSession.SaveOrUpdate(dependsRelationship);
            }

            return removed;
        }

        private static bool RemoveStereotypeSettings(RiaSession innerSession, Project projectToDelete)
        {
            var removed = false;
            // Deletes every stereotype setting held by the project and reports whether any
            // existed.
            foreach (var stereotypeSetting in projectToDelete.StereotypeSettings)
            {
                innerSession.Delete(stereotypeSetting);
                removed = true;
            }

            return removed;
        }

        private static bool RemoveDescriptionDocuments(RiaSession innerSession, Project projectToDelete)
        {
            var removed = false;
            // Uses the criteria API to find every element in the subtree that still has a
            // describing document. string.Join with an empty separator just appends % to the owner
            // id.
            var elementCriteria = innerSession.GetNHibernateSession().CreateCriteria(typeof (IElement));
            elementCriteria.Add(Restrictions.Like("HierarchicalOwnerId", string.Join(string.Empty, new object[]{ projectToDelete.HierarchicalOwnerId, "%" })));
            elementCriteria.Add(Restrictions.IsNotNull("DescribingDocument"));
            foreach (IElement domainElement in elementCriteria.List())
            {
                Document document = domainElement.DescribingDocument;
                if (document != null)
                {
                    // The reference is cleared and saved before the document is deleted, so the
                    // element is not left pointing at a deleted document. The null check repeats
                    // the IsNotNull restriction for the loaded object.
                    domainElement.DescribingDocument = null;

                    innerSession.SaveOrUpdate(domainElement);
                    innerSession.Delete(document);
                    removed = true;
                }
            }

            return removed;
        }


        private static bool RemoveElementAccesses(RiaSession session, Project projectToDelete)
        {
            // Deletes the element accesses whose element lies in the subtree through the shared
            // RemoveEntities helper, and passes on whether any were found.
            var flushDone = false; 

            var sb = new StringBuilder();
            sb.AppendLine("SELECT ea FROM ElementAccess AS ea");
            sb.AppendLine("INNER JOIN ea.Element AS ctx");
            sb.AppendLine("WHERE ctx.HierarchicalOwnerId LIKE :ownerIdPattern");
            var strQ = sb.ToString();

            flushDone = RemoveEntities<ElementAccess>(session, strQ, projectToDelete.HierarchicalOwnerId + "%");

            return flushDone;
        }

        private static bool RemoveChatProjectGroups(RiaSession session, Project projectToDelete)
        {
            // Deletes chat project groups whose project group lies in the subtree, calling Delete
            // on the NHibernate session directly. DeleteProjectExternalEntities calls
            // ResetChatProjectGroups instead, which keeps the chat groups.
            bool removed = false;
            var nHibSession = session.GetNHibernateSession();

            var sb = new StringBuilder();
            sb.AppendLine("SELECT cpg FROM ChatProjectGroup AS cpg");
            sb.AppendLine("INNER JOIN cpg.ProjectGroup AS ctx");
            sb.AppendLine("WHERE ctx.HierarchicalOwnerId LIKE :ownerIdPattern");
            var strQ = sb.ToString();
            IList<ChatProjectGroup> chatProjectGroups;
            try
            {
                chatProjectGroups = nHibSession.CreateQuery(strQ)
                    .SetParameter("ownerIdPattern", projectToDelete.HierarchicalOwnerId + "%")
                    .List<ChatProjectGroup>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var chatProjectGroup in chatProjectGroups)
            {
                nHibSession.Delete(chatProjectGroup);
                removed = true;
            }

            return removed;
        }

        /// <summary>
        /// Returns the same HQL text that RemoveChatProjectGroups builds inline; the caller must
        /// bind ownerIdPattern.
        /// </summary>
        private static string GetChatProjectGroupsQuery(Project projectToDelete)
        {
            var sb = new StringBuilder();
            sb.AppendLine("SELECT cpg FROM ChatProjectGroup AS cpg");
            sb.AppendLine("INNER JOIN cpg.ProjectGroup AS ctx");
            sb.AppendLine("WHERE ctx.HierarchicalOwnerId LIKE :ownerIdPattern");
            return sb.ToString();
        }

        private static bool ResetChatProjectGroups(RiaSession session, Project contextToDelete)
        {
            bool cleared = false;

            var q = GetChatProjectGroupsQuery(contextToDelete);
            var nHibSession = session.GetNHibernateSession();
            IList<ChatProjectGroup> entities;
            try
            {
                entities = nHibSession.CreateQuery(q)
                    .SetParameter("ownerIdPattern", contextToDelete.HierarchicalOwnerId + "%")
                    .List<ChatProjectGroup>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var entity in entities)
            {
                // The project group's name is copied into ProjectGroupName before the link is
                // cleared, so the chat group keeps a readable name. For example, a group named
                // Team leaves ProjectGroupName 'Team' and ProjectGroup null. A null link would
                // store a null name.
                var reference = entity.ProjectGroup;

                entity.ProjectGroup = null;
                entity.ProjectGroupName = reference != null ? reference.Name : null;

                session.SaveOrUpdate(entity);

                cleared = true;
            }

            return cleared;
        }

        /// <summary>
        /// Same pattern for messages: a message whose shared element lies in the subtree keeps that
        /// element's name in SharedElementName, and its link is cleared. Returns true if any
        /// message was updated.
        /// </summary>
        private static bool ResetMessageSharedElements(RiaSession session, IElement contextToDelete)
        {
            var hql = new StringBuilder();
            hql.AppendLine("SELECT m FROM Message AS m");
            hql.AppendLine("INNER JOIN m.SharedElement AS ctx");
            hql.AppendLine("WHERE ctx.HierarchicalOwnerId LIKE :ownerIdPattern");
            var q = hql.ToString();

            var cleared = false;

            var nHibSession = session.GetNHibernateSession();
            IList<Message> entities;
            try
            {
                entities = nHibSession.CreateQuery(q)
                    .SetParameter("ownerIdPattern", contextToDelete.HierarchicalOwnerId + "%")
                    .List<Message>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var entity in entities)
            {
                var reference = entity.SharedElement;

                entity.SharedElement = null;
                entity.SharedElementName = reference != null ? reference.Name : null;

                session.SaveOrUpdate(entity);

                cleared = true;
            }

            return cleared;
        }

        /// <summary>
        /// Generic delete-by-query helper. hqlQuery must declare :ownerIdPattern and no other
        /// parameter, and it receives ownerIdPattern exactly as given, so the caller supplies the
        /// trailing %. Each result is deleted through the NHibernate session, and the method
        /// reports whether anything matched.
        /// </summary>
        private static bool RemoveEntities<TEntity>(RiaSession session, string hqlQuery, string ownerIdPattern)
        {
            var removed = false;
            var nHibSession = session.GetNHibernateSession();
            IList<TEntity> entities;
            try
            {
                entities = nHibSession.CreateQuery(hqlQuery)
                    .SetParameter("ownerIdPattern", ownerIdPattern)
                    .List<TEntity>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var entity in entities)
            {
                nHibSession.Delete(entity);
                removed = true;
            }
            return removed;
        }

        /// <summary>
        /// Removes all notifications to and from any element that will be deleted. 
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="elementToDelete">The project or organization to delete</param>
        /// <returns><b>true</b> if notifications were found and deleted; otherwise <b>false</b>.</returns>
        private static bool RemoveElementNotifications(RiaSession session, IElement elementToDelete)
        {
            var removed = false;
            var nHibSession = session.GetNHibernateSession();

            var sb = new StringBuilder();
            // Pairs each notification with an element by comparing ids in the WHERE clause, so
            // only notifications whose ObservedElement lies in the subtree are selected. DISTINCT
            // collapses any repeated rows.
            sb.AppendLine("SELECT DISTINCT en FROM ElementNotification AS en, IElement AS e");
            sb.AppendLine("WHERE e.HierarchicalOwnerId LIKE :ownerIdPattern AND ");
            sb.AppendLine(" (en.ObservedElement.Id = e.Id)");
            var strQ = sb.ToString();

            IList<ElementNotification> elementNotifications;
            try
            {
                elementNotifications = nHibSession.CreateQuery(strQ)
                    .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                    .List<ElementNotification>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var elementNotification in elementNotifications)
            {
                nHibSession.Delete(elementNotification);
                removed = true;
            }
            return removed;
        }

        /// <summary>
        /// Removes any snippet references to the project or organization. 
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="elementToDelete">The project or organization to delete</param>
        /// <returns><b>true</b> if references were found and deleted; otherwise <b>false</b>.</returns>
        private static bool RemoveTextSnippetReferences(RiaSession session, IElement elementToDelete)
        {
            // Any element that is not a Project is treated as an organization and matched through
            // ContextOrganization. Matching uses the element's Id only, not its subtree, so
            // snippets tied to nested projects or organizations are left untouched.
            var isProject = elementToDelete is Project;
            var removed = false;
            var nHibSession = session.GetNHibernateSession();

            var targetElement = isProject ? "ContextProject" : "ContextOrganization";
            var sb = new StringBuilder();
            sb.AppendLine("SELECT DISTINCT ts FROM TextSnippet AS ts");
            // For an Organization this yields INNER JOIN ts.ContextOrganization AS ctx WHERE
            // ts.ContextOrganization.Id = :elementId.
            sb.AppendLine(string.Format("INNER JOIN ts.{0} AS ctx", targetElement));
            sb.AppendLine(string.Format("WHERE ts.{0}.Id = :elementId", targetElement));
            var strQ = sb.ToString();

            IList<TextSnippet> textSnippets;
            try
            {
                textSnippets = nHibSession.CreateQuery(strQ)
                    .SetParameter("elementId", elementToDelete.Id)
                    .List<TextSnippet>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var textSnippet in textSnippets)
            {
                nHibSession.Delete(textSnippet);
                removed = true;
            }
            return removed;
        }

        /// <summary>
        /// Removes all locks for any element that will be deleted.
        /// </summary>
        /// <param name="session">The session to use.</param>
        /// <param name="elementToDelete">The project or organization to delete</param>
        /// <returns><b>true</b> if locks were found and deleted; otherwise <b>false</b>.</returns>
        private static bool RemoveElementLocks(RiaSession session, IElement elementToDelete)
        {
            var removed = false;
            var nHibSession = session.GetNHibernateSession();

            var sb = new StringBuilder();
            // ElementLock holds the locked element as a plain id, so locks are paired with subtree
            // elements by comparing ElementId with e.Id.
            sb.AppendLine("SELECT el FROM ElementLock AS el, IElement AS e");
            sb.AppendLine("WHERE el.ElementId = e.Id AND e.HierarchicalOwnerId LIKE :ownerIdPattern");
            var strQ = sb.ToString();

            IList<ElementLock> elementLocks;
            try
            {
                elementLocks = nHibSession.CreateQuery(strQ)
                    .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                    .List<ElementLock>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var elementLock in elementLocks)
            {
                nHibSession.Delete(elementLock);
                removed = true;
            }
            return removed;
        }

        private static bool RemoveExtensionCommands(RiaSession innerSession, Project projectToDelete)
        {
            var removed = false;
            // Deletes every extension command held by the project and reports whether any existed.
            foreach (ExtensionCommand extensionCommand in projectToDelete.ExtensionCommands)
            {
                innerSession.Delete(extensionCommand);
                removed = true;
            }

            return removed;
        }

        private static bool RemoveExternalElementReferences(RiaSession session, IElement elementToDelete)
        {
            var removed = false;
            var nHibSession = session.GetNHibernateSession();

            var strQ = new StringBuilder();
            strQ.AppendLine("SELECT referencingElem FROM IDomainElement AS referencingElem");
            strQ.AppendLine("INNER JOIN referencingElem.ReferencedElement as referencedElem");
            // Matches domain elements of the listed subtypes that sit outside the subtree but
            // reference an element inside it; these are then deleted. The IN list is the quoted
            // filter string precomputed at type initialization.
            strQ.AppendLine("WHERE referencingElem.SubtypeName IN (" + ExternalReferencingDomainWrapperTypesFilter + ") AND");
            strQ.AppendLine("  referencingElem.HierarchicalOwnerId NOT LIKE :ownerIdPattern AND");
            strQ.AppendLine("  referencedElem.HierarchicalOwnerId LIKE :ownerIdPattern");
            var q = strQ.ToString();

            IList<IElement> elementReferences;
            try
            {
                elementReferences = nHibSession.CreateQuery(q)
                    .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                    .List<IElement>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var elementReference in elementReferences)
            {
                session.Delete(elementReference);
                removed = true;
            }
            return removed;
        }

        private static bool RemoveKeyPerformanceIndicators(RiaSession session, IElement elementToDelete)
        {
            bool removed = false;
            var nHibSession = session.GetNHibernateSession();

            var sb = new StringBuilder();
            // Indicators are chosen by where their activity lives, so an indicator stored anywhere
            // is deleted once its activity is in the subtree.
            sb.AppendLine("select kpi from KeyPerformanceIndicator as kpi");
            sb.AppendLine("inner join kpi.Activity as a");
            sb.AppendLine("where a.HierarchicalOwnerId like :ownerIdPattern");
            var strQ = sb.ToString();

            IList<KeyPerformanceIndicator> keyPerformanceIndicators;
            try
            {
                keyPerformanceIndicators = nHibSession.CreateQuery(strQ)
                    .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                    .List<KeyPerformanceIndicator>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var keyPerformanceIndicator in keyPerformanceIndicators)
            {
                session.Delete(keyPerformanceIndicator);
                removed = true;
            }
            return removed;
        }

        /// <summary>
        /// Returns, without deleting them, the context elements that bind an element inside the
        /// subtree to a query instance outside it. Both delete paths add these to their bulk-delete
        /// map.
        /// </summary>
        private static IEnumerable<QueryInstanceContextElement> GetQueryInstanceContextElements(RiaSession session, IElement elementToDelete)
        {
            ISession nHibSession = session.GetNHibernateSession();

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select qice from QueryInstanceContextElement as qice");
            sb.AppendLine("inner join qice.Element as ce");
            sb.AppendLine("inner join qice.QueryInstance as qi");
            sb.AppendLine("where ce.HierarchicalOwnerId like :ownerIdPattern");
            sb.AppendLine("and qi.HierarchicalOwnerId not like :ownerIdPattern");
            var strQ = sb.ToString();

            return nHibSession.CreateQuery(strQ)
                .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                .List<QueryInstanceContextElement>();
        }

        /// <summary>
        /// Same as GetQueryInstanceContextElements, but for hierarchical queries: context elements
        /// inside the subtree used by hierarchical queries outside it.
        /// </summary>
        private static IEnumerable<HierarchicalQueryContextElement> GetHierarchicalQueryContextElements(RiaSession session, IElement elementToDelete)
        {
            ISession nHibSession = session.GetNHibernateSession();

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("select hqce from HierarchicalQueryContextElement as hqce");
            sb.AppendLine("inner join hqce.ContextElement as ce");
            sb.AppendLine("inner join hqce.HierarchicalQuery as qi");
            sb.AppendLine("where ce.HierarchicalOwnerId like :ownerIdPattern");
            sb.AppendLine("and qi.HierarchicalOwnerId not like :ownerIdPattern");
            var strQ = sb.ToString();

            return nHibSession.CreateQuery(strQ)
                .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                .List<HierarchicalQueryContextElement>();
        }
        #endregion

        #region

        /// <summary>
        /// Performs the GetCountOfElementsToDelete operation for the context and input provided.
        /// </summary>
        /// <param name="session">The server session provided; may not be null.</param>
        /// <param name="contextEntity">The element at the head of the hierarchy to be counted; may not be null.</param>
        /// <param name="inputViewDatas"></param>
        /// <param name="filter">This operationId has no filter.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"><paramref name="session"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="contextEntity"/> is not an element.</exception>
        /// <exception cref="InvalidOperationException"><paramref name="session"/>'s DatabaseUser property <i>CanEditUsers</i> is 
        /// false for the given organization.</exception>
        public ViewData GetCountOfElementsToDelete(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null context and a non-element context both fail here, because as yields null for
            // either.
            var element = contextEntity as IElement;
            if (element == null)
            {
                throw new ArgumentException("Entity is not an element", "contextEntity");
            }

            // Only organizations get a permission check on this path. Projects and other elements
            // are counted without one; GetCountOfProjectElementsToDelete applies the project
            // checks.
            var organization = element as Organization;
            if (organization != null)
            {
                VerifyOrganizationDeleteRights(session, organization);
            }

            return GetCountOfElements(session, element);
        }

        private static void DeleteProjectExternalEntities(RiaSession outerSession, EntityId projectToDeleteId)
        {
            // A new RiaSession built from the caller's session info and identity gives this phase
            // its own transaction. The using block disposes it whether the phase commits or
            // throws.
            using (RiaSession session = new RiaSession(outerSession.SessionInfo, outerSession.Identity))
            {
                // Snapshot isolation makes every read in this phase see the data as of the start
                // of the transaction; the database must allow snapshot isolation.
                session.BeginTransaction(IsolationLevel.Snapshot);
                // Declared outside try and filled right after loading, so ProcessException can
                // name the project. If the load itself fails, the name stays empty.
                var projectName = string.Empty;
                try
                {

                    // The project is reloaded by EntityId in this session; the caller's Project
                    // object is not used here.
                    Project projectToDelete = EntityService.QueryEntity<Project>(session, projectToDeleteId);
                    projectName = projectToDelete.Name;

                    Log.InfoFormat("Deleting project '{0}'. Removing external references...", projectName);

                    // Incoming dependency relationships held in Clients are deleted before any
                    // other cleanup in this phase.
                    foreach (IDependsRelationship clientDependency in projectToDelete.Clients)
                    {
                        session.Delete(clientDependency);
                    }

                    RemoveProjectUserBoardTiles(session, projectToDelete);

                    RemoveValueStreams(session, projectToDelete);

                    RemoveProjectOrOrganizationConfigurationElements(session, projectToDelete.ProjectConfiguration);

                    RemoveExternalBacklogContexts(session, projectToDelete);

                    RemoveProjectKeyPerformanceIndicators(session, projectToDelete);

                    RemoveProjectIcsFileSettings(session, projectToDelete.GetProjectIcsFileSettings(session));

                    RemoveObjectifTaskConfigurations(session, projectToDelete.ObjectifTaskConfigurations);

                    RemoveProjectExternalReferencingElements(session, projectToDelete);

                    // Package states in the subtree are reset before the project's own current
                    // state.
                    RemovePackageCurrentStates(session, projectToDelete);
                    ResetCurrentState(session, projectToDelete);

                    // With isOrganization false, every pattern in the project's subtree is
                    // cleared, with no exclusion for nested elements.
                    ResetPatternProperties(session, projectToDelete.HierarchicalOwnerId, false);

                    RemoveProjectSpecificSettings(session, projectToDelete);

                    RemoveRestApiConfigurationReferences(session, projectToDelete);

                    RemoveStereotypeSettings(session, projectToDelete);

                    RemoveElementAccesses(session, projectToDelete);

                    RemoveDescriptionDocuments(session, projectToDelete);

                    RemoveElementNotifications(session, projectToDelete);

                    ResetChatProjectGroups(session, projectToDelete);

                    ResetMessageSharedElements(session, projectToDelete);

                    RemoveTextSnippetReferences(session, projectToDelete);

                    RemoveElementLocks(session, projectToDelete);

                    RemoveExtensionCommands(session, projectToDelete);

                    RemoveExternalQueryReferences(session, projectToDelete);

                    RemoveMailAttachments(session, projectToDelete);

                    RemoveExternalDomainDependencies(session, projectToDelete);

                    // Flush writes all pending deletes and updates before Commit. A failure in
                    // either goes to ProcessException, which rolls back this phase only.
                    session.Flush();
                    session.Commit();
                }
                catch (Exception ex)
                {
                    // ProcessException throws on every path, so DeleteProject never moves on to
                    // the next phase after a failure.
                    ProcessException(session, ex, DeletePhase.DeleteProjectExternalReferences, projectName);
                }
            }
        }

        /// <summary>
        /// Deletes the whole value stream that contains the project, not only the project's
        /// membership in it. A project without a value stream reports false.
        /// </summary>
        private static bool RemoveValueStreams(RiaSession session, Project projectToDelete)
        {
            if (projectToDelete.ContainedInValueStream == null)
            {
                return false;
            }

            session.Delete(projectToDelete.ContainedInValueStream);

            return true;
        }

        /// <summary>
        /// Deletes the configuration's hierarchical-query and document-template assignments for
        /// stereotypes. Any non-null configuration reports true, even when both lists are empty,
        /// and in DeleteOrganization that forces the flush.
        /// </summary>
        private static bool RemoveProjectOrOrganizationConfigurationElements(RiaSession session, ContextElementConfiguration contextElementConfiguration)
        {
            if (contextElementConfiguration == null)
            {
                return false;
            }

            foreach (var availableHierarchicalQueriesForStereotype in contextElementConfiguration.AvailableHierarchicalQueriesForStereotypes)
            {
                session.Delete(availableHierarchicalQueriesForStereotype);
            }

            foreach (var availableDocumentTemplateForStereotype in contextElementConfiguration.AvailableDocumentTemplatesForStereotypes)
            {
                session.Delete(availableDocumentTemplateForStereotype);
            }

            return true;
        }

        private static bool RemoveExternalBacklogContexts(RiaSession session, IElement elementToDelete)
        {
            bool removed = false;
            ISession nHibSession = session.GetNHibernateSession();

            StringBuilder sb = new StringBuilder();
            // Customized view type contexts stored outside the subtree whose server element lies
            // inside it are deleted. Contexts stored inside the subtree are not matched.
            sb.AppendLine("select cvtc from CustomizedViewTypeContext as cvtc");
            sb.AppendLine("inner join cvtc.ServerElement as ce");
            sb.AppendLine("where cvtc.HierarchicalOwnerId not like :ownerIdPattern");
            sb.AppendLine("  and ce.HierarchicalOwnerId like :ownerIdPattern");
            var strQ = sb.ToString();

            IList<CustomizedViewTypeContext> customizedViewTypeContexts;
            try
            {
                customizedViewTypeContexts = nHibSession.CreateQuery(strQ)
                    .SetParameter("ownerIdPattern", elementToDelete.HierarchicalOwnerId + "%")
                    .List<CustomizedViewTypeContext>();
            }
            catch (System.Exception exception)
            {
                throw;
            }
            foreach (var customizedViewTypeContext in customizedViewTypeContexts)
            {
                session.Delete(customizedViewTypeContext);
                removed = true;
            }

            return removed;
        }

        private static bool RemoveObjectifTaskConfigurations(RiaSession session, IList<ObjectifTaskConfiguration> tasks)
        {
            bool removed = false;

            // Only tasks bound to a context element or to an executed extension are deleted.
            // ToList takes a snapshot of the filtered set, so the deletions do not run while tasks
            // is being enumerated.
            foreach (var t in tasks.Where(t => t.ContextElement != null || t.ExecutedExtension != null).ToList())
            {
                session.Delete(t);
                removed = true;
            }

            return removed;
        }

        private static bool RemoveProjectIcsFileSettings(RiaSession session, IEnumerable<ProjectIcsFileSettings> settings)
        {
            bool removed = false;
            // Deletes each ICS file setting passed in; an empty sequence reports false.
            foreach (var setting in settings)
            {
                session.Delete(setting);
                removed = true;
            }

            return removed;
        }

        // Deletes the project content in a separate session and flags the project as deleted.
        private static void DeleteProjectContent(RiaSession outerSession, EntityId projectToDeleteId)
        {
            // Second phase, with its own session and snapshot transaction as in the first phase.
            // It reloads the project by EntityId, so it sees what the first phase committed.
            using (RiaSession session = new RiaSession(outerSession.SessionInfo, outerSession.Identity))
            {
                var projectName = string.Empty;
                session.BeginTransaction(IsolationLevel.Snapshot);
                try
                {

                    Project projectToDelete = EntityService.QueryEntity<Project>(session, projectToDeleteId);
                    projectName = projectToDelete.Name;

                    Log.InfoFormat("Deleting project '{0}'. Removing project content...", projectName);

                    // The ids of all content to delete are gathered into one map and removed by a
                    // single bulk call. Add throws ArgumentException if the same id is gathered
                    // twice, which ends the phase through ProcessException.
                    IDictionary<long, Type> entitiesToDelete = new Dictionary<long, Type>();

                    foreach (IPackage packageToDelete in projectToDelete.Packages)
                    {
                        entitiesToDelete.Add(packageToDelete.Id, typeof(IPackage));
                    }

                    // Only root activities are gathered.
                    foreach (Activity activity in projectToDelete.RootActivities)
                    {
                        entitiesToDelete.Add(activity.Id, typeof(Activity));
                    }

                    // Guideline domain elements are picked by exact subtype name from the
                    // project's own DomainElements collection.
                    foreach (IDomainElement guidelineElement in projectToDelete.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper.Guideline"))
                    {
                        entitiesToDelete.Add(guidelineElement.Id, typeof(IDomainElement));
                    }

                    foreach (SettingGroup settingGroup in projectToDelete.SettingGroups)
                    {
                        entitiesToDelete.Add(settingGroup.Id, typeof(SettingGroup));
                    }

                    foreach (QueryInstanceContextElement contextElement in GetQueryInstanceContextElements(session, projectToDelete))
                    {
                        entitiesToDelete.Add(contextElement.Id, typeof(QueryInstanceContextElement));
                    }

                    foreach (HierarchicalQueryContextElement contextElement in GetHierarchicalQueryContextElements(session, projectToDelete))
                    {
                        entitiesToDelete.Add(contextElement.Id, typeof(HierarchicalQueryContextElement));
                    }

                    foreach (ViewGroup viewGroup in projectToDelete.ViewGroups)
                    {
                        entitiesToDelete.Add(viewGroup.Id, typeof(ViewGroup));
                    }

                    foreach (ProjectGroup projectGroup in projectToDelete.ProjectGroups)
                    {
                        entitiesToDelete.Add(projectGroup.Id, typeof(ProjectGroup));
                    }

                    foreach (ElementHierarchyAccess elementHierarchyAccess in projectToDelete.ElementHierarchyAccess)
                    {
                        entitiesToDelete.Add(elementHierarchyAccess.Id, typeof(ElementHierarchyAccess));
                    }

                    foreach (VariationConfiguration variationConfiguration in projectToDelete.VariationConfigurations)
                    {
                        entitiesToDelete.Add(variationConfiguration.Id, typeof(VariationConfiguration));
                    }

                    // For each project user, the user's setting groups, view groups, profile
                    // relationships and view-group relationships are gathered; the ProjectUser
                    // rows themselves are not added to the map.
                    foreach (var projectUser in projectToDelete.ProjectUsers)
                    {
                        foreach (SettingGroup settingGroup in projectUser.SettingGroups)
                        {
                            entitiesToDelete.Add(settingGroup.Id, typeof(SettingGroup));
                        }

                        foreach (ViewGroup viewGroup in projectUser.ViewGroups)
                        {
                            entitiesToDelete.Add(viewGroup.Id, typeof(ViewGroup));
                        }

                        foreach (ProjectUserProfileRshp childProjectUserProfileRshp in projectUser.ChildProjectUserProfileRshps)
                        {
                            entitiesToDelete.Add(childProjectUserProfileRshp.Id, typeof(ProjectUserProfileRshp));
                        }

                        foreach (ViewGroupUserRelationship viewGroupUserRelationship in projectUser.ViewGroupUserRelationships)
                        {
                            entitiesToDelete.Add(viewGroupUserRelationship.Id, typeof(ViewGroupUserRelationship));
                        }
                    }

                    EntityConflictExtensions.DeleteEntities(session.GetNHibernateSession(), entitiesToDelete);

                    // IsDeleted is set after the bulk delete and committed in the same
                    // transaction. The project row itself stays until the final phase.
                    projectToDelete.IsDeleted = true;

                    session.Flush();
                    session.Commit();
                }
                catch (Exception ex)
                {
                    ProcessException(session, ex, DeletePhase.DeleteProjectContent, projectName);
                }
            }
        }

        /// <summary>
        /// Set DeletePending of the project and delete it together with its remaining settings. 
        /// Flush transaction to database and commit transaction. 
        /// </summary>
        /// <param name="outerSession">The session of the parent level.</param>
        /// <param name="projectToDeleteId">The project to delete.</param>
        private static void DeleteProjectFinalizeDelete(RiaSession outerSession, EntityId projectToDeleteId)
        {
            // Final phase in its own session. By now the two earlier phases have committed, so a
            // failure here leaves the project partly removed.
            using (RiaSession session = new RiaSession(outerSession.SessionInfo, outerSession.Identity))
            {
                var projectName = string.Empty;

                session.BeginTransaction(IsolationLevel.Snapshot);
                try
                {
                    Project projectToDelete = EntityService.QueryEntity<Project>(session, projectToDeleteId);
                    projectName = projectToDelete.Name;
                    // The Uuid is captured while the project is loaded, because the project
                    // settings are found by it after the project has been queued for deletion.
                    var projectUuid = projectToDelete.Uuid;

                    Log.InfoFormat("Deleting project '{0}'. Finalizing...", projectName);

                    // DeletePending is set on the loaded project in the same transaction that
                    // queues the project's deletion.
                    projectToDelete.DeletePending = true;

                    IDictionary<long, Type> entitiesToDelete = new Dictionary<long, Type>();
                    entitiesToDelete.Add(projectToDelete.Id, typeof(Project));

                    // Domain elements of the SelectTargetSettings subtype that reference the
                    // project are deleted together with it.
                    foreach (IDomainElement contextElementWithSelectTarget in projectToDelete.GetReferencingElements(session).OfType<IDomainElement>()
                        .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetSettings"))
                    {
                        entitiesToDelete.Add(contextElementWithSelectTarget.Id, typeof(IDomainElement));
                    }

                    foreach (IPropertyType propertyType in projectToDelete.GetProjectPropertyTypes(session))
                    {
                        entitiesToDelete.Add(propertyType.Id, typeof(IPropertyType));
                    }

                    var nHibernateSession = session.GetNHibernateSession();

                    EntityConflictExtensions.DeleteEntities(nHibernateSession, entitiesToDelete);
                    // The settings lookup uses the captured Uuid after the entity deletion has
                    // been queued.
                    DeleteProjectSettings(nHibernateSession, projectUuid);

                    session.Flush();
                    session.Commit();
                }
                catch (Exception ex)
                {
                    ProcessException(session, ex, DeletePhase.DeleteProjectFinalize, projectName);
                }
            }
        }

        /// <summary>
        /// Finds domain elements of the ProjectSettings subtype whose property ProjectUuid has a
        /// string value equal to the Guid's hyphenated lowercase text, and calls Remove on each.
        /// </summary>
        private static void DeleteProjectSettings(ISession session, Guid projectUuid)
        {
            IList<IDomainElement> projectSettings = session.CreateCriteria<IDomainElement>()
                .CreateAlias("DomainElementProperties", "dep", NHibernate.SqlCommand.JoinType.InnerJoin)
                .Add(Restrictions.Eq("dep.PropertyName", "ProjectUuid"))
                .Add(Restrictions.Eq("dep.ValueAsString", projectUuid.ToString()))
                .Add(Restrictions.Eq("SubtypeName", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings"))
                .List<IDomainElement>();

            foreach (IElement domEl in projectSettings)
            {
                domEl.Remove();
            }
        }

        /// <summary>
        /// Checks some conditions before project delete.
        /// 1. Is session set?
        /// 2. Is project set?
        /// 3. Is project protection disabled?
        /// 4. Does the DatabaseUser have the right to edit the project users of the current project?
        /// </summary>
        /// <param name="session">The server session provided; may not be null.</param>
        /// <param name="projectToDelete">The project to delete; may not be null.</param>
        private static void CheckCanDeleteProject(RiaSession session, Project projectToDelete)
        {
            // The checks run in this order, so a protected project is refused before the database
            // user is looked up, and a missing database user is reported before permissions are
            // checked.
            if (session == null)
            {
                throw new ArgumentNullException("session", "session is not set.");
            }

            if (projectToDelete == null)
            {
                throw new ArgumentNullException("projectToDelete", "Project to delete is not set.");
            }

            if (!projectToDelete.DeleteProtectionDisabled)
            {
                throw new InvalidOperationException("_MESSAGE_|DeleteProjectOperation_DeleteOfProjectDisabled");
            }

            var databaseUser = session.GetDatabaseUser();
            if (databaseUser == null)
            {
                throw new ArgumentException("Session does not have connected DatabaseUser.", "session");
            }

            if (!databaseUser.CanEditProjectUsers(projectToDelete))
            {
                // Message keys use a pipe-separated form, _MESSAGE_|key|argument; here the
                // argument is the user's login.
                throw new InvalidOperationException(string.Format("_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|{0}", databaseUser.Login));
            }
        }

        /// <summary>
        /// Same sequence as CheckCanDeleteProject, but checks CanEditUsers on the organization.
        /// Returns normally only when every check passes; otherwise it throws
        /// ArgumentNullException, ArgumentException or InvalidOperationException.
        /// </summary>
        private static void VerifyOrganizationDeleteRights(RiaSession session, Organization organizationToDelete)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session", "Session is not set.");
            }

            if (organizationToDelete == null)
            {
                throw new ArgumentNullException("organizationToDelete", "Organization to delete is not set.");
            }

            if (!organizationToDelete.DeleteProtectionDisabled)
            {
                throw new InvalidOperationException("_MESSAGE_|DeleteElementsService_Exception_DeleteOfOrganizationDisabled");
            }

            var databaseUser = session.GetDatabaseUser();
            if (databaseUser == null)
            {
                throw new ArgumentException("Session does not have connected DatabaseUser.", "session");
            }

            if (databaseUser.CanEditUsers(organizationToDelete))
            {
                return;
            }

            throw new InvalidOperationException("_MESSAGE_|DeleteOrganization_CouldNotDeleteOrg"
                                                + "_MESSAGE_|CoreComponent_Exceptions_UserHasInsufficientRightsForOperation|" + databaseUser.Login);
        }

        public ViewData GetCountOfProjectElementsToDelete(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null context fails here as not a project, because as yields null.
            var projectToDelete = contextEntity as Project;
            if (projectToDelete == null)
            {
                throw new ArgumentException("Entity is not a project.", "contextEntity");
            }

            //
            // Check called operation again to rely not only on the UI's check.
            //

            CheckCanDeleteProject(session, projectToDelete);

            // Counting runs only after the full project delete checks, so a user who may not
            // delete the project gets an exception instead of a count.
            return GetCountOfElements(session, projectToDelete);
        }

        /// <summary>
        /// Counts every IElement row whose owner id starts with the parent's, the parent included.
        /// For example, if 40 other elements carry owner ids beginning with the project's, Count is
        /// 41.
        /// </summary>
        private static ElementsToDeleteCountInfoData GetCountOfElements(RiaSession session, IElement parentElement)
        {
            ISession nHibSession = session.GetNHibernateSession();

            var sb = new StringBuilder();
            sb.AppendLine("select count(*) from IElement as e");
            sb.AppendLine("where e.HierarchicalOwnerId like :ownerIdPattern");

            var count = nHibSession.CreateQuery(sb.ToString())
                .SetParameter("ownerIdPattern", parentElement.HierarchicalOwnerId + "%")
                .UniqueResult<long>();
            return new ElementsToDeleteCountInfoData { Count = count };
        }

        private static void ProcessException(RiaSession session, Exception exception, DeletePhase phase, string projectName)
        {
            var isDeadlockOrTimeout = false;
            GenericADOException outerException = exception as GenericADOException;
            if (outerException != null && outerException.InnerException != null)
            {
                var innerException = outerException.InnerException as SqlException;
                // Only a GenericADOException wrapping a SqlException with one of the two listed
                // error numbers takes the deadlock branch. Any other exception, including a bare
                // SqlException, takes the else branch.
                isDeadlockOrTimeout = innerException != null && (innerException.Number == 3960 || innerException.Number == 1205);
            }

            if (isDeadlockOrTimeout)
            {
                try
                {
                    // Rollback failures are swallowed so that the user-facing message below is
                    // still thrown.
                    session.Rollback();
                }
                catch (Exception)
                { }

                // A failure in the first two phases reports the project as not deleted, and a
                // failure in the final phase reports it as partially deleted. The project name
                // follows after a pipe, e.g. key|Alpha for a project named Alpha.
                if (phase == DeletePhase.DeleteProjectExternalReferences || phase == DeletePhase.DeleteProjectContent)
                {
                    throw new Exception("_MESSAGE_|DeleteProjectOperation_NotDeleted" + "|" + projectName);
                }

                throw new Exception("_MESSAGE_|DeleteProjectOperation_PartiallyDeleted" + "|" + projectName);
            }
            else
            {
                // other unexpected exceptions are just re-thrown.
                session.Rollback();
                // Any other exception is rolled back and rethrown as the same exception object.
                throw exception;
            }
        }

        private static void VerifyOrganizationExternalReferences(RiaSession session, Organization organizationToDelete)
        {
            ISession nHibernateSession = session.GetNHibernateSession();

            // All four conditions are gathered before any decision, so one error message can list
            // every reason at once.
            var hasChildOrganizations = organizationToDelete.ChildOrganizations.Count > 0;
            IList<Project> subordinatedProjects = GetOrganizationProjects(nHibernateSession, organizationToDelete);
            IList<ProjectUser> externalProjectUsers = GetExternalProjectUsers(nHibernateSession, organizationToDelete);
            IList<ResourceRequest> externalResourceRequests = GetExternalResourceRequests(nHibernateSession, organizationToDelete);

            if (!hasChildOrganizations
                && subordinatedProjects.Count == 0
                && externalProjectUsers.Count == 0
                && externalResourceRequests.Count == 0)
            {
                return;
            }

            // The message grows as a pipe-delimited chain of keys. For example, with child
            // organizations and subordinate projects it becomes the CouldNotDeleteOrg key followed
            // by
            // |_MESSAGE_|DeleteOrganization_OrgInHierarchyError|_MESSAGE_|DeleteOrganization_ProjectInHierarchyError.
            var error = "_MESSAGE_|DeleteOrganization_CouldNotDeleteOrg";
            if (hasChildOrganizations)
            {
                error += "|_MESSAGE_|DeleteOrganization_OrgInHierarchyError";
            }

            if (subordinatedProjects.Count > 0)
            {
                error += "|_MESSAGE_|DeleteOrganization_ProjectInHierarchyError";
            }

            if (externalProjectUsers.Count > 0)
            {
                // Null projects are dropped and duplicates removed by reference. The qualified
                // names are sorted with the default string comparer and appended in that order;
                // each name already starts with a pipe.
                List<Project> projects = externalProjectUsers.Select(pu => pu.Project).Where(p => p != null).Distinct().ToList();
                error += "|_MESSAGE_|DeleteOrganization_ExternalProjectUsers";
                error = projects.Select(GetQualifiedProjectName).OrderBy(s => s).ToList().Aggregate(error, (current, project) => current + project);
            }

            if (externalResourceRequests.Count > 0)
            {
                // Same composition for the projects that request resources from pools inside the
                // subtree.
                List<Project> projects = externalResourceRequests.Select(rr => rr.Project).Where(p => p != null).Distinct().ToList();
                error += "|_MESSAGE_|DeleteOrganization_ExternalResourcePools";
                error = projects.Select(GetQualifiedProjectName).OrderBy(s => s).ToList().Aggregate(error, (current, project) => current + project);
            }

            throw new Exception(error);
        }

        /// <summary>
        /// Every project whose owner id starts with the organization's; any result blocks the
        /// deletion.
        /// </summary>
        private static IList<Project> GetOrganizationProjects(ISession session, Organization organizationToDelete)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT pr FROM Project AS pr");
            sb.AppendLine("WHERE pr.HierarchicalOwnerId LIKE :ownerIdPattern");

            return session.CreateQuery(sb.ToString())
                .SetParameter("ownerIdPattern", organizationToDelete.HierarchicalOwnerId + "%")
                .List<Project>();
        }

        /// <summary>
        /// Project users whose user lies inside the organization's subtree but whose owning project
        /// lies outside it.
        /// </summary>
        private static IList<ProjectUser> GetExternalProjectUsers(ISession session, Organization organizationToDelete)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT pu FROM ProjectUser pu");
            sb.AppendLine("INNER JOIN pu.User cu");
            sb.AppendLine("INNER JOIN pu.Owner pr");
            sb.AppendLine("WHERE cu.HierarchicalOwnerId LIKE :ownerIdPattern AND pr.HierarchicalOwnerId NOT LIKE :ownerIdPattern");
            return session.CreateQuery(sb.ToString())
                .SetParameter("ownerIdPattern", organizationToDelete.HierarchicalOwnerId + "%")
                .List<ProjectUser>();
        }

        /// <summary>
        /// Resource requests stored outside the subtree that target a resource pool inside it.
        /// </summary>
        private static IList<ResourceRequest> GetExternalResourceRequests(ISession session, Organization organizationToDelete)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT rr FROM ResourceRequest rr");
            sb.AppendLine("INNER JOIN rr.ResourcePool rp");
            sb.AppendLine("WHERE rp.HierarchicalOwnerId LIKE :ownerIdPattern AND rr.HierarchicalOwnerId NOT LIKE :ownerIdPattern");
            return session.CreateQuery(sb.ToString())
                .SetParameter("ownerIdPattern", organizationToDelete.HierarchicalOwnerId + "%")
                .List<ResourceRequest>();
        }

        private static string GetQualifiedProjectName(Project project)
        {
            // Produces |_MESSAGE_|DeleteOrganization_ExternalProject|name|parent name. The project
            // must have a ParentOrganization, or reading its Name fails.
            return "|_MESSAGE_|DeleteOrganization_ExternalProject|" + project.Name + "|" + project.ParentOrganization.Name;
        }

        public ViewData RemoveValueStreamProject(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // As elsewhere, a null context returns null, and any other non-ValueStream context is
            // rejected.
            if (contextEntity == null) return null;

            ValueStream valueStreamToDelete = contextEntity as ValueStream;
            if (valueStreamToDelete == null)
            {
                throw new ArgumentException("Entity is not an ValueStream", "contextEntity");
            }

            // Only the external backlog contexts of the value stream's project are removed. The
            // value stream and its project stay, and a value stream without a project changes
            // nothing.
            var valueStreamProject = valueStreamToDelete.ValueStreamProject;
            if (valueStreamProject != null)
            {
                RemoveExternalBacklogContexts(session, valueStreamProject);
            }

            return null;
        }

        private static bool ResetCurrentState(RiaSession session, IElement contextElement)
        {
            // The null-conditional check returns false for a null element as well as for an
            // element without a current state; otherwise the state is cleared and the element
            // saved.
            if (contextElement?.CurrentState == null)
            {
                return false;
            }

            contextElement.CurrentState = null;
            session.SaveOrUpdate(contextElement);
            return true;
        }
        #endregion
    }
}

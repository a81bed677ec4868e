/*
 * Maps an Organization entity to WorkspaceOrganizationViewData and back, and creates new
 * organizations under a parent. When a source entity exists, CopyFromEntity first gathers the
 * user's organization settings, current user and profiles, the state machines and the stereotypes.
 * It then copies scalar fields and converts the gathered objects into child view data. Before the
 * stereotype list is read, three NHibernate eager-fetch queries run in the same session, and a
 * list of root stereotype hids is stored in extended session data. AfterCopyFromEntity reads
 * resultViewData.StereoTypeCache, so it relies on CopyFromEntity having filled it. CopyToEntity
 * writes back only the name, short name and font fields, then saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.CommandsCache;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    /// <summary>
    /// WorkspaceOrganizationViewDataService
    /// </summary>
    public class WorkspaceOrganizationViewDataService : EntityViewDataServiceBase<WorkspaceOrganizationViewData, Organization>
    {
        /// <summary>
        /// Copies from entity.
        /// </summary>
        /// <param name="session">Server session.</param>
        /// <param name="resultViewData">The view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntity(
            RiaSession session,
            WorkspaceOrganizationViewData resultViewData,
            object parentEntity,
            Organization sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Clamps one level below the requested depth at zero: depth 2 gives 1, while depth 1
            // and depth 0 both give 0, never -1. It is used only for the single settings and
            // current-user views; the collections further down get the full depth.
            var depthBelow = Math.Max(0, depth - 1);
            OrganizationSettings organizationSettings = null;
            User currentUser = null;
            // These start as empty lists, so with a null source entity the three collection
            // conversions at the end still get empty input rather than null.
            IEnumerable<Profile> availableProfiles = new List<Profile>();
            IEnumerable<IStereoType> stereotypesCache = new List<IStereoType>();
            IEnumerable<IStateMachine> availableStateMachines = new List<IStateMachine>();

            if (sourceEntity != null)
            {
                // The database user drives the admin check and the settings lookup, while
                // currentUser may be null and is guarded before its profiles are read.
                var session_user = session.GetDatabaseUser();
                currentUser = session.GetSessionUserOrDefault();

                resultViewData.CurrentUserIsAdminInContext = session_user.IsAdminInContext(sourceEntity);

                // Takes the first settings entry whose OrganizationUuid string equals the entity's
                // Uuid as text; with no match it stays null and OrganizationSettings is left unset
                // below.
                organizationSettings = session_user.GetOrganizationSettings(session)
                    .FirstOrDefault(cur => cur.OrganizationUuid == sourceEntity.Uuid.ToString());
                if (currentUser != null)
                {
                    availableProfiles = currentUser.GetAvailableProfiles();
                }

                resultViewData.HierarchicalOwnerId = sourceEntity.HierarchicalOwnerId;
                availableStateMachines = IStateMachineExtension.GetAllStateMachinesInContext(session, sourceEntity);

                PatternCommandsService.InitContextPatternCommandsCache(session, sourceEntity);

                // The results of these fetch queries are discarded, so their only effect is on
                // what the NHibernate session has already loaded before the stereotypes are read
                // on the next line.
                FetchStereoTypeCollections(session, sourceEntity);
                stereotypesCache = GetContextStereoTypes(session, sourceEntity);
            }
            else
            {
                // With no source entity, the owner id is set to an empty string rather than left
                // at its default.
                resultViewData.HierarchicalOwnerId = string.Empty;
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    // add grand child cout for depth 1.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.OrganizationKind = sourceEntity.OrganizationKind;
                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.DefaultFontName = sourceEntity.DefaultFontName;
                resultViewData.DefaultFontSize = sourceEntity.DefaultFontSize;
                resultViewData.DeleteProtectionDisabled = sourceEntity.DeleteProtectionDisabled;

                if (sourceEntity.Owner != null)
                {
                    // For an existing organization, the owner comes from the entity itself; the
                    // branch below uses parentEntity only when there is no source entity.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            if (organizationSettings != null)
            {
                resultViewData.OrganizationSettings =
                    ViewDataServiceFactory.QueryViewData<OrganizationSettingsViewData>(
                        session, organizationSettings, depthBelow, filter);
            }

            if (currentUser != null)
            {
                resultViewData.CurrentUser = ViewDataServiceFactory.QueryViewData<CurrentUserViewData>(
                    session, currentUser, depthBelow, filter);
            }

            // Profiles, stereotypes and state machines are converted at the full depth, unlike the
            // two single objects above, which use depthBelow.
            resultViewData.Profiles = ViewDataServiceFactory.QueryViewDataCollection<ProfileViewData>(
                session, availableProfiles, depth, filter);

            resultViewData.StereoTypeCache = ViewDataServiceFactory.QueryViewDataCollection
                <CachedStereoTypeViewData>(session, stereotypesCache, depth, filter);
            resultViewData.AvailableStateMachines =
                ViewDataServiceFactory.QueryViewDataCollection<AvailableStateMachineViewData>(
                    session, availableStateMachines, depth, filter);
        }

        private IEnumerable<IStereoType> GetContextStereoTypes(
            RiaSession session,
            Organization sourceEntity)
        {
            // The hids are put into the session's extended data under this key before the
            // stereotypes of the organization are returned, so they stay available to later work
            // in the same session.
            var hids = CachedStereoTypeViewDataService.GetArtifactRootStereoTypeHids(session);
            session.SetExtendedSessionData("StereoTypeCacheArtifactRootStereoTypes", hids);
            return sourceEntity.GetAllStereoTypesOfOrganization(session);
        }

        /// <summary>
        /// Copies to entity.
        /// </summary>
        /// <param name="session">Server session.</param>
        /// <param name="targetEntity">The target entity.</param>
        /// <param name="sourceViewData">The source view data.</param>
        protected override void CopyToEntity(RiaSession session, Organization targetEntity,
            WorkspaceOrganizationViewData sourceViewData)
        {
            // Only these four fields are written back; OrganizationKind, DeleteProtectionDisabled
            // and the other values copied out in CopyFromEntity are not changed here.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.ShortName = sourceViewData.ShortName;

            targetEntity.DefaultFontName = sourceViewData.DefaultFontName;
            targetEntity.DefaultFontSize = sourceViewData.DefaultFontSize;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new instance of the entityType with the supplied parentEntity
        /// setup as the parent entity associated with the new instance.
        /// </summary>
        /// <param name="session">Server session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <returns>A new instance of the entity type.</returns>
        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Organization result = null;

            // Organization is tested before IElement, so an organization parent becomes
            // ParentOrganization. Any other parent type that is not a wrapper returns null. A null
            // parentEntity reaches GetType below and throws.
            if (parentEntity is Organization)
            {
                var parent = (Organization) parentEntity;
                result = new Organization();
                result.ParentOrganization = parent;
            }
            else if (parentEntity is IElement)
            {
                var namedElement = (IElement) parentEntity;
                result = new Organization();
                // For an element parent, the new organization is attached through the parent's
                // owned-elements collection instead of a parent property.
                namedElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the domain wrapper and recurses, so a wrapped Organization or IElement
                // is handled like the bare instance, and a wrapped object of any other type yields
                // null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Code to be executed after loading a viewdata instance from an entity.
        /// </summary>
        /// <param name="session">Server session.</param>
        /// <param name="resultViewData">The view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter.</param>
        protected override void AfterCopyFromEntity(
            RiaSession session, 
            WorkspaceOrganizationViewData resultViewData,
            object parentEntity,
            Organization sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Forms for the organization's context are applied to the stereotype cache built in
            // CopyFromEntity.
            var forms = sourceEntity.GetContextForms(session);
            CachedStereoTypeViewDataService.SetDefaultFormsData(session, resultViewData.StereoTypeCache, forms);
        }

        private void FetchStereoTypeCollections(RiaSession session, Organization organizationInstance)
        {
            var nhSession = session.GetNHibernateSession();

            // Selects stereotypes not attached to a project and either attached to no organization
            // or to this one, so global stereotypes are included along with the organization's
            // own.
            var projectFilter = NHibernate.Criterion.Restrictions.IsNull("ParentAsProject");
            var organizationFilter = NHibernate.Criterion.Restrictions.Disjunction();
            organizationFilter.Add(NHibernate.Criterion.Restrictions.IsNull("ParentAsOrganization"));
            organizationFilter.Add(NHibernate.Criterion.Restrictions.Eq("ParentAsOrganization", organizationInstance));
            // Each collection gets a fresh criteria object, because Fetch is added to the criteria
            // it is called on, and each query then joins a single collection.
            try
            {
                var criteria = GetStereoTypeCriteria(nhSession, organizationFilter, projectFilter);
                this.ExecuteFetchCriteria(criteria, "Forms");

                criteria = GetStereoTypeCriteria(nhSession, organizationFilter, projectFilter);
                this.ExecuteFetchCriteria(criteria, "TextSnippets");

                criteria = GetStereoTypeCriteria(nhSession, organizationFilter, projectFilter);
                this.ExecuteFetchCriteria(criteria, "StereotypeSettings");
            }
            catch (Exception e)
            {
                // Any failure in the fetch queries is only written to the console. CopyFromEntity
                // continues, and the stereotypes are still read on the following line.
                Console.WriteLine(e);
            }
        }

        private NHibernate.ICriteria GetStereoTypeCriteria(
            NHibernate.ISession session,
            NHibernate.Criterion.Disjunction contextOrganizationFilter,
            NHibernate.Criterion.AbstractCriterion projectFilter)
        {
            return session.CreateCriteria(typeof(IStereoType))
                .Add(projectFilter)
                .Add(contextOrganizationFilter);
        }

        private IList<IStereoType> ExecuteFetchCriteria(NHibernate.ICriteria criteria, string fetchCollectionName)
        {
            // Joining a collection returns one row per child, so
            // DistinctRootEntityResultTransformer collapses them. For example, a stereotype with
            // three forms comes back once instead of three times.
            return criteria.Fetch(NHibernate.SelectMode.Fetch, fetchCollectionName)
                 .SetResultTransformer(new NHibernate.Transform.DistinctRootEntityResultTransformer())
                 .List<IStereoType>();
        }
    }
}

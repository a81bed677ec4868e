/*
 * Builds the ProjectViewData for a project: basic project fields, the current user's role and
 * profiles, project settings, command caches, the stereotype cache, the search view and the
 * functional scope. CopyFromEntity first resolves the database user and project user. It
 * prefetches pattern commands and stereotype collections into the NHibernate session and stores
 * values under extended session data keys. It then turns entities into nested view data through
 * ViewDataServiceFactory, passing the full depth to collections and one level less to single
 * children. AfterCopyFromEntity adds default forms to the stereotype cache built earlier and
 * initializes available state machines. With a null project, only the parent's owner id and
 * collection views built from empty lists are set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.CommandsCache;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using NHibernate.Util;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    public class ProjectViewDataService : EntityViewDataServiceBase<ProjectViewData, Project>
    {

		private readonly static ILog _logger = LogManager.GetLogger(typeof(ProjectViewDataService));

        protected override void CopyFromEntity(RiaSession session, ProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Single child views (project user, settings, search view, functional scope) are
            // queried one level shallower. Math.Max keeps the result from going negative: depth 2
            // gives 1, and depth 0 gives 0 rather than -1.
            int childDepth = Math.Max(0, depth - 1);
            ProjectUser currentProjectUser = null;
            ProjectSettings projectSettings = null;

            // The defaults are empty lists, not null, so the collection queries near the end still
            // run when there is no project or project user.
            IEnumerable<Profile> assignableProfileList = new List<Profile>();
            IEnumerable<IStateMachine> stateMachineList = new List<IStateMachine>();
            
            Project project = null;
            IEnumerable<IStereoType> stereoTypeCache = new List<IStereoType>();

            object extensionCommandQuery = null;
            IEnumerable<KeyValuePair<object, Type>> additionalCommands = new List<KeyValuePair<object, Type>>();

            if (sourceEntity != null)
            {
                // Extension entities registered under the AdditionalUserDefinedCommandsCache key
                // come back as object/type pairs and later become the view's
                // AdditionalUserDefinedCommandsCache.
                additionalCommands = ViewDataServiceFactory.LoadExtendingEntities<ProjectViewData>(session, "AdditionalUserDefinedCommandsCache", sourceEntity, filter);
            }

            // Both aliases hold the source project, and each gates one of the final child queries
            // (search view and functional scope). They are null exactly when sourceEntity is null.
            project = sourceEntity;

            extensionCommandQuery = sourceEntity;

            if (sourceEntity != null)
            {
                DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();
                if (databaseUser != null)
                {
                    // GetProjectUser may return null. IsAdminInContext is still evaluated and
                    // receives that value.
                    currentProjectUser = databaseUser.GetProjectUser(sourceEntity);
                    resultViewData.CurrentUserIsAdminInContext = databaseUser.IsAdminInContext(sourceEntity, currentProjectUser);

                    if (currentProjectUser != null)
                    {
                        resultViewData.CurrentUserIsProjectAdministrator = currentProjectUser.IsProjectAdministrator;
                        // Only a project user supplies assignable profiles; otherwise Profiles is
                        // built from the empty default list.
                        assignableProfileList = currentProjectUser.GetAvailableProfiles();
                    }
                }

                //[PreFetch]
                PatternCommandsService.InitContextPatternCommandsCache(session, sourceEntity);

                projectSettings = databaseUser.GetProjectSettings(session, sourceEntity);
                if (projectSettings != null)
                {
                    // The full-text search settings are stored in extended session data under
                    // FullTextSearchSettings, where other services using this session can read
                    // them.
                    session.SetExtendedSessionData("FullTextSearchSettings", (projectSettings != null ? projectSettings.FullTextSearchSettings : string.Empty));
                }
                

                
                // [PreFetch] Collections of Stereotypes - VALID for all Object Types
                FetchStereoTypeCollections(session, sourceEntity);

                // This runs after the prefetch, so stereotypes already loaded into the session
                // carry their Forms, TextSnippets and StereotypeSettings collections.
                stereoTypeCache = GetContextStereoTypes(session, sourceEntity);

                if (sourceEntity.ParentOrganization != null)
                {
                    resultViewData.OrganizationName = sourceEntity.ParentOrganization.Name;
                    resultViewData.OrganizationShortName = sourceEntity.ParentOrganization.ShortName;
                }
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are gathered only at depth 1. At any other depth, null is
                // passed to the command cache queries below.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.ProjectKind = sourceEntity.ProjectKind;
                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.CustomColor = sourceEntity.CustomColor;
                resultViewData.CheckInOfficeDocumentsOnDocumentClose = sourceEntity.CheckInOfficeDocumentsOnDocumentClose;
                resultViewData.DefaultFontName = sourceEntity.DefaultFontName;
                resultViewData.DefaultFontSize = sourceEntity.DefaultFontSize;
                resultViewData.DeleteProtectionDisabled = sourceEntity.DeleteProtectionDisabled;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                IEnumerable<ExtensionCommand> extensionCommand = GetItems<ExtensionCommand>(session, sourceEntity.ExtensionCommands, "ExtensionCommands", filter);
                IEnumerable<ConfigurableAiAssistantCommand> configAiAssistentCommand =
                        GetItems<ConfigurableAiAssistantCommand>(session, sourceEntity.ConfigurableAiAssistantCommands, "ConfigurableAiAssistantCommands", filter);

                // The command caches use the full depth and share the same grandchild counts. Each
                // list was first passed through GetItems with its property name and the filter.
                resultViewData.ExtensionCommandCache = ViewDataServiceFactory.QueryViewDataCollection<CachedExtensionCommandViewData>(session, extensionCommand, depth, filter, grandChildCounts);
                resultViewData.ConfigurableAiAssistantCommandCache = ViewDataServiceFactory.QueryViewDataCollection<CachedAiAssistantCommandViewData>(session, configAiAssistentCommand, depth, filter, grandChildCounts);

                resultViewData.AdditionalUserDefinedCommandsCache = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, additionalCommands, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }

            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // These child views sit outside the sourceEntity check, but their inputs are set only
            // when a project exists, so a null project skips them.
            if (currentProjectUser != null)
            {
                resultViewData.CurrentProjectUser = ViewDataServiceFactory.QueryViewData<CurrentProjectUserViewData>(session, currentProjectUser, childDepth, filter);
            }

            if (projectSettings != null)
            {
                resultViewData.ProjectSettings = ViewDataServiceFactory.QueryViewData<ProjectSettingsViewData>(session, projectSettings, childDepth, filter);
            }

            // Both collections are always assigned. Without a project user, Profiles comes from an
            // empty list, and AvailableStateMachines is built from the empty stateMachineList.
            resultViewData.Profiles = ViewDataServiceFactory.QueryViewDataCollection<ProfileViewData>(session, assignableProfileList, depth, filter);
            resultViewData.AvailableStateMachines = ViewDataServiceFactory.QueryViewDataCollection<AvailableStateMachineViewData>(session, stateMachineList, depth, filter);

            if (project != null)
            {
                resultViewData.SearchView = ViewDataServiceFactory.QueryViewData<ProjectSearchViewData>(session, project, childDepth, filter);
            }
            
            // InitializeDefaultForms later reads this StereoTypeCache to attach default forms.
            resultViewData.StereoTypeCache = ViewDataServiceFactory.QueryViewDataCollection<CachedStereoTypeViewData>(session, stereoTypeCache, depth, filter);

            if (extensionCommandQuery != null)
            {
                resultViewData.FunctionalScopeCache = ViewDataServiceFactory.QueryViewData<FunctionalScopeCacheViewData>(session, extensionCommandQuery, childDepth, filter);
            }
        }

        /// <summary>
        /// Stores the artifact root stereotype hids in extended session data under
        /// StereoTypeCacheArtifactRootStereoTypes before listing all stereotypes of the project. An
        /// empty StereoTypeContextKind array is passed as the context kinds.
        /// </summary>
        private IEnumerable<IStereoType> GetContextStereoTypes(RiaSession session, Project sourceEntity)
        {
            var artifactRootHids = CachedStereoTypeViewDataService.GetArtifactRootStereoTypeHids(session);
            session.SetExtendedSessionData("StereoTypeCacheArtifactRootStereoTypes", artifactRootHids);
            return sourceEntity.GetAllStereoTypesOfProject(session, new StereoTypeContextKind[]{});
        }

        /// <summary>
        /// Both steps work on the view data that CopyFromEntity filled. Default forms are matched
        /// against StereoTypeCache first, then available state machines are initialized on the same
        /// view data.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, ProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            InitializeDefaultForms(session, resultViewData, sourceEntity);
            InitAvailableStateMachinesWithSql(session, resultViewData, sourceEntity);
        }

        /// <summary>
        /// Delegates to an AvailableStateMachinesService built for this session and project, which
        /// is handed the view data to initialize.
        /// </summary>
        private static void InitAvailableStateMachinesWithSql(RiaSession session, ProjectViewData resultViewData,
            Project sourceEntity)
        {
            var availableStateMachines = new WorkspaceViewDataServices.StateMachines.AvailableStateMachinesService(session, sourceEntity);
            availableStateMachines.InitializeAvailableStateMachines(resultViewData);
            
        }

        /// <summary>
        /// Loads the forms of the project context and passes them, together with the stereotype
        /// cache, to SetDefaultFormsData.
        /// </summary>
        private static void InitializeDefaultForms(RiaSession session, ProjectViewData resultViewData, Project sourceEntity)
        {
            IList<Form> formsOfProject = sourceEntity.GetContextForms(session);
            CachedStereoTypeViewDataService.SetDefaultFormsData(session, resultViewData.StereoTypeCache, formsOfProject);
        }

        /// <summary>
        /// Copies a stereotype hierarchy onto each search query that has none. The cached
        /// stereotype is looked up by name when QueryStereoType is set, and otherwise by
        /// ObjectiFType. The first match wins, and a query with no match keeps its empty hierarchy.
        /// </summary>
        private void InitializeProjectSearchQueryStereoTypeHierarchy(RiaSession session, ProjectViewData resultViewData)
        {
            // Without a search view or stereotype cache there is nothing to match against, so the
            // method returns at once.
            if (resultViewData.SearchView == null || resultViewData.StereoTypeCache == null)
            {
                return;
            }

            foreach (SearchQueryViewData searchQuery in resultViewData.SearchView.AvailableQueries.Items)
            {
                if (string.IsNullOrWhiteSpace(searchQuery.StereoTypeHierarchy))
                {
                    CachedStereoTypeViewData stereoTypeViewData = null;
                    if (!string.IsNullOrWhiteSpace(searchQuery.QueryStereoType))
                    {
                        stereoTypeViewData = resultViewData.StereoTypeCache.Items.FirstOrDefault(s => s.Name == searchQuery.QueryStereoType);
                    }
                    else
                    {
                        stereoTypeViewData = resultViewData.StereoTypeCache.Items.FirstOrDefault(s => s.ObjectiFType == searchQuery.QueryObjectifType);
                    }

                    if (stereoTypeViewData != null)
                    {
                        searchQuery.StereoTypeHierarchy = stereoTypeViewData.StereoTypeHierarchy;
                    }
                }
            }
        }

        /// <summary>
        /// Eagerly loads the Forms, TextSnippets and StereotypeSettings collections of the
        /// stereotypes visible to the project, using one collection per query. The returned lists
        /// are discarded, which leaves the loaded collections in the NHibernate session.
        /// </summary>
        private void FetchStereoTypeCollections(RiaSession session, Project projectInstance)
        {
            ISession nHibSession = session.GetNHibernateSession();
            
            // Matches stereotypes with no parent organization whose parent project is either null
            // or this project. A stereotype belonging to another project is excluded.
            AbstractCriterion globalSettingFilter = Restrictions.IsNull("ParentAsOrganization");
            
            Disjunction contextProjectFilter = Restrictions.Disjunction();
            contextProjectFilter.Add(Restrictions.IsNull("ParentAsProject"));
            contextProjectFilter.Add(Restrictions.Eq("ParentAsProject", projectInstance));
            const SelectMode selectMode = SelectMode.Fetch;

            try
            {
                // Each fetch starts from new criteria, so every query joins only one collection
                // instead of producing rows for every combination of forms, snippets and settings.
                ICriteria criteria = GetStereoTypeCriteria(nHibSession, globalSettingFilter, contextProjectFilter);

                ExecuteFetchCriteria(criteria, "Forms", selectMode);

                criteria = GetStereoTypeCriteria(nHibSession, globalSettingFilter, contextProjectFilter);
                ExecuteFetchCriteria(criteria, "TextSnippets", selectMode);

                criteria = GetStereoTypeCriteria(nHibSession, globalSettingFilter, contextProjectFilter);
                ExecuteFetchCriteria(criteria, "StereotypeSettings", selectMode);
            }
            catch (Exception exception)
            {
                // Any failure is written to the console and not rethrown, so building the view
                // data continues without the prefetch.
                Console.WriteLine(exception);
            }
        }

        private ICriteria GetStereoTypeCriteria(ISession session, AbstractCriterion organizationFilter, Disjunction contextProjectFilter)
        {
            return session.CreateCriteria<IStereoType>()
                .Add(organizationFilter)
                .Add(contextProjectFilter);
        }

        private IList<IStereoType> ExecuteFetchCriteria(ICriteria criteria, string fetchCollectionName, SelectMode selectMode)
        {
            // A fetch join returns one row per collection element.
            // DistinctRootEntityResultTransformer collapses these rows to a single entry per
            // stereotype.
            return criteria.Fetch(selectMode, fetchCollectionName).SetResultTransformer(new DistinctRootEntityResultTransformer()).List<IStereoType>();
        }
    }
}

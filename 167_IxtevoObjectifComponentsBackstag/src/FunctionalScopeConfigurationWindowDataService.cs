/*
 * Maps a FunctionalScope entity to and from the view data of its configuration window. On load,
 * CopyFromEntity fills the name, owner, stereotype configurations and included scopes.
 * AfterCopyFromEntity then drops forbidden stereotype configs and adds default configs for
 * stereotypes that have none. It also regroups the top-level configs into a tree by super
 * stereotype and proposes access kinds for sub configs it created under Artifact or
 * ArtifactRelationship. On save, CopyToEntity flattens that tree back into one list before the
 * owned lists are persisted. Forbidden hierarchical ids per product profile are queried once per
 * session and cached in the session's extended data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Linq;
using Constants = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants.FunctionalScopeStereoTypeFilters;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// View data service pairing FunctionalScopeConfigurationWindowData with FunctionalScope; the
    /// load and save overrides below rely on each other's tree and flat shapes of the stereotype
    /// configurations.
    /// </summary>
    public class
        FunctionalScopeConfigurationWindowDataService : EntityViewDataServiceBase<
        FunctionalScopeConfigurationWindowData, FunctionalScope>
    {
        /// <inheritdoc />
        protected override bool IgnoreVersionConflicts => true;

        /// <inheritdoc />
        protected override void CopyFromEntity(RiaSession session,
            FunctionalScopeConfigurationWindowData resultViewData,
            object parentEntity,
            FunctionalScope sourceEntity, System.Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            // A null source fails this type test, so a new, not yet existing scope takes the else
            // branch and only gets its owner from the parent.
            if (sourceEntity is IElement)
            {
                GrandChildCounts counts = null;

                // Grandchild counts are computed only at depth 1; at any other depth null is
                // passed to both collection queries below.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;

                // Both owned collections go through GetItems with their property name and the same
                // filter before they are turned into view data.
                var configurations = GetItems(session,
                    sourceEntity.FunctionalScopeStereotypeConfigurations,
                    nameof(FunctionalScope.FunctionalScopeStereotypeConfigurations), filter);

                var compositions = GetItems(session,
                    sourceEntity.IncludedFunctionalScopes,
                    nameof(FunctionalScope.IncludedFunctionalScopes), filter);

                // The configurations come back as a flat collection here; AfterCopyFromEntity
                // later nests them.
                resultViewData.StereotypeConfigurations =
                    ViewDataServiceFactory.QueryViewDataCollection<
                        FunctionalScopeConfigurationStereoTypeViewData>(session, configurations,
                        depth, filter,
                        counts);

                resultViewData.IncludedFunctionalScopes =
                    ViewDataServiceFactory.QueryViewDataCollection<
                        FunctionalScopeCompositionViewData>(session, compositions, depth, filter, counts);

                // A scope without an owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no source entity the owner falls back to the parent, if there is one.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <inheritdoc />
        protected override void AfterCopyFromEntity(RiaSession session,
            FunctionalScopeConfigurationWindowData resultViewData, object parentEntity,
            FunctionalScope sourceEntity,
            System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This must run before the missing configs are added, so that
            // GetConfigurationForStereoType never finds or nests under a forbidden config.
            EnsureExistingStereoTypeConfigsAreAllowed(resultViewData);

            // The context comes from the scope itself or, for a new scope, from its parent; a
            // parent that is not an IElement yields null, which goes to GetContextOrDefault as is.
            IElement contextElement;
            if (sourceEntity != null)
            {
                contextElement = sourceEntity;
            }
            else
            {
                contextElement = parentEntity as IElement;
            }

            //Create default configs for all stereo types to make sure that every possible
            //stereo type has a configuration in the editor window.
            AddConfigurationsForMissingStereoTypes(session, resultViewData,
                session.GetContextOrDefault(contextElement),
                out var createdStereoTypeConfigs);

            // New root configs were appended flat and sub configs were nested under their super
            // config, so the tree is rebuilt only after all additions.
            resultViewData.StereotypeConfigurations =
                GetFlatStereoTypeCollectionAsHierarchy(session, resultViewData.StereotypeConfigurations);

            //Set default access right for Artifacts and ArtifactRelationships in composition
            //We don't know the product profile here,
            //so we suggest removing the access right in the most obvious cases
            foreach (var createdStereoTypeConfig in createdStereoTypeConfigs)
            {
                // Key is the newly created sub config, Value is the super config it was added
                // under.
                var stereoTypeConfig = createdStereoTypeConfig.Key;
                var parentStereoTypeConfig = createdStereoTypeConfig.Value;
                // Only sub configs created directly under a config named exactly Artifact or
                // ArtifactRelationship get a recommended access kind; all others keep the kind
                // inherited from their parent.
                if (new[] { "Artifact", "ArtifactRelationship" }.Contains(parentStereoTypeConfig
                        .StereoTypeName))
                {
                    stereoTypeConfig.FunctionScopeAccessKind =
                        RecommendStereoTypeAccessKind(stereoTypeConfig, parentStereoTypeConfig);
                }
            }
        }

        /// <summary>
        /// Since 8.5 we allow hide full FS - ISet
        /// Still old FS XML's contain forbidden stereo types
        /// and therefore we throw a cast exception in AddConfigurationsForMissingStereoTypes when they are not visible in backstage window.
        /// To avoid this problem, we remove forbidden stereo type configs here.
        /// </summary>
        /// <param name="resultViewData"></param>
        private void EnsureExistingStereoTypeConfigsAreAllowed(
            FunctionalScopeConfigurationWindowData resultViewData)
        {
            // The lazy Where is materialized by ToList before the collection is replaced, so it is
            // not read from the collection it overwrites.
            var stereoTypeConfigs =
                resultViewData.StereotypeConfigurations.Items.Where(stConf =>
                    !Constants.ForbiddenStereoTypes.Contains(stConf.StereoTypeName));

            resultViewData.StereotypeConfigurations =
                new
                    ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>(
                        stereoTypeConfigs.ToList());
        }

        /// <summary>
        /// Builds configs for stereotypes that have none. A stereotype without a super gets a new
        /// top-level config. One with a super is nested under its super's config, and only if that
        /// config exists and has no config for it yet. Only nested configs are reported in
        /// createdStereoTypeConfigs, so new top-level ones never get a recommended access kind.
        /// </summary>
        private void AddConfigurationsForMissingStereoTypes(RiaSession session,
            FunctionalScopeConfigurationWindowData resultViewData,
            IElement contextElement,
            out Dictionary<FunctionalScopeConfigurationStereoTypeViewData,
                FunctionalScopeConfigurationStereoTypeViewData> createdStereoTypeConfigs)
        {
            // The sequence is lazy, so each stereotype's existing-config check runs when the loop
            // reaches it, after earlier iterations have added their configs and recursively built
            // sub configs.
            var missingStereoTypes =
                GetStereoTypesMissingConfigurations(session,
                    resultViewData.StereotypeConfigurations.Items, contextElement).Where(s =>
                    !Constants.ForbiddenStereoTypes.Contains(s.Name));
            createdStereoTypeConfigs = new
                    Dictionary<FunctionalScopeConfigurationStereoTypeViewData,
                        FunctionalScopeConfigurationStereoTypeViewData>();
            foreach (var stereoType in missingStereoTypes)
            {
                // A stereotype with no super stereotype becomes a top-level config; its sub
                // configs are created recursively inside the new config.
                if (stereoType.SuperStereotype == null)
                {
                    resultViewData.StereotypeConfigurations.Add(
                        CreateStereoTypeConfigurationViewForStereoType(session,
                            stereoType));
                }
                else
                {
                    // The search covers the whole tree, not just the top level.
                    var superStereoTypeConfig =
                        GetConfigurationForStereoType(stereoType.SuperStereotype,
                            resultViewData.StereotypeConfigurations.Items);
                    //Configuration for superStereotype should exist, however there is no full hierarchy within FS at situations like Move FS object,
                    //paste element from copy, used stereo type changed, etc.
                    // Therefore they are not displayed and false-positive inconsistency error is thrown during Save
                    //for sub-stereotypes which stereotype is part of the stereoTypeHierarchy, but root-level stereotype is not

                    if (superStereoTypeConfig != null)
                    {
                        // if objectifType is supported via relationships probably shows already present config, additional config for  should not be added
                        //and threw an error while saving the config next time(two default configs for the same stereotype)
                        if (GetConfigurationForStereoType(stereoType,
                                superStereoTypeConfig.SubStereoTypes.Items) ==
                            null)
                        {
                            // The new config inherits access kind and availability for creating
                            // elements from the super config.
                            var newStereoConfig =
                                CreateStereoTypeConfigurationViewForStereoType(session,
                                    stereoType, superStereoTypeConfig);

                            superStereoTypeConfig.SubStereoTypes.Add(newStereoConfig);
                            createdStereoTypeConfigs.Add(newStereoConfig,
                                superStereoTypeConfig);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands every root stereotype of the context into itself plus all sub stereotypes. It
        /// then removes those whose hierarchical id chain contains a forbidden id, and those
        /// already configured anywhere in the tree.
        /// </summary>
        private IEnumerable<IStereoType> GetStereoTypesMissingConfigurations(RiaSession session,
            IEnumerable<FunctionalScopeConfigurationStereoTypeViewData>
                existingStereoTypeConfigurations,
            IElement contextElement)
        {
            // The check below is a substring test on the comma-separated id chain, so any
            // stereotype whose chain holds a forbidden id is dropped.
            var forbiddenStereoTypeHids =
                GetForbiddenStereoTypeHidsByProductProfile(session);

            return
                IStereoTypeExtension.GetRootStereoTypes(session, contextElement)
                    .SelectMany(st => st.GetStereoTypeWithAllSubStereoTypes(session,
                        contextElement))
                    .Where(stereo => !forbiddenStereoTypeHids.Any(hid =>
                        stereo.HierarchicalSuperStereotypeId.Contains(hid)))
                    .Where(st =>
                        GetConfigurationForStereoType(st,
                            existingStereoTypeConfigurations) == null);
        }

        /// <summary>
        /// Queries the hierarchical ids of all stereo types that are forbidden by product profile.
        /// </summary>
        /// <param name="session">The session</param>
        /// <returns>The forbidden ST hierarchical ids</returns>
        internal static IEnumerable<string> GetForbiddenStereoTypeHidsByProductProfile(
            RiaSession session)
        {
            // The first call in a session runs the SQL query and stores its result under this key;
            // later calls in the same session reuse it.
            if (!session.TryGetExtendedSessionData(
                    "ForbiddenStereoTypeHidsByProductProfile",
                    out IEnumerable<string> forbiddenHids))
            {
                forbiddenHids = QueryForbiddenStereoTypeHidsByProductProfile(session);
                session.SetExtendedSessionData(
                    "ForbiddenStereoTypeHidsByProductProfile", forbiddenHids);
            }

            return forbiddenHids;
        }

        private static IEnumerable<string> QueryForbiddenStereoTypeHidsByProductProfile(
            RiaSession session)
        {
            // Selects the hierarchical id chains of stereotypes linked to built-in profiles that
            // belong to no organization and no project.
            const string query =
                "SELECT IStereoType.HierarchicalSuperStereotypeId " +
                "FROM [Profile] " +
                "inner join IElement on [Profile].ProfileID = IElementID " +
                "INNER JOIN ProfileStereoType on [Profile].ProfileID = ProfileStereoType.ProfileID " +
                "INNER JOIN IStereoType on IStereoType.IStereoTypeID = ProfileStereoType.StereoTypeID " +
                "WHERE " +
                "[Profile].OrganizationID is NULL " +
                "AND [Profile].ProjectID is NULL " +
                "AND [Profile].IsBuildIn = 1;";

            // List materializes the rows, so the cached value is a finished list rather than a
            // pending query.
            return session.GetNHibernateSession().CreateSQLQuery(query).List<string>();
        }

        /// <summary>
        /// Depth-first search over the config tree that returns the first config whose id string
        /// equals the stereotype's id as a string, or null when none matches.
        /// </summary>
        private FunctionalScopeConfigurationStereoTypeViewData
            GetConfigurationForStereoType(IStereoType stereoType,
                IEnumerable<FunctionalScopeConfigurationStereoTypeViewData>
                    existingStereoTypeConfigurations)
        {
            foreach (var cfg in existingStereoTypeConfigurations)
            {
                if (cfg.StereoTypeId.Id == stereoType.Id.ToString())
                {
                    return cfg;
                }

                // Each config's sub configs are searched before moving on to its next sibling.
                var subConig = GetConfigurationForStereoType(stereoType, cfg.SubStereoTypes.Items);

                if (subConig != null)
                {
                    return subConig;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a config with defaults: access kind All and availability true, unless a parent
        /// config is given. Its sub configs are built recursively with the same
        /// parentStereoTypeConfig rather than the new config, so every descendant inherits from
        /// that one parent. Forbidden stereotypes are excluded at every level.
        /// </summary>
        private FunctionalScopeConfigurationStereoTypeViewData
            CreateStereoTypeConfigurationViewForStereoType(RiaSession session,
                IStereoType stereoType,
                FunctionalScopeConfigurationStereoTypeViewData
                    parentStereoTypeConfig =
                        null)
        {
            // Comes from the session cache, so this recursive method queries the database at most
            // once per session.
            var forbiddenStereoTypeHids =
                GetForbiddenStereoTypeHidsByProductProfile(session);

            // Sub stereotypes are looked up in the session's own context, not in the context
            // element that AfterCopyFromEntity used to find missing stereotypes.
            var sessionContext = session.GetContext();
            // A root stereotype is marked as overriding its parent's access kind through
            // IsParentAccessKindOverridden below.
            var isRootStereoType = IsStereoTypeConsideredRootStereoType(session, stereoType);

            return new FunctionalScopeConfigurationStereoTypeViewData
            {
                StereoTypeId = EntityService.GetEntityId(session, stereoType),
                StereoTypeName = stereoType.Name,
                StereoTypeObjectiFType = stereoType.ObjectiFType,
                StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session),
                FunctionScopeAccessKind =
                    parentStereoTypeConfig?.FunctionScopeAccessKind ?? AccessKind.All,
                IsRootStereoType = isRootStereoType,
                IsForbiddenStereoType =
                    CoreComponent.CoreViewDatas.Constants.StereoTypeFilters
                        .IsFunctionalScopeForbiddenBaseStereoType(stereoType.Name),
                IsStereoTypeAvailableForCreatingElementsVisible =
                    stereoType.IsStereotypeOrSubStereotypeOf(Constants
                        .RootStereoTypesAvailableForCreatingElements),
                StereotypeIsAvailableForCreatingElements =
                    parentStereoTypeConfig?.StereotypeIsAvailableForCreatingElements ?? true,
                IsParentAccessKindOverridden = isRootStereoType,
                SubStereoTypes =
                    new ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>(
                        stereoType
                            .GetSubStereoTypesForContext(session, sessionContext)
                            .Where(stereo => !forbiddenStereoTypeHids.Any(hid =>
                                stereo.HierarchicalSuperStereotypeId.Contains(hid)))
                            .Where(stereo => !Constants.ForbiddenStereoTypes.Contains(stereo
                                .Name))
                            .Select(stereo =>
                                CreateStereoTypeConfigurationViewForStereoType(session, stereo,
                                    parentStereoTypeConfig))
                            .ToList())
            };
        }

        /// <summary>
        /// Determines if a ST is a root according to ObjectifType, i.e. it can be configured without a superst but.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="stereoType">The first and topmost superStereoType of StereoType is also build-in stereo type of ObjectifType, i.e. Artifact, Requirement, Class or NameSpace</param>
        /// <returns></returns>
        internal static bool IsStereoTypeConsideredRootStereoType(RiaSession session,
            IStereoType stereoType)
        {
            // A chain with a single non-empty comma-separated entry is a root; a chain with two
            // entries goes on to the checks below.
            if (stereoType.HierarchicalSuperStereotypeId.Split(new[] { "," },
                    System.StringSplitOptions.RemoveEmptyEntries).Length == 1)
            {
                return true;
            }

            // since it is API it could become a top Stereotype of any hierarchy and thus implicitly come
            // forth through the hierarchical Superstereotype Id
            IStereoType objectifTypeDefaultStereotype =
                stereoType.GetObjectifTypeDefaultStereotype();
            // The default stereotype of the stereotype's ObjectifType also counts as a root, even
            // when its chain is longer.
            if (objectifTypeDefaultStereotype != null &&
                objectifTypeDefaultStereotype.Id == stereoType.Id)
            {
                return true;
            }

            //superstereotypelevel is considered a rootstereotype in FS when it is build-in and superStereotype is of forbidden type
            //for example ReferenceVersion Element(Requirements are promimary context)
            return stereoType.SuperStereotype != null && CoreComponent.CoreViewDatas.Constants
                .StereoTypeFilters.IsFunctionalScopeForbiddenBaseStereoType(
                    stereoType.SuperStereotype.Name);
        }

        /// <summary>
        /// Rebuilds a tree from a flat top-level list. Each config whose stereotype's super
        /// stereotype is hierarchyRootStereoType (null for the top) is kept at that level. The
        /// configs under it are collected by recursing with its stereotype. A config whose super
        /// stereotype has no config in the list ends up nowhere in the result. Each config at each
        /// level costs a QueryEntity call.
        /// </summary>
        private ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>
            GetFlatStereoTypeCollectionAsHierarchy(RiaSession session,
                ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>
                    allStereoTypes,
                IStereoType hierarchyRootStereoType = null)
        {
            var result =
                new List<FunctionalScopeConfigurationStereoTypeViewData>();
            foreach (var stereoTypeViewData in allStereoTypes.Items)
            {
                var stereoType =
                    EntityService.QueryEntity<IStereoType>(session,
                        stereoTypeViewData.StereoTypeId);
                // Interface operands are compared by reference, and null matches stereotypes
                // without a super at the top level.
                if (stereoType.SuperStereotype == hierarchyRootStereoType)
                {
                    result.Add(stereoTypeViewData);
                    foreach (var subStereoType in GetFlatStereoTypeCollectionAsHierarchy(session,
                                                      allStereoTypes, stereoType)
                                                  .Items)
                    {
                        // Configs already nested by AddConfigurationsForMissingStereoTypes are
                        // matched by StereoTypeId and not added twice.
                        if (stereoTypeViewData.SubStereoTypes.Items.Any(existing =>
                                existing.StereoTypeId.Equals(
                                    subStereoType.StereoTypeId)) == false)
                        {
                            stereoTypeViewData.SubStereoTypes.Items.Add(subStereoType);
                        }
                    }
                }
            }

            return new ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>(
                result);
        }

        /// <summary>
        /// Recommends the flags shared by every sibling of the new config. For example, siblings
        /// with A|B and with A give A. With no siblings, All on the empty set is true, so every
        /// flag except All is set.
        /// </summary>
        private AccessKind RecommendStereoTypeAccessKind(
            FunctionalScopeConfigurationStereoTypeViewData createdStereoType,
            FunctionalScopeConfigurationStereoTypeViewData parentStereoTypeConfig)
        {
            // Except removes the new config itself; other configs created in the same pass stay in
            // and count with their inherited kinds.
            var remainingStereoTypes = parentStereoTypeConfig.SubStereoTypes.Items
                .Except(new[] { createdStereoType }).ToArray();

            AccessKind recommendedAccessKind = AccessKind.None;
            foreach (var accessKindFlag in System.Enum.GetValues(typeof(AccessKind)))
            {
                // All is skipped so the result is built from the single values only.
                if (accessKindFlag is AccessKind == false ||
                    (AccessKind)accessKindFlag == AccessKind.All) continue;
                if (remainingStereoTypes.All(n =>
                        n.FunctionScopeAccessKind.HasFlag((AccessKind)accessKindFlag)))
                {
                    recommendedAccessKind |= (AccessKind)accessKindFlag;
                }
            }

            // When the siblings share no flag at all, the recommendation falls back to full
            // access.
            if (recommendedAccessKind == AccessKind.None)
            {
                recommendedAccessKind = AccessKind.All;
            }

            return recommendedAccessKind;
        }

        /// <inheritdoc />
        protected override void CopyToEntity(RiaSession session,
            FunctionalScope targetEntity,
            FunctionalScopeConfigurationWindowData sourceViewData)
        {
            // The tree built on load is flattened here because the owned list is saved from one
            // flat collection; the view data's property is overwritten with that flat form.
            sourceViewData.StereotypeConfigurations =
                GetStereoTypeHierarchyAsFlatCollection(sourceViewData.StereotypeConfigurations);

            // Only the name is copied directly; everything else goes through the owned lists
            // below.
            targetEntity.Name = sourceViewData.Name;

            // The scope is saved before the owned lists, which receive it as their owner.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory
                .SaveOwnedEntityList<FunctionalScopeStereotypeConfiguration,
                    FunctionalScopeConfigurationStereoTypeViewData>(session, targetEntity,
                    targetEntity.FunctionalScopeStereotypeConfigurations,
                    sourceViewData.StereotypeConfigurations);

            // Included scopes are saved through the same owned-list mechanism as the stereotype
            // configurations.
            ViewDataServiceFactory.SaveOwnedEntityList<
                FunctionalScopeComposition, FunctionalScopeCompositionViewData
            >(session, targetEntity, targetEntity.IncludedFunctionalScopes,
                sourceViewData.IncludedFunctionalScopes);
        }

        private ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>
            GetStereoTypeHierarchyAsFlatCollection(
                ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>
                    rootStereoTypes)
        {
            // Keeps each level's configs first, then appends each one's subtree in turn: roots A
            // and B with A holding A1 give A, B, A1. The nested configs keep their own
            // SubStereoTypes.
            var leveledStereotypes = rootStereoTypes.Items.ToList();

            foreach (var rootStereoType in rootStereoTypes.Items)
            {
                leveledStereotypes.AddRange(
                    GetStereoTypeHierarchyAsFlatCollection(rootStereoType.SubStereoTypes).Items);
            }

            return new
                ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData>(
                    leveledStereotypes);
        }

        /// <inheritdoc />
        protected override FunctionalScope CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null and is returned as such when the parent matches none of the cases below.
            FunctionalScope newFunctionalScope = null;
            //Top-level FSs are shown in packages and need a parentPackage
            if (parentEntity is IPackage)
            {
                // IPackage is tested first, so a parent that is both a package and an element
                // becomes the ParentPackage.
                var parent = (IPackage)parentEntity;

                newFunctionalScope = new FunctionalScope();
                newFunctionalScope.ParentPackage = parent;
            }

            //Sub-level FSs are shown in top-level FSs and need an owner
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;
                newFunctionalScope = new FunctionalScope();
                // The new scope is attached through the parent's owned elements rather than by
                // setting its owner directly.
                parent.AddItemToOwnedElements(newFunctionalScope);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the branch is chosen again for the wrapped instance;
                // a null parent reaches GetType here and throws.
                newFunctionalScope = CreateEntity(session,
                    ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // The new scope is returned without being saved; CopyToEntity saves it.
            return newFunctionalScope;
        }
    }
}

/*
 * Keeps an in-memory map from project or organization id to user id to per-stereotype access
 * kinds, built from functional-scope configuration read through raw SQL on the NHibernate session.
 * GetAccessKind reads this map and rebuilds all of it through InitCache when a context is missing.
 * InitCache builds a complete new map in its own RiaSession and swaps it in. RefreshCache and
 * RefreshCacheForContextElement do not rebuild right away when the current thread has a session.
 * They store the context element in that session's extended data and attach handlers that rebuild
 * only that context after commit, or just detach after rollback. CreateProjectCache chains the
 * query helpers: scopes, group assignments, inclusion closure, stereotypes, per-scope rights,
 * subtype expansion, scope and group merging, and finally the mapping to users.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate;
using log4net;
using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    public class StereoTypeAccessScope : IStereoTypeAccessScope
    {
        /// <summary>
        /// Key for the context element stored in the session's extended data. Its presence also
        /// marks the session as already subscribed, so repeated refresh requests within one
        /// transaction attach the handlers only once.
        /// </summary>
        public const string SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY = @"RefreshStereoTypeAccessScope";
        private static readonly ILog _logger = LogManager.GetLogger(typeof(StereoTypeAccessScope));

        /// <summary>
        /// Holds one row of the stereotype query: its id, the optional direct super type, the
        /// hierarchical path string and the name.
        /// </summary>
        private class StereoTypeInfo
        {
            public long StereoTypeId { get; set; }

            public long? SuperStereoTypeId { get; set; }

            public string HierarchicalSuperStereotypeId { get; set; }

            public string StereoTypeName { get; set; }

            public StereoTypeInfo Clone()
            {
                return new StereoTypeInfo
                {
                    StereoTypeId = StereoTypeId,
                    SuperStereoTypeId = SuperStereoTypeId,
                    HierarchicalSuperStereotypeId = HierarchicalSuperStereotypeId,
                    StereoTypeName = StereoTypeName,
                };
            }
        }

        /// <summary>
        /// Holds the access kind of one stereotype inside one functional scope. The merge steps
        /// change StereoTypeAccessKind in place, which is why Clone exists.
        /// </summary>
        private class StereoTypeWithRight
        {
            public long StereoTypeId { get; set; }

            public StereoTypeInfo StereoTypeInfo { get; set; }

            public AccessKind StereoTypeAccessKind { get; set; }

            public long FunctionalScopeId { get; set; }

            public bool IsParentAccessKindOverridden { get; set; }

            /// <summary>
            /// Gives a project group its own copy, so merging rights for that group does not change
            /// the per-scope entry or another group's entry.
            /// </summary>
            public StereoTypeWithRight Clone()
            {
                return new StereoTypeWithRight
                {
                    StereoTypeId = this.StereoTypeId,
                    StereoTypeInfo = this.StereoTypeInfo.Clone(),
                    StereoTypeAccessKind = this.StereoTypeAccessKind,
                    FunctionalScopeId = this.FunctionalScopeId,
                    IsParentAccessKindOverridden = this.IsParentAccessKindOverridden,
                };
            }
        }

        /// <summary>
        /// The outer key is a project or organization id and the inner key is a user id. InitCache
        /// replaces the whole dictionary at once, while the commit handler adds, replaces or
        /// removes single context entries in the current one.
        /// </summary>
        private ConcurrentDictionary<long, ConcurrentDictionary<long, StereoTypeAccessInfo>> _stereoTypeAccessInfoByProjectOrOrganizationId = new ConcurrentDictionary<long, ConcurrentDictionary<long, StereoTypeAccessInfo>>();

        /// <summary>
        /// Indicates whether there are any items in <see cref="_stereoTypeAccessInfoByProjectOrOrganizationId"/>
        /// </summary>
        public bool HasItems => (_stereoTypeAccessInfoByProjectOrOrganizationId != null) && (_stereoTypeAccessInfoByProjectOrOrganizationId.Count > 0);

        /// <summary>
        /// Returns false for context id 0 without a lookup. Otherwise it returns true only when
        /// both the context and the user are cached. Unlike GetAccessKind, it never triggers a
        /// rebuild.
        /// </summary>
        public bool TryGetAccessInfo(long contextId, long userId, out StereoTypeAccessInfo stereoTypeAccessInfo)
        {
            ConcurrentDictionary<long, StereoTypeAccessInfo> stereoTypeAccessInfoByUserId;

            stereoTypeAccessInfo = null;

            if (contextId == 0)
            {
                return false;
            }

            return _stereoTypeAccessInfoByProjectOrOrganizationId.TryGetValue(contextId, out stereoTypeAccessInfoByUserId) &&
                   stereoTypeAccessInfoByUserId.TryGetValue(userId, out stereoTypeAccessInfo);
        }

        /// <summary>
        /// Context id 0 yields DefaultHierarchyAccessInfo. A cached context and user yields the
        /// per-stereotype kind. A missing context causes a synchronous full rebuild and a second
        /// lookup. If the context is still missing after that, or the user is absent, the result is
        /// AccessKind.None. For example, context 7 with user 3 missing from its map returns None
        /// without any rebuild.
        /// </summary>
        public AccessKind GetAccessKind(long contextId, long userId, string stereoTypeId)
        {
            if (contextId == 0)
            {
                return StereoTypeAccessInfo.DefaultHierarchyAccessInfo;
            }

            ConcurrentDictionary<long, StereoTypeAccessInfo> stereoTypeAccessInfoByUserId;
            StereoTypeAccessInfo stereoTypeAccessInfo;

            var accessKind = StereoTypeAccessInfo.DefaultHierarchyAccessInfo;

            var foundProject = _stereoTypeAccessInfoByProjectOrOrganizationId.TryGetValue(contextId, out stereoTypeAccessInfoByUserId);

            // in rare cases, the cache is not build on time all sessions -> fallback
            if (!foundProject || !stereoTypeAccessInfoByUserId.TryGetValue(userId, out stereoTypeAccessInfo))
            {
                // A rebuild runs only when the whole context is missing. A known context that
                // lacks the user is treated as "no rights" and falls through to the re-read below,
                // which again finds no user.
                if (!foundProject)
                {
                    InitCache();
                }

                if (_stereoTypeAccessInfoByProjectOrOrganizationId.TryGetValue(contextId, out stereoTypeAccessInfoByUserId))
                {
                    if (stereoTypeAccessInfoByUserId.TryGetValue(userId, out stereoTypeAccessInfo))
                    {
                        accessKind = stereoTypeAccessInfo.GetStereoTypeAccessKind(stereoTypeId);
                    }
                    else
                    {
                        accessKind = AccessKind.None;
                    }
                }
                else //the context is not in the cache even after the rebuild, so no rights
                {
                    accessKind = AccessKind.None;
                }
            }
            else
            {
                accessKind = stereoTypeAccessInfo.GetStereoTypeAccessKind(stereoTypeId);
            }

            return accessKind;
        }

        /// <summary>
        /// Builds the full map in a fresh RiaSession. Any exception is logged as a warning and
        /// leaves the previous map in place, so readers keep the old data rather than an empty map.
        /// </summary>
        public void InitCache()
        {
            var stopWatch = new Stopwatch();
            var logHeader = @"Building StereoTypeAccessScope";
            
            _logger.Info(logHeader);

            try
            {
                ConcurrentDictionary<long, ConcurrentDictionary<long, StereoTypeAccessInfo>> newCache = null;

                using (var session = new RiaSession(new SessionInfo()))
                {
                    stopWatch.Start();
                    // The stopwatch covers only CreateCache, not opening or disposing the session.
                    newCache = CreateCache(session);
                    stopWatch.Stop();
                }

                // The swap is atomic, so a concurrent reader sees either the old or the new map
                // and never a partly filled one.
                Interlocked.Exchange(ref _stereoTypeAccessInfoByProjectOrOrganizationId, newCache);
                var buildingTime = TimeSpan.FromTicks(stopWatch.Elapsed.Ticks);
                // Prints the Seconds and Milliseconds components of the elapsed time, with
                // milliseconds padded to three digits. For example, 1.042 s prints "1s 042ms".
                _logger.Info(String.Format(@"{0} finished ({1}s {2:D3}ms)", logHeader, buildingTime.Seconds, buildingTime.Milliseconds));
            }
            catch (Exception e)
            {
                _logger.Warn(e.Message, e);
            }

            stopWatch.Reset();
        }

        /// <summary>
        /// FirstOrDefault returns Guid.Empty when no session is registered for this thread. With a
        /// live session, the refresh is deferred until that session's transaction ends and uses the
        /// session's own context. Without one, the whole cache is rebuilt immediately.
        /// </summary>
        public void RefreshCache()
        {
            var threadSessionId = RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId).FirstOrDefault();

            if (threadSessionId != Guid.Empty && RiaSession.TryGetRiaSession(threadSessionId, out var riaSession))
            {
                SubscribeRefreshEvent(riaSession);
                return;
            }
            InitCache();
        }


        /// <summary>
        /// Same session lookup as RefreshCache, but the context comes from the given element. When
        /// the thread has no live session, nothing happens at all; there is no immediate rebuild.
        /// </summary>
        public void RefreshCacheForContextElement(IElementEntity requestingElementEntity)
        {
            var threadSessionId = RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId).FirstOrDefault();

            if (threadSessionId != Guid.Empty && RiaSession.TryGetRiaSession(threadSessionId, out var riaSession))
            {
                SubscribeRefreshEvent(riaSession, requestingElementEntity);
            }
        }

        /// <summary>
        /// The early return keeps a second call in the same transaction from storing another
        /// context or attaching the handlers twice.
        /// </summary>
        private void SubscribeRefreshEvent(RiaSession currentSession)
        {
            if (currentSession.TryGetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, out IElement _))
            {
                return;
            }

            var currentContext = currentSession.GetContextOrDefault();

            InternalSubscribeRefreshEvent(currentSession, currentContext);
        }

        /// <summary>
        /// Nothing is scheduled when the entity is not an IElement or when its element context
        /// cannot be resolved, so the cache stays as it is.
        /// </summary>
        private void SubscribeRefreshEvent(RiaSession currentSession, IElementEntity requestingElementEntity)
        {
            if (currentSession.TryGetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, out IElement _))
            {
                return;
            }

            if (!(requestingElementEntity is IElement requestingElement))
            {
                return;
            }

            var readContext = requestingElement.GetElementContext(currentSession);

            if (readContext == null)
            {
                return;
            }

            InternalSubscribeRefreshEvent(currentSession, readContext);
        }

        /// <summary>
        /// The stored context is the flag that the guards above and UnsubscribeRefreshEvent check.
        /// The data and the two handlers must therefore be added and removed together.
        /// </summary>
        private void InternalSubscribeRefreshEvent(RiaSession currentSession, IElement contextCache)
        {
            currentSession.SetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, contextCache);
            currentSession.AfterTransactionCommitEvent += StereoTypeAccessScope_AfterTransactionCommitEvent;
            currentSession.AfterTransactionRollbackEvent += StereoTypeAccessScope_AfterTransactionRollbackEvent;
        }

        /// <summary>
        /// Does nothing unless a refresh is pending. Removing the key and detaching both handlers
        /// lets a later transaction on the same session schedule a new refresh.
        /// </summary>
        private void UnsubscribeRefreshEvent(RiaSession currentSession)
        {
            if (!currentSession.TryGetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, out IElement _))
            {
                return;
            }

            currentSession.RemoveExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY);
            currentSession.AfterTransactionCommitEvent -= StereoTypeAccessScope_AfterTransactionCommitEvent;
            currentSession.AfterTransactionRollbackEvent -= StereoTypeAccessScope_AfterTransactionRollbackEvent;
        }

        /// <summary>
        /// After a commit, there are three outcomes. With no stored context, the full cache is
        /// rebuilt. If ShouldRemoveFromCache answers yes, the context's entry is dropped, so the
        /// next GetAccessKind for it rebuilds everything. Otherwise that context's user map is
        /// rebuilt and put in place of the old one.
        /// </summary>
        private void StereoTypeAccessScope_AfterTransactionCommitEvent(RiaSession currentSession, EventArgs e)
        {
            _logger.Info(@"Refreshing StereoTypeAccessScope");
            try
            {
                if (!currentSession.TryGetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, out IElement contextElement))
                {
                    InitCache();

                    return;
                }

                if (AccessScopeService.ShouldRemoveFromCache(currentSession, contextElement.Id))
                {
                    _stereoTypeAccessInfoByProjectOrOrganizationId.TryRemove(contextElement.Id, out var _);
                }
                else
                {
                    // A staging map holding at most one entry. It is copied into the live map only
                    // when the builder returned a non-null result, so a null result leaves the
                    // existing entry untouched.
                    var stereoTypeRefreshCache = new ConcurrentDictionary<long, ConcurrentDictionary<long, StereoTypeAccessInfo>>();

                    if (contextElement is Project project)
                    {
                        _logger.Info(@"Refreshing StereoTypeAccessScope cache for '" + project.Name + @"' project");

                        var newCache = CreateProjectCache(currentSession, project);

                        if (newCache != null)
                        {
                            stereoTypeRefreshCache.AddOrUpdate(
                                contextElement.Id,
                                newCache,
                                (key, oldValue) => newCache);
                        }
                    }
                    else if (contextElement is Organization organization)
                    {
                        _logger.Info(@"Refreshing StereoTypeAccessScope cache for '" + organization.Name + @"' organization");

                        var newCache = CreateOrganizationCache(currentSession, organization);

                        if (newCache != null)
                        {
                            stereoTypeRefreshCache.AddOrUpdate(
                                contextElement.Id,
                                newCache,
                                (key, oldValue) => newCache);
                        }
                    }

                    if (stereoTypeRefreshCache.Count > 0)
                    {
                        // AddOrUpdate replaces any existing entry for the context, so users who
                        // lost all rights drop out of the map for that context.
                        foreach (var newCache in stereoTypeRefreshCache)
                        {
                            _stereoTypeAccessInfoByProjectOrOrganizationId.AddOrUpdate(
                                newCache.Key,
                                newCache.Value,
                                (key, oldValue) => newCache.Value);
                        }
                    }
                }

                _logger.Info(@"Refreshing StereoTypeAccessScope finished.");
            }
            catch
            {
                _logger.Info(@"Refreshing StereoTypeAccessScope failed.");
            }
            finally
            {
                // Runs on success and on failure alike, so each subscription handles exactly one
                // commit.
                UnsubscribeRefreshEvent(currentSession);
            }
        }
            

        /// <summary>
        /// A rollback changed nothing in the database, so the cache is left alone and only the
        /// pending refresh is cleared.
        /// </summary>
        private void StereoTypeAccessScope_AfterTransactionRollbackEvent(RiaSession currentSession, EventArgs e)
        {
            UnsubscribeRefreshEvent(currentSession);
        }

        /// <summary>
        /// Empties the live dictionary in place, which every reader sees at once. InitCache instead
        /// swaps in a new instance.
        /// </summary>
        private void ClearCache()
        {
            _stereoTypeAccessInfoByProjectOrOrganizationId.Clear();
        }

        /// <summary>
        /// Loads the projects and organizations, with rootOrganization passed through to
        /// GetElements. Each project gets its computed user map. Each organization gets an empty
        /// map, so GetAccessKind finds the context and returns None for its users instead of
        /// rebuilding. TryAdd keeps the first entry when two elements share an id.
        /// </summary>
        private ConcurrentDictionary<long, ConcurrentDictionary<long, StereoTypeAccessInfo>> CreateCache(RiaSession session, Organization rootOrganization = null)
        {
            var watch = new CacheLoadWatch(CacheLoadWatch.Context.Global);
            watch.CacheBuilderWatch.Start();
            var nhSession = session.GetNHibernateSession();
            var newProjectOrOrganizationIdToAccessScope = new ConcurrentDictionary<long, ConcurrentDictionary<long, StereoTypeAccessInfo>>();
            watch.CacheContextElementsWatch.Start();
            var projects = AccessScopeService.GetElements<Project>(nhSession, rootOrganization);
            var organizations = AccessScopeService.GetElements<Organization>(nhSession, rootOrganization);

            var stereoTypeHierarchIds = projects
                .Select(p => p.HierarchicalOwnerId)
                .Union(organizations.Select(o => o.HierarchicalOwnerId))
                .ToList();

            watch.CacheContextElementsWatch.Stop();

            watch.GroupElementHierarchyWatch.Start();
            watch.GroupElementHierarchyWatch.Stop();

            // Runs sequentially inside the caller's session. Each project issues its own set of
            // SQL queries.
            foreach (var project in projects)
            {
                var newCache = CreateProjectCache(session, project);

                newProjectOrOrganizationIdToAccessScope.TryAdd(
                    project.Id,
                    newCache);
            }

            foreach (var organization in organizations)
            {
                newProjectOrOrganizationIdToAccessScope.TryAdd(organization.Id, new ConcurrentDictionary<long, StereoTypeAccessInfo>());
            }

            watch.CacheBuilderWatch.Stop();

            return newProjectOrOrganizationIdToAccessScope;
        }

        /// <summary>
        /// Returns an empty map, not null, when the project has no functional scopes, no group
        /// assignments or no stereotype configurations. In each of those cases every user of the
        /// project ends up with AccessKind.None through GetAccessKind.
        /// </summary>
        private ConcurrentDictionary<long, StereoTypeAccessInfo> CreateProjectCache(RiaSession session, Project project, bool logInfo = true)
        {
            var sw = new Stopwatch();
            sw.Start();

            var nhSession = session.GetNHibernateSession();
            var functionalScopeQuery = GetFunctionScopeQuery(project);

            //1. Get assigned Functional Scopes
            var functionalScopeIdResult = nhSession.CreateSQLQuery(functionalScopeQuery)
                .SetString("hierarchicalOwnerId", project.HierarchicalOwnerId + "%")
                .List();
            // OfType keeps only values boxed as long, so ids the driver returns as another numeric
            // type would be dropped here.
            var functionalScopeIdResultFiltered = functionalScopeIdResult.OfType<long>().ToList();

            // This early exit also keeps the IN lists built by the query helpers below from being
            // empty.
            if (functionalScopeIdResultFiltered.Count == 0)
            {
                return new ConcurrentDictionary<long, StereoTypeAccessInfo>();
            }

            //Get Project Group To Functional Scope assignments
            var projectGroupToFunctionalScopeAssignments = GetProjectGroupFunctionalScopeAssignments(nhSession, functionalScopeIdResultFiltered);

            if (projectGroupToFunctionalScopeAssignments.Count == 0)
            {
                return new ConcurrentDictionary<long, StereoTypeAccessInfo>();
            }

            //Get Functional Scope including relationships
            var functionalScopeCompositions = GetFunctionalScopeCompositions(nhSession, functionalScopeIdResultFiltered);

            //Finalize functional scope compositions
            var continueComposition = true;
            // Computes the transitive closure of scope inclusion by repeating passes until one
            // adds nothing. For example, A includes B and B includes C. The first pass sees that
            // A's set contains B and adds C to it, giving A {B, C}. The second pass adds nothing
            // and the loop ends. Sets only grow and are bounded, so cycles also terminate.
            while (continueComposition)
            {
                continueComposition = false;
                foreach (var scope in functionalScopeCompositions)
                {
                    var functionalScopeId = scope.Key;

                    // Only scopes that appear as keys, meaning scopes in this project's list that
                    // have composition rows, pass their inclusions on to the scopes that include
                    // them.
                    foreach (var includingScopes in functionalScopeCompositions.Values)
                    {
                        if (includingScopes.Contains(functionalScopeId))
                        {
                            foreach (var newIncludedScopeId in scope.Value)
                            {
                                if (includingScopes.Add(newIncludedScopeId))
                                {
                                    continueComposition = true;
                                }
                            }
                        }
                    }
                }
            }

            // The query orders rows by hierarchical path. The expansion below looks only at the
            // direct super type, so a deeper subtype inherits only if its parent was added to the
            // scope earlier in the same pass.
            var stereoTypesById = GetOrderedStereoTypes(nhSession, project);

            //Get Assigned Stereotypes with Access Kind
            var functionalScopeStereoTypeConfigurations = 
                GetFunctionalScopeWithStereoTypeConfigurations(nhSession, functionalScopeIdResultFiltered, stereoTypesById);

            if (functionalScopeStereoTypeConfigurations.Count == 0)
            {
                return new ConcurrentDictionary<long, StereoTypeAccessInfo>();
            }

            //Define Artifact, ArtifactRelationship as expandable
            var expandableStereoTypes = new[] {"Artifact", "ArtifactRelationship"};
            // Fills in unconfigured stereotypes per scope. A stereotype with no row in a scope,
            // whose direct super type has one, inherits from it. For example, if a scope gives a
            // super type kind K and a child has no row, the child gets K, or All when the super's
            // name is one of the expandable ones. Stereotypes whose super is also unconfigured
            // stay absent.
            foreach (var functionalScopeStereoTypes in functionalScopeStereoTypeConfigurations)
            {
                foreach (var stereoTypeInfo in stereoTypesById)
                {
                    if (!functionalScopeStereoTypes.Value.ContainsKey(stereoTypeInfo.Key))
                    {
                        if (stereoTypeInfo.Value.SuperStereoTypeId != null &&
                            functionalScopeStereoTypes.Value.TryGetValue((long)stereoTypeInfo.Value.SuperStereoTypeId,
                                out var superStereoTypeWithRight))
                        {
                            var isExpandable = stereoTypesById.TryGetValue(superStereoTypeWithRight.StereoTypeId, out var superStereoTypeInfo) && expandableStereoTypes.Contains(superStereoTypeInfo.StereoTypeName);

                            var expandedStereoType = new StereoTypeWithRight
                                {
                                    FunctionalScopeId = functionalScopeStereoTypes.Key,
                                    StereoTypeId = stereoTypeInfo.Key,
                                    StereoTypeInfo = stereoTypeInfo.Value,
                                    StereoTypeAccessKind = isExpandable ? AccessKind.All : superStereoTypeWithRight.StereoTypeAccessKind,
                                    IsParentAccessKindOverridden = false
                                };

                            functionalScopeStereoTypes.Value.Add(stereoTypeInfo.Key, expandedStereoType);
                        }
                    }
                }
            }

            //Merge scopes incl. access kind
            foreach (var stereoTypesByFunctionalScopeId in functionalScopeStereoTypeConfigurations)
            {
                foreach (var stereoTypeByFunctionalScopeId in stereoTypesByFunctionalScopeId.Value)
                {
                    if (!functionalScopeCompositions.TryGetValue(
                        stereoTypeByFunctionalScopeId.Value.FunctionalScopeId,
                        out var inclusionHierarchy))
                    {
                        // A scope with no composition rows gets an empty set, so its entries keep
                        // their own kinds.
                        inclusionHierarchy = new HashSet<long>();
                    }

                    foreach (var includedFunctionalScope in inclusionHierarchy)
                    {
                        if (functionalScopeStereoTypeConfigurations.TryGetValue(includedFunctionalScope,
                            out var includedStereoTypes) && includedStereoTypes.TryGetValue
                            (stereoTypeByFunctionalScopeId.Key,
                            out var includedStereoType))
                        {
                            stereoTypeByFunctionalScopeId.Value.StereoTypeAccessKind = AccessScopeService.MergeRights(includedStereoType.StereoTypeAccessKind, stereoTypeByFunctionalScopeId.Value.StereoTypeAccessKind);
                        }
                    }
                }
            }

            //Merge all groups for a project (for now we need to merge everything here)
            var mergedStereoTypesByProjectGroupId = new Dictionary<long, Dictionary<long, StereoTypeWithRight>>();

            // Combines all scopes assigned to one project group into a single stereotype-to-right
            // map. The first occurrence of a stereotype is cloned, and later occurrences are
            // merged into that clone with MergeRights.
            foreach (var projectGroupToScope in projectGroupToFunctionalScopeAssignments)
            {
                var projectGroupId = projectGroupToScope.Key;
                if (!mergedStereoTypesByProjectGroupId.TryGetValue(projectGroupId, out var mergedStereoTypesById))
                {
                    mergedStereoTypesById = new Dictionary<long, StereoTypeWithRight>();
                    mergedStereoTypesByProjectGroupId[projectGroupId] = mergedStereoTypesById;
                }

                foreach (var functionalScopeId in projectGroupToScope.Value)
                {
                    // Scopes without any stereotype configuration contribute nothing, but the
                    // group keeps its possibly empty map.
                    if (!functionalScopeStereoTypeConfigurations.TryGetValue(functionalScopeId, out var stereoTypesByFunctionalScopeId))
                    {
                        continue;
                    }

                    foreach (var stereoTypeByStereoTypeId in stereoTypesByFunctionalScopeId) 
                    {
                        if (!mergedStereoTypesById.TryGetValue(stereoTypeByStereoTypeId.Key, out var mergedSteroTypes))
                        {
                            mergedStereoTypesById.Add(stereoTypeByStereoTypeId.Key, stereoTypeByStereoTypeId.Value.Clone());
                            continue;
                        }

                        mergedSteroTypes.StereoTypeAccessKind = AccessScopeService.MergeRights(mergedSteroTypes.StereoTypeAccessKind ,stereoTypeByStereoTypeId.Value.StereoTypeAccessKind);
                    }
                }
            }

            //for performance reason we only need the group information down to the project level. So we can map our merged functionalscopes to our assigned projects right away
            var projectGroupsByProjectId = 
                AccessScopeService.GetProjectGroupsToDataBaseUsers(nhSession, project);

            var newUserIdToAccessScope = new ConcurrentDictionary<long, StereoTypeAccessInfo>();

            foreach (var projectGroupToProject in projectGroupsByProjectId)
            {
                var projectGroupId = projectGroupToProject.Key;

                // Groups that have no functional-scope assignment give their users no entries from
                // that group.
                if (!mergedStereoTypesByProjectGroupId.TryGetValue(projectGroupId, out var mergedStereoTypes))
                {
                    continue;
                }

                // A user's first group creates their StereoTypeAccessInfo keyed by the stereotype
                // id as a string, the same form GetAccessKind receives. Each further group merges
                // in per stereotype. For example, user 42 in G1 (stereotype 5: K1) and G2 (5: K2)
                // ends with "5" = MergeRights(K1, K2).
                foreach (var ctxUserId in projectGroupToProject.Value)
                {
                    if (newUserIdToAccessScope.TryGetValue(ctxUserId, out var existingStereoTypeInfo))
                    {
                        foreach (var mergedStereoType in mergedStereoTypes)
                        {
                            var stereoTypeId = mergedStereoType.Value.StereoTypeId.ToString();
                            // Reads the existing value through GetStereoTypeAccessKind, so a
                            // stereotype only the new group has is merged against whatever that
                            // method returns for an unknown id.
                            var existingAccessKind = existingStereoTypeInfo.GetStereoTypeAccessKind(stereoTypeId);

                            existingStereoTypeInfo.AccessKindById[stereoTypeId] = AccessScopeService.MergeRights(existingAccessKind, mergedStereoType.Value.StereoTypeAccessKind);
                        }
                        continue;
                    }

                    existingStereoTypeInfo = new StereoTypeAccessInfo(new ConcurrentDictionary<String, AccessKind>(mergedStereoTypes.ToDictionary(
                        item => item.Key.ToString(),
                        item => item.Value.StereoTypeAccessKind
                    )));

                    newUserIdToAccessScope.TryAdd(ctxUserId, existingStereoTypeInfo);
                }
            }

            sw.Stop();
            // Timing goes to the console, not to the log4net logger.
            Console.WriteLine(@"ConcurrentDictionary<long, StereoTypeAccessInfo> CreateProjectCache for '{0}': {1}ms", project.Name, sw.Elapsed.TotalMilliseconds);

            return newUserIdToAccessScope;
        }

        /// <summary>
        /// Groups configuration rows by functional scope and then by stereotype. Rows for
        /// stereotypes outside the project's stereotype set are skipped. A repeated (scope,
        /// stereotype) pair keeps the last row. The StereoTypeInfo instance is shared by reference
        /// with stereotypesById rather than copied.
        /// </summary>
        private IDictionary<long, IDictionary<long, StereoTypeWithRight>> GetFunctionalScopeWithStereoTypeConfigurations(ISession nhSession,
            List<long> functionalScopeIds,
            Dictionary<long, StereoTypeInfo> stereoTypes)
        {
            var functionalScopeStereoTypeRightQuery = GetFunctionalScopeStereotypeConfigurationQuery(functionalScopeIds);

            //0 = FunctionalScopeID
            //1 = StereoTypeID
            //2 = FunctionalScopeAccessKind
            //3 = IsParentAccessKindOverridden
            var functionalScopeStereoTypeRights = nhSession.CreateSQLQuery(functionalScopeStereoTypeRightQuery).List();

            var result = functionalScopeStereoTypeRights.OfType<object[]>().ToArray();

            IDictionary<long, IDictionary<long, StereoTypeWithRight>> stereoTypeWithRightsByFunctionalScopeId =
                new Dictionary<long, IDictionary<long, StereoTypeWithRight>>();

            foreach (var item in result)
            {
                // The unboxing casts require the driver to return long, an AccessKind-compatible
                // value and bool. Otherwise an InvalidCastException reaches InitCache or the
                // commit handler, which catch it.
                var stereoTypeId = (long)item[1];

                if (!stereoTypes.TryGetValue(stereoTypeId, out var stereoTypeInfo))
                {
                    //stereotype is no longer available.
                    continue;
                }


                var stereoTypeWithRight =
                    new StereoTypeWithRight
                    {
                        FunctionalScopeId = (long)item[0],
                        StereoTypeId = stereoTypeId,
                        StereoTypeInfo = stereoTypeInfo,
                        StereoTypeAccessKind = (AccessKind)item[2],
                        IsParentAccessKindOverridden = (bool)item[3]
                    };

                if (!stereoTypeWithRightsByFunctionalScopeId.TryGetValue(
                    stereoTypeWithRight.FunctionalScopeId,
                    out var stereoTypeWithRightsById))
                {
                    stereoTypeWithRightsById = new Dictionary<long, StereoTypeWithRight>();
                    stereoTypeWithRightsByFunctionalScopeId[
                        stereoTypeWithRight.FunctionalScopeId] = stereoTypeWithRightsById;
                }
                stereoTypeWithRightsById[stereoTypeWithRight.StereoTypeId] = stereoTypeWithRight;
            }

            return stereoTypeWithRightsByFunctionalScopeId;
        }

        /// <summary>
        /// Returns the global stereotypes, those with no organization or project parent, plus those
        /// owned by this project, keyed by id. A later row with the same id overwrites the earlier
        /// one.
        /// </summary>
        private Dictionary<long, StereoTypeInfo> GetOrderedStereoTypes(ISession nhSession, Project project)
        {
            //0 IStereoTypeID 
            //1 SuperStereotypeID
            //2 HierarchicalSuperStereotypeId
            //3 Name
            var stereoTypeIdsResult = nhSession.CreateSQLQuery(GetAllProjectStereoTypesQuery(project)).List();

            var result = stereoTypeIdsResult.OfType<object[]>();

            var stereoTypesById = new Dictionary<long, StereoTypeInfo>();

            foreach (var item in result)
            {
                var stereoTypeId = (long)item[0];
                // The nullable cast accepts both a null super type and a boxed long.
                var superStereotypeId = (long?)item[1];
                var hierarchicalSuperStereotypeId = item[2].ToString();
                var name = item[3].ToString();

                stereoTypesById[stereoTypeId] = new StereoTypeInfo
                {
                    StereoTypeId = stereoTypeId,
                    SuperStereoTypeId = superStereotypeId,
                    HierarchicalSuperStereotypeId = hierarchicalSuperStereotypeId,
                    StereoTypeName = name
                };
            }

            return stereoTypesById;
        }

        /// <summary>
        /// Maps each including scope to the set of scopes it directly includes. Only including ids
        /// from the given list are queried, and the HashSet collapses duplicate rows.
        /// </summary>
        private Dictionary<long, HashSet<long>> GetFunctionalScopeCompositions(ISession nhSession, List<long> functionalScopeIds)
        {
            var functionalScopeCompositionQuery = GetFunctionalScopeCompositionQuery(functionalScopeIds);

            //0 IncludingFunctionalScopeID 
            //1 IncludedFunctionalScopeID
            var functionalScopeCompositions = nhSession.CreateSQLQuery(functionalScopeCompositionQuery).List();

            var result = functionalScopeCompositions.OfType<object[]>();

            var compositionByFunctionalScopeId = new Dictionary<long, HashSet<long>>();

            foreach (var item in result)
            {
                var includingFunctionalScopeId = (long)item[0];
                var includedFunctionalScopeId = (long)item[1];

                if (!compositionByFunctionalScopeId.TryGetValue(
                    includingFunctionalScopeId,
                    out var includedFunctionalScopes))
                {
                    includedFunctionalScopes = new HashSet<long>();
                    compositionByFunctionalScopeId[includingFunctionalScopeId] = includedFunctionalScopes;
                }
                includedFunctionalScopes.Add(includedFunctionalScopeId);
            }

            return compositionByFunctionalScopeId;
        }


        /// <summary>
        /// Maps each project group to the scope ids assigned to it. The list keeps duplicate rows,
        /// so a scope may be merged twice for a group.
        /// </summary>
        private Dictionary<long, List<long>> GetProjectGroupFunctionalScopeAssignments(ISession nhSession, List<long> functionalScopeIds)
        {
            var projectGroupFunctionalScopeAssignmentQuery = GetProjectGroupFunctionalScopeAssignmentQuery(functionalScopeIds);

            //0 ParentProjectGroupID 
            //1 FunctionalScopeID
            var projectGroupFunctionalScopeAssignments = nhSession.CreateSQLQuery(projectGroupFunctionalScopeAssignmentQuery).List();

            var result = projectGroupFunctionalScopeAssignments.OfType<object[]>();

            var assignmentsByProjectGroupId  = new Dictionary<long, List<long>>();

            foreach (var item in result)
            {
                var projectGroupId = (long)item[0];
                var functionalScopeId = (long)item[1];

                if (!assignmentsByProjectGroupId.TryGetValue(projectGroupId, out var functionalScopeIdsByProjectGroupId))
                {
                    functionalScopeIdsByProjectGroupId = new List<long>();
                    assignmentsByProjectGroupId[projectGroupId] = functionalScopeIdsByProjectGroupId;
                }
                functionalScopeIdsByProjectGroupId.Add(functionalScopeId);
            }

            return assignmentsByProjectGroupId;
        }

        private ConcurrentDictionary<long, StereoTypeAccessInfo> CreateOrganizationCache(RiaSession session, Organization organization, bool logInfo = true)
        {
            return null;
        }

        /// <summary>
        /// The owner path is bound as the named parameter hierarchicalOwnerId, while the other
        /// helpers put the ids into the SQL text directly. A null project yields an empty query
        /// string.
        /// </summary>
        private string GetFunctionScopeQuery(Project project)
        {
            if (project == null)
            {
                return String.Empty;
            }

            var functionScopeQuery = new StringBuilder();
            functionScopeQuery.AppendLine(@"SELECT FunctionalScopeID");
            functionScopeQuery.AppendLine(@"FROM FunctionalScope INNER JOIN IElement on FunctionalScopeID = IElementID");
            functionScopeQuery.AppendLine(@"WHERE HierarchicalOwnerId like :hierarchicalOwnerId");

            return functionScopeQuery.ToString();
        }

        /// <summary>
        /// The ids are joined with commas into an IN clause. Callers pass a non-empty list, because
        /// CreateProjectCache returns before this point when there are no scopes.
        /// </summary>
        private string GetFunctionalScopeCompositionQuery(IEnumerable<long> includingFunctionalScopeIDs)
        {
            var functionScopeQuery = new StringBuilder();
            functionScopeQuery.AppendLine(@"SELECT IncludingFunctionalScopeID, IncludedFunctionalScopeID");
            functionScopeQuery.AppendLine(@"FROM FunctionalScopeComposition");
            functionScopeQuery.AppendLine($"WHERE IncludingFunctionalScopeID in ({String.Join(",", includingFunctionalScopeIDs)});");

            return functionScopeQuery.ToString();
        }

        /// <summary>
        /// Selects which project groups are assigned each scope. Its first column becomes the group
        /// key in GetProjectGroupFunctionalScopeAssignments.
        /// </summary>
        private string GetProjectGroupFunctionalScopeAssignmentQuery(IEnumerable<long> functionalScopeIDs)
        {
            var projectGroupFunctionalScopeAssignmentQuery = new StringBuilder();
            projectGroupFunctionalScopeAssignmentQuery.AppendLine(@"SELECT ParentProjectGroupID, FunctionalScopeID");
            projectGroupFunctionalScopeAssignmentQuery.AppendLine(@"FROM ProjectGroupFunctionalScopeAssignment");
            projectGroupFunctionalScopeAssignmentQuery.AppendLine($"WHERE FunctionalScopeID in ({String.Join(",", functionalScopeIDs)});");

            return projectGroupFunctionalScopeAssignmentQuery.ToString();
        }

        /// <summary>
        /// The four selected columns match, in order, the indices that
        /// GetFunctionalScopeWithStereoTypeConfigurations reads.
        /// </summary>
        private string GetFunctionalScopeStereotypeConfigurationQuery(IEnumerable<long> functionalScopeIDs)
        {
            var functionScopeStereotypeConfigurationQuery = new StringBuilder();
            functionScopeStereotypeConfigurationQuery.AppendLine(@"SELECT FunctionalScopeID, StereoTypeID, FunctionalScopeAccessKind, IsParentAccessKindOverridden");
            functionScopeStereotypeConfigurationQuery.AppendLine(@"FROM FunctionalScopeStereotypeConfiguration");
            functionScopeStereotypeConfigurationQuery.AppendLine($"WHERE FunctionalScopeID in ({String.Join(",", functionalScopeIDs)});");

            return functionScopeStereotypeConfigurationQuery.ToString();
        }

        /// <summary>
        /// The project id is written straight into the text. The ORDER BY on the hierarchical path
        /// is what the single-pass subtype expansion relies on.
        /// </summary>
        private string GetAllProjectStereoTypesQuery(Project project)
        {
            //Parent as OrganizationId->Default Type
            var functionalScopeStereoTypeQuery = new StringBuilder();
            functionalScopeStereoTypeQuery.AppendLine(@"SELECT IStereoTypeID, SuperStereotypeID, HierarchicalSuperStereotypeId, Name");
            functionalScopeStereoTypeQuery.AppendLine(@"FROM IStereoType");
            functionalScopeStereoTypeQuery.AppendLine($"WHERE ParentAsOrganizationID is null AND (ParentAsProjectID is null OR ParentAsProjectID = {project.Id}) ORDER BY HierarchicalSuperStereotypeId;");

            return functionalScopeStereoTypeQuery.ToString();
        }

        /// <summary>
        /// Like the project query, but it matches global and organization-owned stereotypes,
        /// selects no Name column and applies no ordering.
        /// </summary>
        private string GetAllOrganizationStereoTypesQuery(Organization organization)
        {
            //Parent as OrganizationId->Default Type
            var functionalScopeStereoTypeQuery = new StringBuilder();
            functionalScopeStereoTypeQuery.AppendLine(@"SELECT IStereoTypeID, SuperStereotypeID, HierarchicalSuperStereotypeId");
            functionalScopeStereoTypeQuery.AppendLine(@"FROM IStereoType");
            functionalScopeStereoTypeQuery.AppendLine($"WHERE ParentAsProjectID is null AND (ParentAsOrganizationID is null OR ParentAsOrganizationID = {organization.Id});");

            return functionalScopeStereoTypeQuery.ToString();
        }
    }
}

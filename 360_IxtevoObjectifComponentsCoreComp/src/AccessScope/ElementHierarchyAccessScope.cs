/*
 * Keeps an in-memory map from each project or organization element id to per-user access kinds
 * keyed by hierarchical element id, and answers access questions from it. InitCache builds the
 * whole map through CreateCache, which reads admins, organization members and
 * ElementHierarchyAccess rows, arranges the rows into a prefix tree with GetRightsHierarchy, and
 * pushes rights down that tree with the SetRightsFor... methods. Lookups go through GetAccessKind
 * and TryGetAccessInfo, and every result passes through the archived-context rule before it is
 * returned. RefreshCache hooks into the current session so that the map is rebuilt after that
 * session commits, and the hook is dropped on rollback. The commit handler removes, partly
 * rebuilds or fully rebuilds the map, depending on the context recorded when the hook was set.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Threading;
using log4net;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope
{
    /// <summary>
    /// Scope for checking the access rights to project and organization elements. 
    /// Caches the database results for quicker access. 
    /// Note: Do not use the session or entity objects after any setup. They cannot be closed from within the scope methods
    /// and cannot be used in other sessions or services.
    /// </summary>
    public class ElementHierarchyAccessScope : IElementHierarchyAccessScope
    {
        /// <summary>
        /// Key for storing cache context within extended session data
        /// </summary>
        public const string SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY = "RefreshElementHierarchyAccessScope";

        private static readonly AccessKind AdminAccessKind = (AccessKind)126;
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ElementHierarchyAccessScope));
        private static readonly object ElementHierarchyAccessScopeLockObject = new object();

        /// <summary>
        /// Keyed by the element id of a project or organization. InitCache swaps in a whole new
        /// dictionary atomically, so a reader that already holds the old reference keeps a
        /// consistent snapshot. The commit handler changes entries of the live dictionary in place
        /// instead.
        /// </summary>
        private ConcurrentDictionary<long, HierarchyAccessCache> _hierarchyAccessInfoByProjectOrOrganizationId = new ConcurrentDictionary<long, HierarchyAccessCache>();

        /// <summary>
        /// Tests whether the instance has found items
        /// </summary>
        public bool HasItems { get { return _hierarchyAccessInfoByProjectOrOrganizationId != null && _hierarchyAccessInfoByProjectOrOrganizationId.Count > 0; } }

        /// <summary>
        /// Checks whether the cache has an access info object for the given context and user
        /// </summary>
        /// <param name="session">Session information</param>
        /// <param name="contextId">Id of the context to get the access information for</param>
        /// <param name="userId">Id of the user to get access information for</param>
        /// <param name="hierarchyAccessInfo">Access information for the given context and user, or <c>null</c> if there is none</param>
        /// <returns><c>true</c> if the access information for the given context and user was found; otherwise, <c>false</c></returns>
        public bool TryGetAccessInfo(RiaSession session, long contextId, long userId, out HierarchyAccessInfo hierarchyAccessInfo)
        {
            // The out value is cleared first so that it is null on every false path. A context id
            // of 0 is rejected here without the global scan that GetAccessKind performs for 0.
            hierarchyAccessInfo = null;
            if (contextId == 0)
            {
                return false;
            }
            // Both lookups must succeed. A context that is cached but has no entry for this user
            // still yields false.
            return _hierarchyAccessInfoByProjectOrOrganizationId.TryGetValue(contextId, out HierarchyAccessCache hierarchyAccessCache)
                && hierarchyAccessCache.Cache.TryGetValue(userId, out hierarchyAccessInfo);
        }

        /// <summary>
        /// Checks whether the cache has an access information object for the given context and user
        /// </summary>
        /// <param name="session">Session information</param>
        /// <param name="contextId">Id of the context to get the access information for</param>
        /// <param name="userId">Id of the user to get access information for</param>
        /// <param name="hierarchyAccessCache">Access information for the given context, or <c>null</c> if there is none</param>
        /// <param name="hierarchyAccessInfo">Access information for the given context and user, or <c>null</c> if there is none</param>
        /// <returns><c>true</c> if the access information for the given context and user was found; otherwise, <c>false</c></returns>
        private bool TryGetAccessInfo(RiaSession session, long contextId, long userId, out HierarchyAccessCache hierarchyAccessCache, out HierarchyAccessInfo hierarchyAccessInfo)
        {
            // Also returns the context's cache object, which callers need to apply the
            // archived-context rule to the values they read.
            hierarchyAccessInfo = null;
            hierarchyAccessCache = null;
            if (contextId == 0)
            {
                return false;
            }
            return _hierarchyAccessInfoByProjectOrOrganizationId.TryGetValue(contextId, out hierarchyAccessCache)
                && hierarchyAccessCache.Cache.TryGetValue(userId, out hierarchyAccessInfo);
        }

        /// <summary>
        /// Returns the <see cref="AccessKind"/> for a given user in a context and regarding a specific hierarchical element.
        /// </summary>
        /// <param name="session">Session information</param>
        /// <param name="contextId">Id of the context this access is checked for. If the given context id is <c>0</c>, a global query will be used</param>
        /// <param name="userId">Database id of the user to get the access for</param>
        /// <param name="hierarchicalElementId">Hierarchical id of the requested element</param>
        /// <returns>The <see cref="AccessKind"/> for the given element and user</returns>
        /// <remarks>Consider using the element specific <see cref="IElementHierarchyAccessScope"/> interface methods,
        /// converging AccessKind information into Right and checking the resulting <see cref="Right"/> or
        /// using one of the Has..Access methods</remarks>
        public AccessKind GetAccessKind(RiaSession session, long contextId, long userId, string hierarchicalElementId)
        {
            // A context id of 0 does not name a context, so every cached context is searched for
            // the element instead.
            if (contextId == 0)
            {
                return GetAccessInfoWithoutContext(session, userId, hierarchicalElementId);
            }

            // hasContextKey is kept so that a miss caused only by an unknown user does not trigger
            // a rebuild. Only a context missing from the map can cause the database check and the
            // full InitCache.
            bool hasContextKey = _hierarchyAccessInfoByProjectOrOrganizationId.TryGetValue(contextId, out HierarchyAccessCache hierarchyAccessCache);
            if (!hasContextKey || !hierarchyAccessCache.Cache.TryGetValue(userId, out HierarchyAccessInfo hierarchyAccessInfo))
            {
                // A context absent from the map but present in IElement is treated as newly
                // created, so the whole cache is rebuilt once, synchronously, inside this call. A
                // context id that no element has never causes a rebuild.
                if (!hasContextKey && ContextExistsAsElementEntity(session, contextId))
                {
                    InitCache();
                }
                // Second attempt after a possible rebuild. Example: context 42 is not cached and
                // exists in IElement, so InitCache runs. If 42 still has no entry for the user,
                // the result is NotDefined. A known context with an unknown user goes straight
                // here and also yields NotDefined.
                if (!_hierarchyAccessInfoByProjectOrOrganizationId.TryGetValue(contextId, out hierarchyAccessCache) || !hierarchyAccessCache.Cache.TryGetValue(userId, out hierarchyAccessInfo))
                {
                    return AccessKind.NotDefined;
                }
            }
            // The per-user lookup result is not returned directly. It is first adjusted for
            // archived contexts and the caller's session settings.
            return GetArchivedContextConformAccessKind(session, hierarchyAccessCache, userId, hierarchyAccessInfo.GetAccessKind(hierarchicalElementId));
        }

        /// <summary>
        /// Answers whether an IElement row with this id exists, using a raw COUNT query on the
        /// caller's NHibernate session. contextId is a long, so it is formatted into the SQL as
        /// digits only.
        /// </summary>
        private bool ContextExistsAsElementEntity(RiaSession session, long contextId)
        {
            try
            {
                var queryResult = session.GetNHibernateSession()
                    .CreateSQLQuery($"SELECT COUNT(1) FROM IElement WHERE IElementID = {contextId}")
                    .List();
                // Expects exactly one row whose value unboxes as int. Any other shape, or an
                // exception thrown inside the try, gives false, and then GetAccessKind does not
                // rebuild.
                return queryResult.Count == 1
                    && (int)queryResult[0] > 0;
            }
            catch
            {
                // The session might get unusable due to version errors
                return false;
            }
        }

        /// <summary>
        /// Scans the cached contexts in whatever order the ConcurrentDictionary enumerates them.
        /// When a user has the element in more than one context, which context supplies the answer
        /// is therefore not fixed.
        /// </summary>
        private AccessKind GetAccessInfoWithoutContext(RiaSession session, long userId, string hierarchicalElementId)
        {
            foreach (var item in _hierarchyAccessInfoByProjectOrOrganizationId)
            {
                HierarchyAccessCache hierarchyAccessCache = item.Value;

                // A context matches only if it holds both the user and an exact entry for this
                // hierarchical id. Entries under a different key, such as a parent's key, are not
                // consulted on this path.
                if (hierarchyAccessCache != null && hierarchyAccessCache.Cache.TryGetValue(userId, out HierarchyAccessInfo hierarchyAccessInfo)
                    && hierarchyAccessInfo.AccessByHierarchicalId != null && hierarchyAccessInfo.AccessByHierarchicalId.TryGetValue(hierarchicalElementId, out AccessKind accessKind))
                {
                    return GetArchivedContextConformAccessKind(session, hierarchyAccessCache, userId, accessKind);
                }
            }
            // Returns None when nothing matches, whereas the context-based path in GetAccessKind
            // returns NotDefined on a miss.
            return AccessKind.None;
        }

        /// <summary>
        /// Get all explicitly assigned element access kinds in the hierarchy 
        /// of currently checked context (including the context element itself)
        /// </summary>
        /// <param name="session">Session information</param>
        /// <param name="contextId">Id of the context this is checked for</param>
        /// <param name="userId">User id to check access for</param>
        /// <param name="contextHierarchicalElementId">Hierarchical element id of the context element</param>
        /// <param name="assignedAccessKinds">Returns access kinds assigned to context and any sub elements in the context</param>
        /// <returns><c>true</c> if the access kinds have been determined successfully, <c>false</c> otherwise</returns>
        public bool TryGetAccessKindAssignedInHierarchyOf(RiaSession session, long contextId, long userId, string contextHierarchicalElementId, out IList<AccessKind> assignedAccessKinds)
        {
            // Starts with an empty list so that callers never receive null, even when the method
            // returns false.
            assignedAccessKinds = new List<AccessKind>();
            // Refuses only context id 0, which is the one case that returns false.
            if (contextId == 0)
            {
                // don't do this globally
                return false;
            }
            // When the context or user is not cached, the method still returns true below, and the
            // list stays empty.
            if (TryGetAccessInfo(session, contextId, userId, out HierarchyAccessCache hierarchyAccessCache, out var hierarchyAccessInfo))
            {
                // Matches by prefix, so the context's own entry and every entry beneath it are
                // included. The values are mapped through the archived rule before Distinct is
                // applied. Example: in an archived context, a non-admin user with Write on one
                // element and Read on another ends up with the single item Read.
                assignedAccessKinds = hierarchyAccessInfo
                    .AccessByHierarchicalId
                    .Where(i => i.Key.StartsWith(contextHierarchicalElementId))
                    .Select(i => GetArchivedContextConformAccessKind(session, hierarchyAccessCache, userId, i.Value))
                    .Distinct()
                    .ToList();
            }
            return true;
        }

        /// <summary>
        /// Applies the archived-context rule. Contexts that are not archived, and admins of the
        /// context, keep the given kind unchanged. Everyone else sees nothing unless the session
        /// shows archived content, and then sees at most Read.
        /// </summary>
        private AccessKind GetArchivedContextConformAccessKind(RiaSession session, HierarchyAccessCache hierarchyAccessCache, long userId, AccessKind accessKind)
        {
            if (!hierarchyAccessCache.IsContextArchived || hierarchyAccessCache.IsUserAdminInContext(userId))
            {
                return accessKind;
            }

            // A session without SessionInfo is treated as not showing archived content.
            var showArchivedContent = session.SessionInfo?.ShowArchivedContent ?? false;
            if (!showArchivedContent)
            {
                // Example: a non-admin member with Write on an archived project, whose session
                // hides archived content, gets NotDefined.
                return AccessKind.NotDefined;
            }

            // When the user is only a member but no admin: Only write access is reduced to read access. 
            // No Access or Read Access remain the same. 
            // NoAccess is used to have less rights in an archived project because of hierarchy might give more access
            if (accessKind == AccessKind.NotDefined || accessKind == AccessKind.None)
            {
                return accessKind;
            }

            // Every remaining kind becomes Read, including kinds that carry more than write
            // access. Example: Write in an archived project, with archived content shown, becomes
            // Read.
            return AccessKind.Read;
        }

        /// <summary>
        /// Rebuilds the cache
        /// </summary>
        public void RefreshCache()
        {
            // Defers the refresh to the commit of the session running on this thread. When
            // this thread has no session, the cache is rebuilt at once.
            var sessionId = RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId).FirstOrDefault();
            // FirstOrDefault gives Guid.Empty when the thread has no session, and then the cache
            // is rebuilt immediately. When the thread has several sessions, only the first one
            // gets the deferred refresh.
            if (sessionId != Guid.Empty && RiaSession.TryGetRiaSession(sessionId, out var currentSession))
            {
                SubscribeRefreshEvent(currentSession);
                return;
            }
            InitCache();
        }

        /// <summary>
        /// Subscribe session event for after commit to refresh hierarchy access cache
        /// </summary>
        /// <param name="currentSession"></param>
        private void SubscribeRefreshEvent(RiaSession currentSession)
        {
            // The extended-data entry also marks the session as subscribed. Repeated RefreshCache
            // calls in one transaction therefore attach the handlers once and cause one refresh,
            // aimed at the context seen on the first call.
            if (currentSession.TryGetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, out HierarchyAccessCacheContext cache))
            {
                // Session is already registered to refresh cache
                return;
            }

            // Records the session's current context now. The commit handler uses it to decide
            // between a partial and a full rebuild. A null context leads to a full rebuild.
            InternalSubscribeRefreshEvent(currentSession, new HierarchyAccessCacheContext { CacheContext = currentSession.GetContextOrDefault() });
        }

        private void InternalSubscribeRefreshEvent(RiaSession currentSession, HierarchyAccessCacheContext contextCache)
        {
            _logger.Info($"Subscribing to Refresh {nameof(ElementHierarchyAccessScope)}");

            // The data entry is stored before the handlers are attached. UnsubscribeRefreshEvent
            // uses that entry to decide whether there is anything to detach.
            currentSession.SetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, contextCache);
            currentSession.AfterTransactionCommitEvent += new RiaSession.AfterTransactionCommitEventHandler(ElementHierarchyAccessScope_AfterTransactionCommitEvent);
            currentSession.AfterTransactionRollbackEvent += new RiaSession.AfterTransactionRollbackEventHandler(ElementHierarchyAccessScope_AfterTransactionRollbackEvent);
        }

        /// <summary>
        /// Does nothing when the session holds no entry. This lets both the rollback handler and
        /// the commit handler's finally block call it without harm.
        /// </summary>
        private void UnsubscribeRefreshEvent(RiaSession currentSession)
        {
            if (!currentSession.TryGetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, out HierarchyAccessCacheContext cache))
            {
                return;
            }

            _logger.Info($"Unsubscribing from Refresh {nameof(ElementHierarchyAccessScope)}");

            currentSession.RemoveExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY);
            currentSession.AfterTransactionCommitEvent -= ElementHierarchyAccessScope_AfterTransactionCommitEvent;
            currentSession.AfterTransactionRollbackEvent -= ElementHierarchyAccessScope_AfterTransactionRollbackEvent;
        }

        /// <summary>
        /// On rollback, the pending refresh is dropped and the cache is left untouched.
        /// </summary>
        private void ElementHierarchyAccessScope_AfterTransactionRollbackEvent(RiaSession currentSession, EventArgs e)
        {
            UnsubscribeRefreshEvent(currentSession);
        }

        /// <summary>
        /// Runs after the session's transaction commits and takes one of three paths: a full
        /// rebuild when no context was recorded, removal when AccessScopeService says the context
        /// should leave the cache, or otherwise a rebuild of that context's entries from the
        /// committed data.
        /// </summary>
        private void ElementHierarchyAccessScope_AfterTransactionCommitEvent(RiaSession currentSession, EventArgs e)
        {
            _logger.Info($"Refreshing {nameof(ElementHierarchyAccessScope)}");
            try
            {
                if (!currentSession.TryGetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, out HierarchyAccessCacheContext cache)
                        || cache.CacheContext == null)
                {
                    InitCache();
                }
                else if (AccessScopeService.ShouldRemoveFromCache(currentSession, cache.CacheContext.Id))
                {
                    // Only the entry is dropped. A later GetAccessKind for this id checks IElement
                    // and rebuilds everything only if the element still exists.
                    _hierarchyAccessInfoByProjectOrOrganizationId.TryRemove(cache.CacheContext.Id, out _);
                }
                else
                {
                    // Fresh entries are built with the committing session, so they reflect the
                    // data just committed.
                    ConcurrentDictionary<long, HierarchyAccessCache> newCache = new ConcurrentDictionary<long, HierarchyAccessCache>();

                    if (cache.CacheContext is Project project)
                    {
                        // A project context gets a single new entry built by CreateProjectCache,
                        // which queries only that project's rights and its parent organizations'
                        // users.
                        var projectCache = CreateProjectCache(currentSession, project, true);
                        if (projectCache != null)
                            newCache.AddOrUpdate(cache.CacheContext.Id, projectCache, (key, oldValue) => projectCache);
                    }
                    else if (cache.CacheContext is Organization organization)
                    {
                        // An organization context reuses CreateCache with that organization as the
                        // root. This yields entries for the projects and organizations that
                        // AccessScopeService returns for that root, not only for the organization
                        // itself.
                        newCache = CreateCache(currentSession, organization);
                    }

                    // Merges into the live map by replacing entries with the same id. Ids that are
                    // absent from the new cache keep their old entries.
                    if (newCache.Count > 0)
                    {
                        foreach (var projectCache in newCache)
                        {
                            _hierarchyAccessInfoByProjectOrOrganizationId.AddOrUpdate(projectCache.Key, projectCache.Value, (key, oldValue) => projectCache.Value);
                        }
                    }
                }

                _logger.Info($"Refreshing {nameof(ElementHierarchyAccessScope)} finished.");
            }
            catch
            {
                // Exceptions are logged at Info level and not rethrown. Entries merged before the
                // failure stay in the map.
                _logger.Info($"Refreshing {nameof(ElementHierarchyAccessScope)} failed.");
            }
            finally
            {
                // Always detaches, whatever path was taken, so that handlers do not pile up on a
                // session that commits more than once.
                UnsubscribeRefreshEvent(currentSession);
            }
        }

        /// <summary>
        /// Re-/builds the complete cache
        /// </summary>
        public void InitCache()
        {
            // Rebuilds every context from scratch. GetAccessKind also calls this synchronously
            // when it finds an unknown but existing context.
            _logger.Info($"Building {nameof(ElementHierarchyAccessScope)}");
            try
            {
                ConcurrentDictionary<long, HierarchyAccessCache> tempCache = null;
                // Uses its own short-lived session with a new SessionInfo, separate from any
                // caller's session. That session is disposed before the swap.
                using (var session = new RiaSession(new SessionInfo()))
                {
                    tempCache = CreateCache(session);
                }
                // The new dictionary replaces the old one atomically, so readers never see a
                // half-built map.
                Interlocked.Exchange(ref _hierarchyAccessInfoByProjectOrOrganizationId, tempCache);
            }
            catch (Exception ex)
            {
                // On failure, the previous map stays in place and only a warning is logged.
                _logger.Warn(ex.Message, ex);
            }
        }

        /// <summary>
        /// Empties the live dictionary in place, rather than swapping it as InitCache does.
        /// </summary>
        private void ClearCache()
        {
            _hierarchyAccessInfoByProjectOrOrganizationId.Clear();
        }

        /// <summary>
        /// Builds entries for every project and organization returned by
        /// AccessScopeService.GetElements, or only for those under rootOrganization when one is
        /// given. All rights rows and users are loaded once and then filtered in memory for each
        /// context, which avoids one query per context for those data. The named watches only time
        /// each phase for WriteDiagnosticsInfo.
        /// </summary>
        private ConcurrentDictionary<long, HierarchyAccessCache> CreateCache(RiaSession session, Organization rootOrganization = null)
        {
            var cacheWatch = new CacheLoadWatch(CacheLoadWatch.Context.Global);
            cacheWatch.CacheBuilderWatch.Start();
            var nhSession = session.GetNHibernateSession();
            ConcurrentDictionary<long, HierarchyAccessCache> globalCache = new ConcurrentDictionary<long, HierarchyAccessCache>();

            // get all admins and all users of non structure-relevant organizations in the hierarchy
            cacheWatch.ContextDatabaseUsersWatch.Start();
            var dbAdmins = AccessScopeService.GetDatabaseAdmins(nhSession);
            // Passes withSubOrganizationAdmins as true and onlyAdmins as false. With a root, this
            // returns members of the root's ancestor organizations and of its descendant
            // organizations. Without a root, it returns members of every organization, grouped by
            // owning organization.
            var organizationUsers = GetContextOrganizationUsers(nhSession, rootOrganization?.HierarchicalOwnerId, true, false);
            cacheWatch.ContextDatabaseUsersWatch.Stop();

            cacheWatch.CacheContextElementsWatch.Start();
            var projectsWithExplicitRights = AccessScopeService.GetElements<Project>(nhSession, rootOrganization);
            var organizationsWithExplicitRights = AccessScopeService.GetElements<Organization>(nhSession, rootOrganization);
            // These ids are used to cut rights that belong to nested projects or organizations out
            // of an organization's own entry.
            var hierarchicalIdsOfSubProjectsOrOrganizations = projectsWithExplicitRights.Select(p => p.HierarchicalOwnerId).Union(organizationsWithExplicitRights.Select(o => o.HierarchicalOwnerId)).ToList();
            cacheWatch.CacheContextElementsWatch.Stop();

            cacheWatch.GetElementHierarchyWatch.Start();
            // With no root, every ElementHierarchyAccess row is loaded. With a root, only rows
            // whose element lies under the root's hierarchical id are loaded. Rows that fail to
            // convert are dropped.
            var rightsInHierarchy = nhSession.CreateSQLQuery(rootOrganization == null ? BuildPlainElementRightsQuery() : BuildContextElementRightsQuery(rootOrganization))
                .List().OfType<object[]>()
                .Select(GetElementWithRight)
                .Where(i => i != null)
                .ToList();
            cacheWatch.GetElementHierarchyWatch.Stop();

            cacheWatch.GroupElementHierarchyWatch.Start();
            // One group per hierarchical element id. Each group holds all user, group and
            // project-user rights stored for that element.
            var elementsWithRights = rightsInHierarchy.GroupBy(i => i.HierarchicalOwnerId).ToList();
            cacheWatch.GroupElementHierarchyWatch.Stop();

            // add cache for all contained projects
            foreach (Project project in projectsWithExplicitRights)
            {
                HierarchyAccessCache hierarchyCache = new HierarchyAccessCache(false, project.ProjectStatus == ProjectStatusKind.Archived);
                //get parent organization users of the project
                cacheWatch.ContextDatabaseUsersWatch.Start();
                // For an ordinary project, only admins from ancestor organizations are added as
                // context users. For a tutorial project, every member of those organizations is
                // added. Database admins are added in both cases.
                var dbAdminOrUsersInContext = GetContextOrganizationUsers(hierarchyCache, dbAdmins, organizationUsers, project.HierarchicalOwnerId, project.ProjectKind != ProjectKind.Tutorial);
                cacheWatch.ContextDatabaseUsersWatch.Stop();

                cacheWatch.GetContextElementHierarchyWatch.Start();
                // A project takes every rights group under its prefix. Nothing beneath a project
                // is excluded, unlike organizations below.
                var contextAccessRights = GetContextAccessRights(project.HierarchicalOwnerId, elementsWithRights).ToList();
                cacheWatch.GetContextElementHierarchyWatch.Stop();

                cacheWatch.FillCacheWatch.Start();
                // The groups are sorted by hierarchical id because GetRightsHierarchy builds its
                // tree assuming parents come before children.
                AddUserRightsToProjectCache(nhSession, project, hierarchyCache, contextAccessRights.OrderBy(g => g.Key), dbAdminOrUsersInContext);
                cacheWatch.FillCacheWatch.Stop();

                // TryAdd keeps the first entry if an id appears twice.
                globalCache.TryAdd(project.Id, hierarchyCache);
            }

            // add cache for all contained organizations
            foreach (Organization organization in organizationsWithExplicitRights.OrderBy(o => o.HierarchicalOwnerId))
            {
                var hierarchyCache = new HierarchyAccessCache();
                cacheWatch.ContextDatabaseUsersWatch.Start();
                // Only admins are added as context users when the organization's kind is
                // Organization. For other kinds, every member of the ancestor organizations is
                // added.
                var dbAdminOrUsersInContext = GetContextOrganizationUsers(hierarchyCache, dbAdmins, organizationUsers, organization.HierarchicalOwnerId, organization.OrganizationKind == OrganizationKind.Organization);
                cacheWatch.ContextDatabaseUsersWatch.Stop();

                cacheWatch.GetContextElementHierarchyWatch.Start();
                // Rights under nested projects or organizations are excluded, because each of
                // those has its own entry in the map.
                var contextAccessRights = GetContextAccessRights(organization.HierarchicalOwnerId, elementsWithRights, hierarchicalIdsOfSubProjectsOrOrganizations).ToList();
                cacheWatch.GetContextElementHierarchyWatch.Stop();

                cacheWatch.FillCacheWatch.Start();
                AddUserRightsToOrganizationCache(nhSession, organization, hierarchyCache, contextAccessRights, dbAdminOrUsersInContext);
                cacheWatch.FillCacheWatch.Stop();

                // The entry is keyed by organization id. Project and organization ids share the
                // map, so this relies on the two never colliding.
                globalCache.TryAdd(organization.Id, hierarchyCache);
            }

            cacheWatch.CacheBuilderWatch.Stop();
            WriteDiagnosticsInfo(cacheWatch, rootOrganization?.Name);
            WriteGlobalWithRightDebugInfo(globalCache, projectsWithExplicitRights, organizationsWithExplicitRights);
            return globalCache;
        }

        /// <summary>
        /// Builds a single organization's entry in one pass. The SQL query itself excludes rows
        /// under nested projects and organizations. Only database admins are passed as context
        /// users; organization members are not loaded here.
        /// </summary>
        [Obsolete]
        private HierarchyAccessCache CreateOrganizationCache(RiaSession session, Organization organization, bool logInfo = true)
        {
            var cacheWatch = new CacheLoadWatch(CacheLoadWatch.Context.Organization);
            cacheWatch.CacheBuilderWatch.Start();
            var hierarchyCache = new HierarchyAccessCache();
            var nhSession = session.GetNHibernateSession();

            cacheWatch.ContextDatabaseUsersWatch.Start();
            var dbAdmins = AccessScopeService.GetDatabaseAdmins(nhSession);
            cacheWatch.ContextDatabaseUsersWatch.Stop();

            cacheWatch.GetElementHierarchyWatch.Start();
            var orgElementAccessRightGroups = nhSession.CreateSQLQuery(BuildOrganizationElementRightsQuery(organization))
                .List().OfType<object[]>()
                .Select(GetElementWithRight)
                .Where(i => i != null)
                .ToList();
            cacheWatch.GetElementHierarchyWatch.Stop();

            cacheWatch.GroupElementHierarchyWatch.Start();
            var elementWithRightGroups = orgElementAccessRightGroups.GroupBy(i => i.HierarchicalOwnerId).ToList();
            cacheWatch.GroupElementHierarchyWatch.Stop();

            cacheWatch.FillCacheWatch.Start();
            AddUserRightsToOrganizationCache(nhSession, organization, hierarchyCache, elementWithRightGroups, dbAdmins);
            cacheWatch.FillCacheWatch.Stop();

            cacheWatch.CacheBuilderWatch.Stop();
            if (logInfo)
            {
                WriteDiagnosticsInfo(cacheWatch, organization.Name);
                WriteUserWithRightDebugInfo(hierarchyCache);
            }
            return hierarchyCache;
        }

        /// <summary>
        /// Returns the users who count as members of a context, and records admins in
        /// contextCache.AdminsInContext. Database admins are entered first. Organization users
        /// whose owning organization's id is a prefix of the context id then overwrite them, and
        /// the groups are ordered by key, so the nearest ancestor wins. Example: for context AB,
        /// groups A and AB match while AC does not. A user present in both A and AB keeps the right
        /// from AB.
        /// </summary>
        private IDictionary<long, AccessKind> GetContextOrganizationUsers(HierarchyAccessCache contextCache, IDictionary<long, AccessKind> databaseAdmins, IList<IGrouping<string, OrganizationUserInfo>> organizationUsers, string contextHierarchicalOwnerId, bool onlyAdmins)
        {
            var adminOrMemberInContext = new Dictionary<long, AccessKind>();
            foreach (var administrator in databaseAdmins)
            {
                adminOrMemberInContext[administrator.Key] = administrator.Value;
                // Every database admin is marked as an admin of every context, so the
                // archived-context rule never restricts them.
                contextCache.AdminsInContext.Add(administrator.Key);
            }
            // The prefix test keeps the context's own organization and its ancestors only.
            // Descendant organizations loaded by the query never match here.
            foreach (var orgUser in organizationUsers
                .Where(gr => contextHierarchicalOwnerId.StartsWith(gr.Key))
                .SelectMany(ouGroup => ouGroup)
                .Where(ou => !onlyAdmins || ou.IsAdmin))
            {
                adminOrMemberInContext[orgUser.DatabaseUserId] = orgUser.RightInOrganization;
                if (orgUser.IsAdmin)
                {
                    contextCache.AdminsInContext.Add(orgUser.DatabaseUserId);
                }
            }
            return adminOrMemberInContext;
        }

        /// <summary>
        /// Builds one project's entry directly from the database, without the preloaded global
        /// lists. The commit handler uses this path to refresh a single project.
        /// </summary>
        private HierarchyAccessCache CreateProjectCache(RiaSession session, Project project, bool logInfo = true)
        {
            var cacheWatch = new CacheLoadWatch(CacheLoadWatch.Context.Project);
            cacheWatch.CacheBuilderWatch.Start();
            var hierarchyCache = new HierarchyAccessCache(project.ProjectKind == ProjectKind.Tutorial, project.ProjectStatus == ProjectStatusKind.Archived);
            var nhSession = session.GetNHibernateSession();

            // get all users with access into parent organizations including external tool users
            cacheWatch.GetElementHierarchyWatch.Start();

            // The context's admin set is passed to the service together with the connection, and
            // the returned dictionary becomes the starting set of context users.
            var dbAdminsOrUsersInContext = AccessScopeService.GetDatabaseAdmins(nhSession, hierarchyCache.AdminsInContext);
            // Members of the parent organizations overwrite database-admin entries that have the
            // same database user id. Only admins are included, except for tutorial projects. Admin
            // rows are also recorded in AdminsInContext.
            foreach (var admin in GetParentOrganizationsUsers(nhSession, project.HierarchicalOwnerId, project.ProjectKind != ProjectKind.Tutorial, hierarchyCache.AdminsInContext))
            {
                dbAdminsOrUsersInContext[admin.Key] = admin.Value;
            }

            //get all explicit right entries for the project
            var projectAccessRights = nhSession.CreateSQLQuery(BuildContextElementRightsQuery(project))
                .List().OfType<object[]>()
                .Select(GetElementWithRight)
                .Where(i => i != null)
                .ToList();
            cacheWatch.GetElementHierarchyWatch.Stop();

            //group rights
            cacheWatch.GroupElementHierarchyWatch.Start();
            var elementWithRightGroups = projectAccessRights.GroupBy(i => i.HierarchicalOwnerId).ToList();
            cacheWatch.GroupElementHierarchyWatch.Stop();

            //propagate rights down the hierarchy
            cacheWatch.FillCacheWatch.Start();
            AddUserRightsToProjectCache(nhSession, project, hierarchyCache, elementWithRightGroups, dbAdminsOrUsersInContext);
            cacheWatch.FillCacheWatch.Stop();

            cacheWatch.CacheBuilderWatch.Stop();

            if (logInfo)
            {
                WriteDiagnosticsInfo(cacheWatch, project.Name);
                WriteUserWithRightDebugInfo(hierarchyCache);
            }
            return hierarchyCache;
        }

        /// <summary>
        /// Fills one project's entry. Project users and project groups are resolved to database
        /// users, the rights groups become a tree, context users without a project-user mapping are
        /// treated as external, and the rights are pushed from the project node down.
        /// </summary>
        private void AddUserRightsToProjectCache(NHibernate.ISession nhSession, Project project, HierarchyAccessCache contextRightsDictionary, IEnumerable<IGrouping<string, ElementWithRight>> elementsWithRights, IDictionary<long, AccessKind> adminsOrUsersInContext)
        {
            var projectStatus = project.ProjectStatus;

            var contextHierarchicalOwnerId = project.HierarchicalOwnerId;
            var projectUsersToDataBaseUsers = AccessScopeService.GetProjectUsersToDataBaseUsers(nhSession, project, contextRightsDictionary.AdminsInContext);
            var projectGroupsToDataBaseUsers = AccessScopeService.GetProjectGroupsToDataBaseUsers(nhSession, project);

            var rightsHierarchy = GetRightsHierarchy(elementsWithRights, contextHierarchicalOwnerId);

            // External users are context users whose database id is not the target of any project
            // user. They never receive user-specific project rights, only defaults and all-users
            // rights.
            var externalUsersToAdd = adminsOrUsersInContext.Where(uc => !projectUsersToDataBaseUsers.Values.Contains(uc.Key)).ToList();
            var allUserRights = rightsHierarchy.GetAllUserRights();
            var defaultRightsForUsers = GetDefaultRightsForUsers(contextRightsDictionary, allUserRights, contextHierarchicalOwnerId,
                projectUsersToDataBaseUsers, adminsOrUsersInContext, externalUsersToAdd);
            SetRightsForProjectElement(rightsHierarchy, defaultRightsForUsers, contextRightsDictionary.IsContextArchived, contextRightsDictionary.Cache, projectUsersToDataBaseUsers,
                projectGroupsToDataBaseUsers, externalUsersToAdd.Select(i => i.Key).ToList());
        }

        /// <summary>
        /// Turns rights groups into a tree by hierarchical-id prefix. A stack holds the current
        /// chain of ancestors, and each group hangs under the deepest stack entry whose key is a
        /// prefix of it. Example with keys A, AB, ABC, AD, E: AB goes under A and ABC under AB. For
        /// AD, ABC and AB are popped and AD goes under A. For E, the stack empties and E becomes a
        /// new root.
        /// </summary>
        private HierarchicalElementWithAccessKind GetRightsHierarchy(IEnumerable<IGrouping<string, ElementWithRight>> elementsWithRights, string contextHierarchicalOwnerId)
        {
            var allParentRights = new List<HierarchicalElementWithAccessKind>();
            var currentStructure = new Stack<HierarchicalElementWithAccessKind>();
            foreach (var group in elementsWithRights.OrderBy(g => g.Key))
            {
                if (currentStructure.Count == 0)
                {
                    // The first group always starts a root.
                    HierarchicalElementWithAccessKind newElement = new HierarchicalElementWithAccessKind(group);
                    allParentRights.Add(newElement);
                    currentStructure.Push(newElement);
                    continue;
                }

                var parentFound = false;
                while (currentStructure.Count > 0 && !parentFound)
                {
                    var lastElementWithRight = currentStructure.Peek();
                    if (group.Key.StartsWith(lastElementWithRight.HierarchicalKey))
                    {
                        parentFound = true;
                        var newElement = new HierarchicalElementWithAccessKind(group);
                        lastElementWithRight.SubElementsWithRights.Add(newElement);
                        currentStructure.Push(newElement);
                        break;
                    }

                    // Not a prefix, so this node's subtree is finished and the next ancestor is
                    // tried.
                    currentStructure.Pop();
                }

                // No element on the stack is a prefix, which happens after every entry has been
                // popped, so the group starts another root.
                if (!parentFound)
                {
                    var newParent = new HierarchicalElementWithAccessKind(group);
                    allParentRights.Add(newParent);
                    currentStructure.Push(newParent);
                }
            }

            // When a root's key equals the context id, that root is returned. Otherwise a node is
            // built from the context id and the list of roots, so the walk always starts at the
            // context.
            var rightsHierarchy =
                allParentRights.FirstOrDefault(h => h.HierarchicalKey == contextHierarchicalOwnerId)
                ?? new HierarchicalElementWithAccessKind(contextHierarchicalOwnerId, allParentRights);
            return rightsHierarchy;
        }

        /// <summary>
        /// Recursive step for projects. At each tree node, the node's own user and group rights are
        /// written first. Inherited rights are then written for project users and groups the node
        /// does not name. Finally the all-users right goes to every mapped user who got nothing
        /// specific here, plus external users. The resulting structure is what this node's children
        /// inherit.
        /// </summary>
        private void SetRightsForProjectElement(HierarchicalElementWithAccessKind contextElement, HierarchicalAccessKindInfo inheritedRights,
           bool isContextArchived,
           ConcurrentDictionary<long, HierarchyAccessInfo> contextRightsDictionary,
           Dictionary<long, long> projectUserToDbUser,
           IDictionary<long, List<long>> projectGroupToDbUsers,
           IList<long> externalUsersToAdd)
        {
            var thisHierarchicalKey = contextElement.HierarchicalKey;
            var allUserRights = contextElement.GetAllUserRights();
            var explicitProjectUserRights = contextElement.GetProjectUserRights();
            var explicitProjectGroupRights = contextElement.GetProjectGroupRights();
            var databaseUsersWithRights = new HashSet<long>();
            var updatedRightsStructure = new HierarchicalAccessKindInfo();

            foreach (var userRight in explicitProjectUserRights)
            {
                // TryAddProjectUserRights returns false when the row has no project user, or the
                // project user does not map to a database user. Such rows are neither written nor
                // passed on to child nodes.
                if (TryAddProjectUserRights(isContextArchived, contextRightsDictionary, thisHierarchicalKey, userRight, projectUserToDbUser, databaseUsersWithRights))
                {
                    // Keyed by ProjectUserId. This key is what lets an inherited entry with the
                    // same id be skipped below.
                    updatedRightsStructure.UserRights.Add(userRight.ProjectUserId.Value, userRight);
                }
            }
            foreach (var groupRight in explicitProjectGroupRights)
            {
                if (TryAddProjectGroupRights(isContextArchived, contextRightsDictionary, thisHierarchicalKey, groupRight, projectGroupToDbUsers, databaseUsersWithRights))
                {
                    updatedRightsStructure.GroupRights.Add(groupRight.ProjectGroupId.Value, groupRight);
                }
            }

            if (inheritedRights != null)
            {
                foreach (var parentGroup in inheritedRights.UserRights)
                {
                    // A right stated at this node replaces the inherited right for the same
                    // project user. Example: the parent gives project user 5 Write and this node
                    // gives 5 Read, so only Read is written here and passed down.
                    if (updatedRightsStructure.UserRights.ContainsKey(parentGroup.Key))
                    {
                        continue;
                    }

                    if (TryAddProjectUserRights(isContextArchived, contextRightsDictionary, thisHierarchicalKey, parentGroup.Value, projectUserToDbUser, databaseUsersWithRights))
                    {
                        updatedRightsStructure.UserRights.Add(parentGroup.Key, parentGroup.Value);
                    }
                }
                foreach (var parentGroup in inheritedRights.GroupRights)
                {
                    if (updatedRightsStructure.GroupRights.ContainsKey(parentGroup.Key))
                    {
                        continue;
                    }

                    if (TryAddProjectGroupRights(isContextArchived, contextRightsDictionary, thisHierarchicalKey, parentGroup.Value, projectGroupToDbUsers, databaseUsersWithRights))
                    {
                        updatedRightsStructure.GroupRights.Add(parentGroup.Key, parentGroup.Value);
                    }
                }
            }

            // The node's own all-users right replaces the inherited one. Without one, the parent's
            // right carries on.
            updatedRightsStructure.AllUsersRight = allUserRights ?? inheritedRights?.AllUsersRight;
            if (updatedRightsStructure.AllUsersRight != null)
            {
                // all users, that don't have explicit rights
                var userIdsWithAllUserRights = projectUserToDbUser.Values.Except(databaseUsersWithRights).Union(externalUsersToAdd).ToList();
                UpdateHierarchyAccess(isContextArchived, contextRightsDictionary, thisHierarchicalKey, userIdsWithAllUserRights, updatedRightsStructure.AllUsersRight.ElementHierarchyAccessKind);
            }

            foreach (var subHierarchyElement in contextElement.SubElementsWithRights)
            {
                // Children inherit only the entries that resolved to users at this node.
                SetRightsForProjectElement(subHierarchyElement, updatedRightsStructure, isContextArchived,
                       contextRightsDictionary, projectUserToDbUser, projectGroupToDbUsers, externalUsersToAdd);
            }
        }

        /// <summary>
        /// Writes one user right for the single database user that UserId maps to, and records that
        /// user as having a specific right. Returns false, writing nothing, when UserId is missing
        /// or unmapped.
        /// </summary>
        private bool TryAddUserRights(bool isContextArchived, ConcurrentDictionary<long, HierarchyAccessInfo> contextRightsDictionary, string contextHierarchicalOwnerId, ElementWithRight inheritedOrContextAccessRight,
            Dictionary<long, long> userToDbUser, HashSet<long> databaseUsersWithRights)
        {
            var databaseUsers = new HashSet<long>();
            if (!inheritedOrContextAccessRight.UserId.HasValue)
            {
                return false;
            }
            if (!userToDbUser.TryGetValue(inheritedOrContextAccessRight.UserId.Value, out var dbUser))
            {
                return false;
            }

            databaseUsers.Add(dbUser);
            UpdateHierarchyAccess(isContextArchived, contextRightsDictionary, contextHierarchicalOwnerId, databaseUsers, inheritedOrContextAccessRight.ElementHierarchyAccessKind);
            foreach (var dbUserId in databaseUsers)
            {
                databaseUsersWithRights.Add(dbUserId);
            }

            return true;
        }
        /// <summary>
        /// Same as TryAddUserRights, but resolves through ProjectUserId and the project-user
        /// mapping.
        /// </summary>
        private bool TryAddProjectUserRights(
            bool isContextArchived,
            ConcurrentDictionary<long, HierarchyAccessInfo> contextRightsDictionary,
            string contextHierarchicalOwnerId,
            ElementWithRight inheritedOrContextAccessRight,
            Dictionary<long, long> projectUserToDbUser,
            HashSet<long> databaseUsersWithRights)
        {
            var databaseUsers = new HashSet<long>();
            if (!inheritedOrContextAccessRight.ProjectUserId.HasValue)
            {
                return false;
            }
            if (!projectUserToDbUser.TryGetValue(inheritedOrContextAccessRight.ProjectUserId.Value, out var dbUser))
            {
                return false;
            }

            databaseUsers.Add(dbUser);
            UpdateHierarchyAccess(isContextArchived, contextRightsDictionary, contextHierarchicalOwnerId, databaseUsers, inheritedOrContextAccessRight.ElementHierarchyAccessKind);
            foreach (var dbUserId in databaseUsers)
            {
                databaseUsersWithRights.Add(dbUserId);
            }
            return true;
        }
        /// <summary>
        /// Writes a project-group right for every database user in the group, and records all of
        /// them as having a specific right. A group mapped to an empty list returns true and writes
        /// nothing, so its right is still carried down to child nodes.
        /// </summary>
        private bool TryAddProjectGroupRights(
            bool isContextArchived,
            ConcurrentDictionary<long, HierarchyAccessInfo> contextRightsDictionary,
            string contextHierarchicalOwnerId,
            ElementWithRight inheritedOrContextAccessRight,
            IDictionary<long, List<long>> projectGroupToDbUsers,
            HashSet<long> databaseUsersWithRights)
        {
            HashSet<long> databaseUsers = new HashSet<long>();
            if (!inheritedOrContextAccessRight.ProjectGroupId.HasValue || !projectGroupToDbUsers.TryGetValue(inheritedOrContextAccessRight.ProjectGroupId.Value, out List<long> projectGroupUserIds))
            {
                return false;
            }
            foreach (var projectGroupUserId in projectGroupUserIds)
            {
                databaseUsers.Add(projectGroupUserId);
            }
            UpdateHierarchyAccess(isContextArchived, contextRightsDictionary, contextHierarchicalOwnerId, databaseUsers, inheritedOrContextAccessRight.ElementHierarchyAccessKind);
            foreach (var dbUserId in databaseUsers)
            {
                databaseUsersWithRights.Add(dbUserId);
            }
            return true;
        }

        /// <summary>
        /// Fills one organization's entry. Only users owned directly by the organization are mapped
        /// to database users. Every other context user counts as external and receives only
        /// defaults and all-users rights.
        /// </summary>
        private void AddUserRightsToOrganizationCache(NHibernate.ISession nhSession, Organization organization, HierarchyAccessCache contextRightsDictionary, IEnumerable<IGrouping<string, ElementWithRight>> elementsWithRights, IDictionary<long, AccessKind> adminsOrUsersInContext)
        {
            var contextHierarchicalOwnerId = organization.HierarchicalOwnerId;
            var orgUsersToDbUsers = GetOrganizationUsersToDataBaseUsers(nhSession, organization.Id);

            var rightsHierarchy = GetRightsHierarchy(elementsWithRights, contextHierarchicalOwnerId);

            var allUserRights = rightsHierarchy.GetAllUserRights();
            var externalUsersToAdd = adminsOrUsersInContext.Where(uc => !orgUsersToDbUsers.Values.Contains(uc.Key)).ToList();
            var defaultRightsForUsers = GetDefaultRightsForUsers(contextRightsDictionary, allUserRights, contextHierarchicalOwnerId,
               orgUsersToDbUsers, adminsOrUsersInContext, externalUsersToAdd);
            SetRightsForOrganizationElement(rightsHierarchy, defaultRightsForUsers, contextRightsDictionary.Cache, orgUsersToDbUsers, externalUsersToAdd.Select(i => i.Key).ToList());
        }

        /// <summary>
        /// Builds the rights the context node inherits. The all-users right is the context's own,
        /// or a placeholder of kind 0 placed at the context, so that the root pass always writes an
        /// all-users entry. Each mapped user whose database user is a context user with a nonzero
        /// kind gets that kind as an inherited user right, which the context's explicit rights can
        /// still override.
        /// </summary>
        private HierarchicalAccessKindInfo GetDefaultRightsForUsers(HierarchyAccessCache contextRightsDictionary, ElementWithRight defaultUserRights, string contextHierarchicalOwnerId, Dictionary<long, long> contextUsersToDbUsers, IDictionary<long, AccessKind> adminsOrUsersInContext, IList<KeyValuePair<long, AccessKind>> externalUsersToAdd)
        {
            var defaultRightsForUsers = new HierarchicalAccessKindInfo
            {
                AllUsersRight = defaultUserRights ?? new ElementWithRight { HierarchicalOwnerId = contextHierarchicalOwnerId, ElementHierarchyAccessKind = 0 }
            };

            var currentDefaultRightsForUsers = defaultRightsForUsers;
            foreach (var user in contextUsersToDbUsers)
            {
                if (adminsOrUsersInContext.TryGetValue(user.Value, out var rights)
                    && rights != 0)
                {
                    // UserId and ProjectUserId are both set to the same key, because the project
                    // walk reads ProjectUserId and the organization walk reads UserId.
                    currentDefaultRightsForUsers.UserRights[user.Key] = new ElementWithRight
                    {
                        UserId = user.Key,
                        ProjectUserId = user.Key,
                        HierarchicalOwnerId = contextHierarchicalOwnerId,
                        ElementHierarchyAccessKind = rights
                    };
                }
            }

            // For admins outside the context element, get all inherited user rights
            foreach (var externalAdmins in externalUsersToAdd.GroupBy(dba => dba.Value))
            {
                // External users are grouped by their context kind and written directly at the
                // context id. Example with no context all-users right: external users with kinds
                // X, X and Y get X, X and Y. If the context has an all-users right of kind Z, all
                // three get Z instead.
                var externalAdminIds = externalAdmins.ToList().Select(gi => gi.Key).ToList();
                UpdateHierarchyAccess(contextRightsDictionary.IsContextArchived, contextRightsDictionary.Cache, contextHierarchicalOwnerId, externalAdminIds, defaultUserRights != null ? defaultUserRights.ElementHierarchyAccessKind : externalAdmins.Key);
            }

            return defaultRightsForUsers;
        }

        /// <summary>
        /// Recursive step for organizations. It mirrors the project walk but has no group rights,
        /// and it always passes false for the archived flag.
        /// </summary>
        private void SetRightsForOrganizationElement(HierarchicalElementWithAccessKind contextElement,
            HierarchicalAccessKindInfo inheritedRights,
            ConcurrentDictionary<long, HierarchyAccessInfo> contextRightsDictionary,
            Dictionary<long, long> orgUserToDbUser, IList<long> externalUsersToAdd)
        {
            var allUserRights = contextElement.GetAllUserRights();
            var explicitUserRights = contextElement.GetUserRights();
            var thisHierarchicalKey = contextElement.HierarchicalKey;
            var databaseUsersWithRights = new HashSet<long>();

            var updatedRightsStructure = new HierarchicalAccessKindInfo();
            // Explicit user rights are keyed by UserId, so inherited entries for the same user are
            // skipped below.
            foreach (var userRight in explicitUserRights)
            {
                if (TryAddUserRights(false, contextRightsDictionary, thisHierarchicalKey, userRight, orgUserToDbUser, databaseUsersWithRights))
                {
                    updatedRightsStructure.UserRights.Add(userRight.UserId.Value, userRight);
                }
            }

            if (inheritedRights != null)
            {
                foreach (var parentUser in inheritedRights.UserRights)
                {
                    if (updatedRightsStructure.UserRights.ContainsKey(parentUser.Key))
                    {
                        continue;
                    }

                    // Inherited entries are keyed by user id here; TryAddUserRights reads
                    // UserId, so it only succeeds when that id maps through
                    // orgUserToDbUser.
                    if (TryAddUserRights(false, contextRightsDictionary, thisHierarchicalKey, parentUser.Value, orgUserToDbUser, databaseUsersWithRights))
                    {
                        updatedRightsStructure.UserRights.Add(parentUser.Key, parentUser.Value);
                    }
                }
            }

            // The node's own all-users right wins; otherwise the inherited one is used, and at the
            // context node this is never null.
            updatedRightsStructure.AllUsersRight = allUserRights ?? inheritedRights?.AllUsersRight;
            if (updatedRightsStructure.AllUsersRight != null)
            {
                // Mapped users without a specific right at this node, plus every external user,
                // receive the all-users kind.
                var userIdsWithAllUserRights = orgUserToDbUser.Values.Except(databaseUsersWithRights).Union(externalUsersToAdd).ToList();
                UpdateHierarchyAccess(false, contextRightsDictionary, thisHierarchicalKey, userIdsWithAllUserRights, updatedRightsStructure.AllUsersRight.ElementHierarchyAccessKind);
            }

            foreach (var subHierarchyElement in contextElement.SubElementsWithRights)
            {
                SetRightsForOrganizationElement(subHierarchyElement, updatedRightsStructure, contextRightsDictionary, orgUserToDbUser, externalUsersToAdd);
            }
        }

        /// <summary>
        /// Keeps every group whose key starts with the context's id, including the context's own
        /// group.
        /// </summary>
        private IEnumerable<IGrouping<string, ElementWithRight>> GetContextAccessRights(string hierarchicalOwnerId, IEnumerable<IGrouping<string, ElementWithRight>> elementsWithRights)
        {
            return elementsWithRights.Where(elementAccessRightGroup => elementAccessRightGroup.Key.StartsWith(hierarchicalOwnerId));
        }

        /// <summary>
        /// Like the overload above, but also drops groups inside any strictly nested context.
        /// Example: for organization A with nested project AB, groups A and AC are kept, while AB
        /// and ABC are dropped.
        /// </summary>
        private IEnumerable<IGrouping<string, ElementWithRight>> GetContextAccessRights(string hierarchicalOwnerId, IEnumerable<IGrouping<string, ElementWithRight>> elementsWithRights, IList<string> hierarchicalIdsOfSubProjectsOrOrganizations)
        {
            var subContexts = hierarchicalIdsOfSubProjectsOrOrganizations.Where(c => c.StartsWith(hierarchicalOwnerId) && c != hierarchicalOwnerId).ToList();
            foreach (var item in elementsWithRights.Where(elementAccessRightGroup => elementAccessRightGroup.Key.StartsWith(hierarchicalOwnerId)))
            {
                if (!subContexts.Any(s => item.Key.StartsWith(s)))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Writes a kind for each user at one hierarchical id. A new per-user record is created on
        /// first use. If the user already has a value at this id, AccessScopeService.MergeRights
        /// combines the old and new values. This is how a user reached through both a user right
        /// and a group right at the same node ends up with a single entry.
        /// </summary>
        private void UpdateHierarchyAccess(bool isArchived, ConcurrentDictionary<long, HierarchyAccessInfo> cache, string hierarchicalOwnerId, IEnumerable<long> databaseUsers, AccessKind newRightsToSet)
        {
            foreach (var dbUser in databaseUsers)
            {
                if (!cache.TryGetValue(dbUser, out var previousDictionary))
                {
                    previousDictionary = new HierarchyAccessInfo();
                    cache.TryAdd(dbUser, previousDictionary);
                }
                if (previousDictionary.AccessByHierarchicalId.TryGetValue(hierarchicalOwnerId, out var accessKind))
                {
                    var combinedAccessKind = AccessScopeService.MergeRights(accessKind, newRightsToSet);
                    // TryUpdate only replaces the value that was just read, so the merge is based
                    // on the value it started from.
                    previousDictionary.AccessByHierarchicalId.TryUpdate(hierarchicalOwnerId, combinedAccessKind, accessKind);
                }
                else
                {
                    previousDictionary.AccessByHierarchicalId.TryAdd(hierarchicalOwnerId, newRightsToSet);
                }
            }
        }

        /// <summary>
        /// Converts one row of BuildElementHierarchyAccessQuery. The index order must match that
        /// query's SELECT list. A row that fails any cast becomes null, and callers filter nulls
        /// out.
        /// </summary>
        private ElementWithRight GetElementWithRight(object[] sqlResult)
        {
            try
            {
                return new ElementWithRight()
                {
                    HierarchicalOwnerId = sqlResult[0].ToString(),
                    ElementHierarchyAccessKind = (AccessKind)sqlResult[1],
                    UserId = (long?)sqlResult[2],
                    ProjectGroupId = (long?)sqlResult[3],
                    ProjectUserId = (long?)sqlResult[4]
                };
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Reads the columns of BuildParentOrganizationsUsersQuery in order: database user id,
        /// access kind, admin flag. Add throws on a repeated user id, and the catch skips that row,
        /// so the first row for a user wins and a repeat does not record admin status.
        /// </summary>
        private IDictionary<long, AccessKind> GetParentOrganizationsUsers(NHibernate.ISession nhSession, string contextHierarchicalOwnerId, bool queryAdminsOnly, HashSet<long> adminsInContext)
        {
            var sqlStatement = BuildParentOrganizationsUsersQuery(contextHierarchicalOwnerId, queryAdminsOnly);
            var sqlQueryResult = nhSession.CreateSQLQuery(sqlStatement).List();
            var orgUsersWithRightStructure = new Dictionary<long, AccessKind>();
            foreach (object[] queryResult in sqlQueryResult.OfType<object[]>())
            {
                try
                {
                    var dbUserId = (long)queryResult[0]; // user id
                    var hierarchyAccessKind = (AccessKind)queryResult[1];
                    var isAdmin = (bool)queryResult[2];
                    orgUsersWithRightStructure.Add(dbUserId, hierarchyAccessKind);
                    if (isAdmin)
                    {
                        // This is required to not set right for archived organizations for admins explicetly
                        adminsInContext.Add(dbUserId);
                    }
                }
                catch
                {
                }
            }
            return orgUsersWithRightStructure;
        }

        /// <summary>
        /// Loads organization members with their right on their owning organization and groups them
        /// by that organization's hierarchical id, sorted. The column order here is hierarchical
        /// id, user, admin flag, kind, which differs from BuildParentOrganizationsUsersQuery.
        /// </summary>
        private IList<IGrouping<string, OrganizationUserInfo>> GetContextOrganizationUsers(NHibernate.ISession nhSession, string hierarchicalOwnerId, bool withSubOrganizationAdmins, bool onlyAdmins)
        {
            var sqlStringBuilder = new StringBuilder();
            sqlStringBuilder.AppendLine("SELECT DISTINCT org.[HierarchicalOwnerId], u.[DatabaseUserID], u.[ISADMINISTRATOR],");
            GenerateCaseClauseForElementHierarchyAccess(sqlStringBuilder, userTableAlias: "u", elementHierarchyTableAlias: "eha");
            sqlStringBuilder.AppendLine("FROM [USER] u");
            sqlStringBuilder.AppendLine("JOIN [IElement] ue ON ue.[IElementID] = u.[ID]");
            sqlStringBuilder.AppendLine("JOIN [IElement] org ON org.[IElementID] = ue.[OwnerID]");
            // LEFT JOIN keeps members who have no rights row on their organization. For them, the
            // CASE clause supplies a default kind.
            sqlStringBuilder.AppendLine("LEFT JOIN [ElementHierarchyAccess] eha ON org.IElementID = eha.ElementID AND eha.[UserID] = u.[ID]");

            var whereClauses = new List<string>();
            if (onlyAdmins)
            {
                whereClauses.Add($"u.[ISADMINISTRATOR] = 1");
            }
            if (hierarchicalOwnerId != null)
            {
                var escapedHierarchicalOwnerId = EscapeSqlLiteral(hierarchicalOwnerId);
                if (!withSubOrganizationAdmins)
                {
                    // Matches organizations whose hierarchical id is a prefix of the given one,
                    // meaning the organization itself and its ancestors.
                    whereClauses.Add($"'{escapedHierarchicalOwnerId}' LIKE org.[HierarchicalOwnerId] + '%'");
                }
                else
                {
                    // Also matches descendants. In LIKE, the underscore needs at least one more
                    // character, so the organization itself is matched only by the first test.
                    whereClauses.Add($"('{escapedHierarchicalOwnerId}' LIKE org.[HierarchicalOwnerId] + '%' OR org.[HierarchicalOwnerId] LIKE '{escapedHierarchicalOwnerId}_%')");
                }
            }

            // With a null id and onlyAdmins false, no WHERE clause is emitted, and members of
            // every organization are returned.
            if (whereClauses.Count > 0)
            {
                sqlStringBuilder.AppendLine("WHERE");
                var isFirstAdditionalCondition = true;
                foreach (string whereClause in whereClauses)
                {
                    if (!isFirstAdditionalCondition)
                    {
                        sqlStringBuilder.AppendLine("AND");
                    }
                    sqlStringBuilder.AppendLine(whereClause);
                    isFirstAdditionalCondition = false;
                }
            }

            var sqlStatement = sqlStringBuilder.ToString();
            var sqlQueryResult = nhSession.CreateSQLQuery(sqlStatement).List();
            var organizationUsers = new List<OrganizationUserInfo>();
            foreach (object[] queryResult in sqlQueryResult.OfType<object[]>())
            {
                try
                {
                    organizationUsers.Add(new OrganizationUserInfo(
                        parentOrganizationHid: (string)queryResult[0],
                        databaseUserId: (long)queryResult[1],
                        isAdmin: (bool)queryResult[2],
                        rightsInOrganization: (AccessKind)queryResult[3]
                            ));
                }
                catch
                {
                    // ignored
                }
            }
            // Sorting by key lets GetContextOrganizationUsers apply ancestors before deeper
            // organizations.
            return organizationUsers.GroupBy(i => i.ParentOrganizationHid).OrderBy(gr => gr.Key).ToList();
        }

        /// <summary>
        /// Maps each user element directly owned by the given organization to its database user id.
        /// Column 0, the owner, is not read.
        /// </summary>
        private Dictionary<long, long> GetOrganizationUsersToDataBaseUsers(NHibernate.ISession nhSession, long context)
        {
            var sqlStatement = BuildOrganizationUsersToDatabaseUserQuery(context);
            var sqlQueryResult = nhSession.CreateSQLQuery(sqlStatement).List();
            var orgUsersToDbUsers = new Dictionary<long, long>();
            foreach (object[] queryResult in sqlQueryResult.OfType<object[]>())
            {
                try
                {
                    orgUsersToDbUsers.Add(key: (long)queryResult[1], value: (long)queryResult[2]);
                }
                catch
                {
                    // ignored
                }
            }
            return orgUsersToDbUsers;
        }

        /// <summary>
        /// The context id is a long, so it enters the SQL as digits only.
        /// </summary>
        private string BuildOrganizationUsersToDatabaseUserQuery(long context)
        {
            var sqlStringBuilder = new StringBuilder();
            sqlStringBuilder.AppendLine("SELECT e.OwnerID, u.ID, u.[DatabaseUserID] ");
            sqlStringBuilder.AppendLine("FROM [User] u");
            sqlStringBuilder.AppendLine($"JOIN [IElement] e ON u.ID = e.IElementID AND e.OwnerID = {context}");
            return sqlStringBuilder.ToString();
        }

        /// <summary>
        /// Selects the database user ids flagged as administrators.
        /// </summary>
        private string BuildDatabaseAdminQuery()
        {
            var sqlStringBuilder = new StringBuilder();
            sqlStringBuilder.AppendLine("SELECT du.[DatabaseUserID] FROM [DatabaseUser] du WHERE du.[IsAdministrator] = 1");
            return sqlStringBuilder.ToString();
        }

        /// <summary>
        /// Selects database users who are members of organizations whose hierarchical id is a
        /// prefix of the context id, with their kind on that organization and their admin flag. The
        /// column order must match GetParentOrganizationsUsers.
        /// </summary>
        private string BuildParentOrganizationsUsersQuery(string contextHierarchicalOwnerId, bool queryAdminsOnly)
        {
            var sqlStringBuilder = new StringBuilder();
            sqlStringBuilder.AppendLine("SELECT DISTINCT");
            sqlStringBuilder.AppendLine("u.[DatabaseUserID],");
            GenerateCaseClauseForElementHierarchyAccess(sqlStringBuilder, userTableAlias: "u", elementHierarchyTableAlias: "eha");
            sqlStringBuilder.AppendLine(", u.[ISADMINISTRATOR]");
            sqlStringBuilder.AppendLine("FROM [USER] u");
            sqlStringBuilder.AppendLine("JOIN [IElement] ue ON ue.[IElementID] = u.[ID]");
            sqlStringBuilder.AppendLine("JOIN [IElement] org ON org.[IElementID] = ue.[OwnerID]");
            sqlStringBuilder.AppendLine("LEFT JOIN [ElementHierarchyAccess] eha ON org.IElementID = eha.ElementID AND eha.[UserID] = u.[ID]");

            var whereClauses = new List<string>();
            if (queryAdminsOnly)
            {
                whereClauses.Add($"u.[ISADMINISTRATOR] = 1");
            }
            if (contextHierarchicalOwnerId != null)
            {
                whereClauses.Add($"'{EscapeSqlLiteral(contextHierarchicalOwnerId)}' LIKE org.[HierarchicalOwnerId] + '%'");
            }

            // Returning early avoids calling Aggregate on an empty list, which would throw.
            if (whereClauses.Count == 0)
            {
                return sqlStringBuilder.ToString();
            }

            sqlStringBuilder.AppendLine($"WHERE {whereClauses.Aggregate((s1, s2) => s1 + " AND " + s2)}");
            return sqlStringBuilder.ToString();
        }

        /// <summary>
        /// First fills a table variable with the hierarchical ids of projects and organizations
        /// strictly below the organization. It then selects the rights rows under the organization
        /// and excludes any row whose element lies under one of those ids.
        /// </summary>
        private string BuildOrganizationElementRightsQuery(Organization organization)
        {
            var escapedHierarchicalOwnerId = EscapeSqlLiteral(organization.HierarchicalOwnerId);
            var sqlStringBuilder = new StringBuilder();
            sqlStringBuilder.AppendLine($"DECLARE @subContexts TABLE (HierarchicalOwnerId NVARCHAR(MAX))");
            sqlStringBuilder.AppendLine($"INSERT INTO @subContexts");
            sqlStringBuilder.Append($@"SELECT e.HierarchicalOwnerId FROM Project p JOIN IElement e ON e.IElementID = p.ID AND e.HierarchicalOwnerId LIKE '{escapedHierarchicalOwnerId}_%'");
            sqlStringBuilder.AppendLine("UNION");
            sqlStringBuilder.AppendLine($@"SELECT e.HierarchicalOwnerId FROM Organization o JOIN IElement e ON e.IElementID = o.OrganizationID AND e.HierarchicalOwnerId LIKE '{escapedHierarchicalOwnerId}_%'");

            BuildElementHierarchyAccessQuery(sqlStringBuilder, organization.HierarchicalOwnerId);

            // This AND extends the WHERE that BuildElementHierarchyAccessQuery emits. That WHERE
            // is only present when the organization's hierarchical id is not blank.
            sqlStringBuilder.AppendLine($"AND NOT EXISTS (SELECT 1 FROM @subContexts hid WHERE e.HierarchicalOwnerId LIKE hid.HierarchicalOwnerId + '%')");

            return sqlStringBuilder.ToString();
        }

        /// <summary>
        /// No WHERE clause, so every rights row in the database is returned.
        /// </summary>
        private string BuildPlainElementRightsQuery()
        {
            StringBuilder queryBuilder = new StringBuilder();
            BuildElementHierarchyAccessQuery(queryBuilder, null);
            return queryBuilder.ToString();
        }

        private string BuildContextElementRightsQuery(IElement element)
        {
            StringBuilder queryBuilder = new StringBuilder();
            BuildElementHierarchyAccessQuery(queryBuilder, element.HierarchicalOwnerId);
            return queryBuilder.ToString();
        }

        /// <summary>
        /// The SELECT column order is fixed because GetElementWithRight reads the columns by
        /// position. A blank context id adds no filter. Otherwise the filter keeps the context
        /// element and everything whose hierarchical id starts with it.
        /// </summary>
        private void BuildElementHierarchyAccessQuery(StringBuilder queryBuilder, string contextHierarchicalOwnerId)
        {
            queryBuilder.AppendLine("SELECT e.HierarchicalOwnerId, eha.ElementHierarchyAccessKind, eha.UserID, eha.ProjectGroupID, eha.ProjectUserID");
            queryBuilder.AppendLine("FROM ElementHierarchyAccess eha");
            queryBuilder.AppendLine("JOIN IElement e ON e.IElementID = eha.ElementID");
            if (!string.IsNullOrWhiteSpace(contextHierarchicalOwnerId))
            {
                queryBuilder.AppendLine($"WHERE e.HierarchicalOwnerID LIKE '{EscapeSqlLiteral(contextHierarchicalOwnerId)}%'");
            }
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal; for example O'B
        /// becomes O''B. Null passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Logs the total and the per-phase times. Seconds and Milliseconds are TimeSpan
        /// components, not totals, so a 65.5 second build is logged as 5s 500ms. Phases not used by
        /// a given builder log zero.
        /// </summary>
        private void WriteDiagnosticsInfo(CacheLoadWatch cacheLoadWatch, string name)
        {
            string nameInfo = string.IsNullOrWhiteSpace(name) ? string.Empty : $"'{name}' ";
            var elapsed = TimeSpan.FromTicks(cacheLoadWatch.CacheBuilderWatch.Elapsed.Ticks);
            _logger.InfoFormat("Building {0}{1} cache: {2}s {3:D3}ms",
                nameInfo,
                cacheLoadWatch.ExecutionContext.ToString(),
                elapsed.Seconds,
                elapsed.Milliseconds);

            elapsed = TimeSpan.FromTicks(cacheLoadWatch.CacheContextElementsWatch.Elapsed.Ticks);
            _logger.InfoFormat("  context:  {0}s {1:D3}ms",
                elapsed.Seconds,
                elapsed.Milliseconds);
            elapsed = TimeSpan.FromTicks(cacheLoadWatch.GetElementHierarchyWatch.Elapsed.Ticks);
            _logger.InfoFormat("  get element hierarchy:  {0}s {1:D3}ms",
                elapsed.Seconds,
                elapsed.Milliseconds);
            elapsed = TimeSpan.FromTicks(cacheLoadWatch.GroupElementHierarchyWatch.Elapsed.Ticks);
            _logger.InfoFormat("  group element hierarchy:  {0}s {1:D3}ms",
                elapsed.Seconds,
                elapsed.Milliseconds);
            elapsed = TimeSpan.FromTicks(cacheLoadWatch.ContextDatabaseUsersWatch.Elapsed.Ticks);
            _logger.InfoFormat("  get context database users:  {0}s {1:D3}ms",
                elapsed.Seconds,
                elapsed.Milliseconds);
            elapsed = TimeSpan.FromTicks(cacheLoadWatch.GetContextElementHierarchyWatch.Elapsed.Ticks);
            _logger.InfoFormat("  get context element hierarchy:  {0}s {1:D3}ms",
                elapsed.Seconds,
                elapsed.Milliseconds);
            elapsed = TimeSpan.FromTicks(cacheLoadWatch.FillCacheWatch.Elapsed.Ticks);
            _logger.InfoFormat("  creating cache:  {0}s {1:D3}ms",
                elapsed.Seconds,
                elapsed.Milliseconds);
        }

        private void WriteGlobalWithRightDebugInfo(ConcurrentDictionary<long, HierarchyAccessCache> globalCache, IEnumerable<Project> projects, IEnumerable<Organization> organizations)
        {
        }

        private void WriteUserWithRightDebugInfo(HierarchyAccessCache contextCache)
        {
        }

        /// <summary>
        /// Emits a CASE expression that yields the stored ElementHierarchyAccessKind when a rights
        /// row is joined. Otherwise it yields AccessScopeService.TutorialDefaultAccessKind for
        /// non-administrators and AccessScopeService.AdminAccessKind for administrators, inlined as
        /// integers. No separator follows the expression, so callers add any comma around it.
        /// </summary>
        private static void GenerateCaseClauseForElementHierarchyAccess(StringBuilder queryBuilder, string userTableAlias, string elementHierarchyTableAlias)
        {
            queryBuilder.AppendLine($"CASE WHEN {elementHierarchyTableAlias}.[ElementHierarchyAccessKind] IS NULL");
            queryBuilder.AppendLine($"THEN");
            queryBuilder.AppendLine($"  CASE WHEN {userTableAlias}.[ISADMINISTRATOR] = 0 THEN {(int)AccessScopeService.TutorialDefaultAccessKind} ELSE {(int)AccessScopeService.AdminAccessKind} END ");
            queryBuilder.AppendLine($"ELSE");
            queryBuilder.AppendLine($"  {elementHierarchyTableAlias}.[ElementHierarchyAccessKind]");
            queryBuilder.AppendLine($"END");
        }
    }
}

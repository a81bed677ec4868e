/*
 * Caches, for each project and each user, the access kind granted on every business-process state,
 * built from raw SQL through NHibernate and read without touching the database. InitCache builds a
 * complete project-id map in a fresh session and swaps it in with Interlocked.Exchange.
 * RefreshCache only records which contexts changed in the current thread's session and hooks that
 * session's commit and rollback events; after commit the handler either rebuilds everything or
 * recomputes just the affected projects and merges them into the live map, then unhooks itself.
 * Each build queries all state rights once, groups them by state hierarchical id, and for every
 * project layers database admins, organization users, project users and project groups into
 * per-user StateAccessInfo entries through AccessScopeService.MergeRights. Reads through
 * GetAccessKind then narrow the result for archived projects.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;

/// <summary>
/// Additional information on the user's access to states of business processes requested in a context.
/// </summary>
public class StateAccessScope : IStateAccessScope
{
    private static readonly ILog _logger = LogManager.GetLogger(typeof(StateAccessScope));

    /// <summary>
    /// Keyed by project id (the context id callers pass). InitCache replaces the whole dictionary
    /// in one step, while the commit handler removes or overwrites single project entries in the
    /// live instance.
    /// </summary>
    private ConcurrentDictionary<long, StateAccessCache> _stateAccessInfoByProjectId = new ConcurrentDictionary<long, StateAccessCache>();

    #region Session data

    /// <summary>
    /// Indicates a cache info distinguished by current session.
    /// </summary>
    public const string SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY = "RefreshStateAccessScope";
    /// <summary>
    /// Sentinel key in the session's pending-context list that requests a full rebuild; once it is
    /// present, the commit handler ignores the individual contexts and calls InitCache.
    /// </summary>
    private const string NO_CONTEXT_ID = "0";

    /// <summary>
    /// Indicates whether data is available.
    /// </summary>
    public bool HasItems
    {
        get
        {
            // Also stays true after a failed InitCache, because a failure leaves the previous map
            // in place.
            return _stateAccessInfoByProjectId != null && _stateAccessInfoByProjectId.Any();
        }
    }

    #endregion

    #region Performance optimized StateAccessScope
    /// <summary>
    /// High performance test for the user permission in the context of the project.
    /// </summary>
    /// <param name="contextId">The project id</param>
    /// <param name="userId">The user id</param>
    /// <param name="stateAccessInfo">The StateAccessInfo object</param>
    /// <returns>True if the StateAccessInfo can be found in the cache</returns>
    public bool TryGetAccessInfo(long contextId, long userId, out StateAccessInfo stateAccessInfo)
    {
        stateAccessInfo = null;
        // Context id 0 means no project, so the lookup reports a miss with a null result.
        if (contextId == 0)
        {
            return false;
        }

        StateAccessCache projectAccessCache;
        // Fails when the project has no entry, its user cache is null, or the user has no rights
        // recorded; unlike the session overload of GetAccessKind, no archived-project narrowing is
        // applied to the returned info.
        return _stateAccessInfoByProjectId.TryGetValue(contextId, out projectAccessCache) && projectAccessCache.Cache != null && projectAccessCache.Cache.TryGetValue(userId, out stateAccessInfo);
    }
    #endregion

    #region Old implementation
    [Obsolete("Old implementation")]
    private AccessKind GetAccessKind(long contextId, long userId, string stateId)
    {
        if (contextId == 0)
        {
            return StateAccessInfo.DefaultStateAccessInfo;
        }

        AccessKind result = StateAccessInfo.DefaultStateAccessInfo;

        StateAccessCache projectCache;
        StateAccessInfo stateAccessInfo;
        var cacheKeyFound = _stateAccessInfoByProjectId.TryGetValue(contextId, out projectCache);
        // A missing project triggers one synchronous full rebuild before the second lookup. After
        // that, a project or user still absent yields AccessKind.None instead of the default kind
        // returned for context id 0.
        if (!cacheKeyFound || !projectCache.Cache.TryGetValue(userId, out stateAccessInfo))
        {
            if (!cacheKeyFound)
            {
                InitCache();
            }

            if (_stateAccessInfoByProjectId.TryGetValue(contextId, out projectCache))
            {
                if (projectCache.Cache.TryGetValue(userId, out stateAccessInfo)) // No success means no rights for given user
                {
                    result = stateAccessInfo.GetStateAccessKind(stateId);
                }
                else
                {
                    result = AccessKind.None;
                }
            }
            else
            {
                result = AccessKind.None;
            }
        }
        else
        {
            result = stateAccessInfo.GetStateAccessKind(stateId);
        }

        return result;
    }
    #endregion

    #region Old and new versions might conincide

    /// <summary>
    /// Gets the access kind for the given user in the given context on the given state.
    /// </summary>
    /// <param name="session">The riasession</param>
    /// <param name="contextId">The context id.</param>
    /// <param name="stateId">The state id.</param>
    /// <returns>The access kind.</returns>
    public AccessKind GetAccessKind(RiaSession session, long contextId, string stateId)
    {
        // Context id 0, an empty state id, a user id of 0 and a project with no cache entry all
        // return the default kind directly, skipping the archived-project adjustment below.
        if (contextId == 0 || string.IsNullOrEmpty(stateId))
        {
            return StateAccessInfo.DefaultStateAccessInfo;
        }

        var userId = session.SessionInfo.UserId;
        if (userId == 0)
        {
            return StateAccessInfo.DefaultStateAccessInfo;
        }

        StateAccessCache projectAccessCache;
        if (!_stateAccessInfoByProjectId.TryGetValue(contextId, out projectAccessCache))
        {
            // Unlike the private overload, a missing project does not trigger a rebuild here.
            return StateAccessInfo.DefaultStateAccessInfo;
        }

        AccessKind accessKind;
        StateAccessInfo stateAccessInfo;
        if (projectAccessCache.Cache.TryGetValue(userId, out stateAccessInfo))
        {
            accessKind = stateAccessInfo.GetStateAccessKind(stateId);
        }
        else
        {
            accessKind = StateAccessInfo.DefaultStateAccessInfo;
        }

        // The archived adjustment applies both to a recorded kind and to the default used for
        // users with no entry.
        return GetArchivedContextConformAccessKind(session, projectAccessCache, userId, accessKind);
    }

    private AccessKind GetAccessInfoWithoutContext(long userId, string stateId)
    {
        // Scans projects in whatever order the dictionary enumerates them and returns the first
        // recorded kind for this state id; NotDefined when no project has one for the user.
        foreach (KeyValuePair<long, StateAccessCache> item in _stateAccessInfoByProjectId)
        {
            StateAccessInfo stateAccessInfo;
            AccessKind accessKind;
            if (item.Value != null &&
                item.Value.Cache.TryGetValue(userId, out stateAccessInfo) && stateAccessInfo.AccessKindById != null &&
                stateAccessInfo.AccessKindById.TryGetValue(stateId, out accessKind))
            {
                return accessKind;
            }
        }

        return AccessKind.NotDefined;
    }

    private AccessKind GetArchivedContextConformAccessKind(RiaSession session, StateAccessCache projectAccessCache, long userId, AccessKind accessKind)
    {
        // Non-archived projects and users listed as admins in the context keep their kind
        // unchanged. Otherwise, if the session shows archived content, None and NotDefined pass
        // through and any other kind is reduced to Read; if SessionInfo is null or the flag is
        // false, the result is None.
        return !projectAccessCache.IsContextArchived || projectAccessCache.IsUserAdminInContext(userId)
            ? accessKind
            : session.SessionInfo?.ShowArchivedContent ?? false
                ? accessKind == AccessKind.None || accessKind == AccessKind.NotDefined ? accessKind : AccessKind.Read
                : AccessKind.None;
    }

    /// <summary>
    /// Build state access cache.
    /// </summary>
    public void InitCache()
    {
        _logger.Info("Building StateAccessScope");
        try
        {
            ConcurrentDictionary<long, StateAccessCache> cache = null;

            // Uses its own session built from a new SessionInfo, so the build does not run inside
            // a caller's session.
            var sessionInfo = new SessionInfo();
            using (var session = new RiaSession(sessionInfo))
            {
                // The session is disposed before the swap; readers keep using the old map until
                // Interlocked.Exchange publishes the new one in a single step.
                cache = CreateCache(session);
            }

            // Update context access info
            Interlocked.Exchange(ref _stateAccessInfoByProjectId, cache);
        }
        catch (Exception e)
        {
            // Any failure is only logged, and the previous map remains the active cache.
            _logger.Warn(e.Message, e);
        }
    }

    /// <summary>
    /// Build specific project cache from ongoing transaction.
    /// </summary>
    public void RefreshCache()
    {
        // Only the first session on the current thread is used. Without one the cache is rebuilt
        // at once.
        var sessionId = RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId).FirstOrDefault();
        // With a session on this thread the rebuild is deferred until that session commits;
        // passing a null context queues a full rebuild.
        if (sessionId != Guid.Empty && RiaSession.TryGetRiaSession(sessionId, out RiaSession currentSession))
        {
            SubscribeRefreshEvent(currentSession, null);
            return;
        }
        // No current session, so the whole cache is rebuilt synchronously on this thread.
        InitCache();
    }

    /// <summary>
    /// Build specific project cache from ongoing transaction.
    /// </summary>
    /// <typeparam name="TEntityType">The type of the entity type.</typeparam>
    /// <param name="context">The context.</param>
    public void RefreshCache<TEntityType>(TEntityType context) where TEntityType : IElementEntity
    {
        // Unlike the parameterless overload, this does nothing when the thread has no current
        // session.
        var sessionId = RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId).FirstOrDefault();
        if (sessionId != Guid.Empty && RiaSession.TryGetRiaSession(sessionId, out RiaSession currentSession))
        {
            SubscribeRefreshEvent(currentSession, context);
        }
    }

    private void SubscribeRefreshEvent(RiaSession currentSession, IElementEntity contextEntity)
    {
        _logger.Info("Subscribing to Refresh StateAccessCache");

        // The presence of this extended-data entry doubles as the subscribed flag, so the commit
        // and rollback handlers are attached once per session until UnsubscribeRefreshEvent
        // removes the entry.
        if (!currentSession.TryGetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY,
                                                      out IDictionary<string, IElementEntity> contextList))
        {
            contextList = new Dictionary<string, IElementEntity>();
            currentSession.SetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, contextList);

            currentSession.AfterTransactionCommitEvent += StateAccessScope_AfterTransactionCommitEvent;
            currentSession.AfterTransactionRollbackEvent += StateAccessScope_AfterTransactionRollbackEvent;
        }

        if (contextEntity == null)
        {
            // A full-rebuild request replaces any project or organization requests already queued,
            // leaving only the sentinel with a null value.
            contextList.Clear();
            contextList[NO_CONTEXT_ID] = null;
            return;
        }

        // A full rebuild is already queued, so a narrower request adds nothing.
        if (contextList.ContainsKey(NO_CONTEXT_ID))
        {
            // Just update everything
            return;
        }

        // Requests are keyed by ElementId, so repeated requests for the same element keep the
        // first entity. Example: refreshing project P twice and then calling RefreshCache() leaves
        // only the sentinel entry.
        if (!contextList.ContainsKey(contextEntity.ElementId))
        {
            contextList[contextEntity.ElementId] = contextEntity;
        }
    }

    private void UnsubscribeRefreshEvent(RiaSession currentSession)
    {
        // No list entry means this scope never subscribed on this session (or already
        // unsubscribed), so there is nothing to detach.
        if (!currentSession.TryGetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY,
                                                         out IDictionary<string, IElementEntity> _))
        {
            return;
        }

        _logger.Info("Unsubscribing from RefreshStateAccessScope");

        // Removing the entry resets the session, so the next RefreshCache call subscribes again
        // with an empty list.
        currentSession.RemoveExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY);
        currentSession.AfterTransactionCommitEvent -= StateAccessScope_AfterTransactionCommitEvent;
        currentSession.AfterTransactionRollbackEvent -= StateAccessScope_AfterTransactionRollbackEvent;
    }

    private void StateAccessScope_AfterTransactionCommitEvent(RiaSession currentSession, EventArgs e)
    {
        _logger.Info("Refreshing StateAccessScope");

        try
        {
            // A list that is missing or contains the sentinel leads to a full rebuild.
            if (!currentSession.TryGetExtendedSessionData(SESSION_EXTEND_DATA_CACHE_CONTEXT_KEY, out IDictionary<string, IElementEntity> contextList) ||
                contextList.ContainsKey(NO_CONTEXT_ID))
            {
                InitCache();
            }
            else
            {
                IList<Organization> organizationRefreshRequests = new List<Organization>();
                IList<Project> projectsRefreshRequests = new List<Project>();
                var removeGlobalCache = false;
                long requestCount = 0;
                long manageCacheCount = 0;

                // Only values implementing IElement are counted as requests; other entries are
                // passed over without effect.
                foreach (var item in contextList.Values.OfType<IElement>())
                {
                    requestCount++;
                    if (item is Project project)
                    {
                        // Projects that AccessScopeService says should leave the cache are dropped
                        // from the live map and counted as handled; the rest are queued for
                        // recomputation.
                        if (AccessScopeService.ShouldRemoveFromCache(currentSession, project.Id))
                        {
                            _stateAccessInfoByProjectId.TryRemove(project.Id, out StateAccessCache _);
                            manageCacheCount++;
                        }
                        else
                        {
                            projectsRefreshRequests.Add(item as Project);
                        }
                    }
                    else
                    {
                        if (item is Organization organization)
                        {
                            // Organizations that should leave the cache are skipped without being
                            // counted as handled, so they can still lead to a full rebuild below.
                            if (AccessScopeService.ShouldRemoveFromCache(currentSession, organization.Id))
                            {
                                continue;
                            }

                            // A root organization (no parent) affects every project beneath it, so
                            // the loop stops and a full rebuild follows.
                            if (organization.ParentOrganization == null)
                            {
                                removeGlobalCache = true;

                                // update global cache
                                break;
                            }

                            organizationRefreshRequests.Add(item as Organization);
                            continue;
                        }

                        // error, no known entity
                        removeGlobalCache = true;

                        // Any element that is neither a project nor an organization also forces a
                        // full rebuild.
                        break;
                    }
                }

                // Nothing more is done when no requests were counted or every request was a
                // project removal. Example: two removed projects give 2 requests and 2 handled, so
                // only the removals take effect; one removable organization gives 1 request, 0
                // handled and empty queues, so the next line selects a full rebuild.
                if (requestCount > 0 && requestCount != manageCacheCount)
                {
                    // If no project or organization ended up queued, a full rebuild replaces the
                    // partial path.
                    removeGlobalCache = removeGlobalCache || (organizationRefreshRequests.Count == 0 && projectsRefreshRequests.Count == 0);
                    if (removeGlobalCache)
                    {
                        InitCache();
                    }
                    else
                    {
                        // Recomputed entries overwrite their own project ids in the live map;
                        // every other project entry is left unchanged.
                        IDictionary<long, StateAccessCache> refresh = RefreshPartialCache(currentSession, organizationRefreshRequests, projectsRefreshRequests);

                        using (var tmpEnumeratorRefreshObjectif = refresh.GetEnumerator())
                        {
                            while (tmpEnumeratorRefreshObjectif.MoveNext())
                            {
                                KeyValuePair<long, StateAccessCache> newCache = tmpEnumeratorRefreshObjectif.Current;
                                _ = _stateAccessInfoByProjectId.AddOrUpdate(newCache.Key, newCache.Value, (key, oldValue) => newCache.Value);
                            }
                        }
                    }
                }
            }

            _logger.Info("Refreshing StateAccessCache finished.");
        }
        catch
        {
            _logger.Info("Refreshing StateAccessCache failed.");
        }
        finally
        {
            UnsubscribeRefreshEvent(currentSession);
        }
    }

    private void StateAccessScope_AfterTransactionRollbackEvent(RiaSession currentSession, EventArgs e)
    {
        // A rolled-back transaction leaves the cache untouched and discards the queued requests.
        UnsubscribeRefreshEvent(currentSession);
    }

    /// <summary>
    /// Clears the cache.
    /// </summary>
    private void ClearCache()
    {
        // Empties the live map in place; GetAccessKind then returns the default kind for every
        // project until a rebuild.
        _stateAccessInfoByProjectId.Clear();
    }

    /// <summary>
    /// With a null rootOrganization every project and every state is loaded; otherwise organization
    /// users, projects and state rights are limited to the organization's hierarchical owner id.
    /// </summary>
    private ConcurrentDictionary<long, StateAccessCache> CreateCache(RiaSession session, Organization rootOrganization = null)
    {
        // The same stopwatches are started and stopped several times, so each one sums its phase
        // across all projects.
        var cacheLoadWatch = new CacheLoadWatch(CacheLoadWatch.Context.Global);
        cacheLoadWatch.CacheBuilderWatch.Start();
        cacheLoadWatch.ContextDatabaseUsersWatch.Start();

        var currentSession = session.GetNHibernateSession();
        var result = new ConcurrentDictionary<long, StateAccessCache>();
        // Database admins are added to every project's user set and recorded as admins there.
        var databaseAdmins = AccessScopeService.GetDatabaseAdmins(currentSession);

        IList<string> contextFilter = new List<string>();
        if (rootOrganization != null)
        {
            contextFilter.Add(rootOrganization.HierarchicalOwnerId);
        }

        IList<IGrouping<string, OrganizationUserInfo>> organizationUsers = GetContextOrganizationUsers(currentSession, contextFilter, false);
        cacheLoadWatch.ContextDatabaseUsersWatch.Stop();

        cacheLoadWatch.CacheContextElementsWatch.Start();
        var projects = AccessScopeService.GetElements<Project>(currentSession, rootOrganization);
        IList<string> contextHierarchicalOwnerIds = projects.Select(p => p.HierarchicalOwnerId).ToList();
        cacheLoadWatch.CacheContextElementsWatch.Stop();

        cacheLoadWatch.GetElementHierarchyWatch.Start();
        // One query loads state rights for all projects at once; rows that cannot be converted
        // come back as null and are filtered out.
        var allStateWithRights =
            currentSession.CreateSQLQuery(rootOrganization == null
                                            ? BuildPlainStateRightsQuery()
                                            : BuildContextStateRightsQuery(contextHierarchicalOwnerIds))
                          .List()
                          .OfType<object[]>()
                          .Select(GetStateWithRight)
                          .Where(i => i != null)
                          .ToList();
        cacheLoadWatch.GetElementHierarchyWatch.Stop();

        cacheLoadWatch.GroupElementHierarchyWatch.Start();
        // Grouping by state hierarchical id lets each project pick its states by prefix match in
        // GetContextAccessRights.
        var groupedStatesWithRightsByHId =
            allStateWithRights.GroupBy(i => i.StateHierarchicalId)
                              .ToList();
        cacheLoadWatch.GroupElementHierarchyWatch.Stop();

        foreach (var project in projects)
        {
            var projectAccessCache = new StateAccessCache(false, project.ProjectStatus == ProjectStatusKind.Archived);

            cacheLoadWatch.ContextDatabaseUsersWatch.Start();
            // The last argument is true for every project kind except Tutorial, so tutorial
            // projects include all users of the enclosing organizations, while other projects
            // include only their admins plus the database admins.
            var adminsOrUsersInContext = GetContextOrganizationUsers(projectAccessCache, databaseAdmins, organizationUsers, project.HierarchicalOwnerId, project.ProjectKind != ProjectKind.Tutorial);
            cacheLoadWatch.ContextDatabaseUsersWatch.Stop();

            cacheLoadWatch.GetContextElementHierarchyWatch.Start();
            var stateWithRights = GetContextAccessRights(project.HierarchicalOwnerId, groupedStatesWithRightsByHId);
            cacheLoadWatch.GetContextElementHierarchyWatch.Stop();

            cacheLoadWatch.FillCacheWatch.Start();
            AddStateRightsToProjectCache(currentSession, project, projectAccessCache, stateWithRights, adminsOrUsersInContext);
            cacheLoadWatch.FillCacheWatch.Stop();

            // Project ids are unique keys; if a project id appeared twice, TryAdd would keep the
            // first entry.
            result.TryAdd(project.Id, projectAccessCache);
        }

        cacheLoadWatch.CacheBuilderWatch.Stop();

        // Diagnostic info
        this.WriteDiagnosticsInfo(cacheLoadWatch, rootOrganization != null ? rootOrganization.Name : null);
        this.WriteGlobalWithRightDebugInfo(result, projects);

        return result;
    }

    /// <summary>
    /// Mirrors CreateCache for just the requested projects plus every project under the requested
    /// organizations, and returns the new entries without touching the live map.
    /// </summary>
    private ConcurrentDictionary<long, StateAccessCache> RefreshPartialCache(RiaSession currentSession, IList<Organization> organizationRefreshRequests, IList<Project> projectsRefreshRequests)
    {
        var result = new ConcurrentDictionary<long, StateAccessCache>();
        var cacheLoadWatch = new CacheLoadWatch(CacheLoadWatch.Context.Project);

        var nhSession = currentSession.GetNHibernateSession();

        cacheLoadWatch.CacheContextElementsWatch.Start();
        // Union removes a project that is both requested directly and found under an organization,
        // according to the equality Project defines.
        var projects = projectsRefreshRequests.Union(GetProjects(nhSession, organizationRefreshRequests)).ToList();
        var contextHierarchicalOwnerIds = projects.Select(p => p.HierarchicalOwnerId).ToList();
        cacheLoadWatch.CacheContextElementsWatch.Stop();

        // With no projects, an empty result is returned and the caller merges nothing.
        if (projects.Count > 0)
        {
            cacheLoadWatch.ContextDatabaseUsersWatch.Start();
            var databaseAdmins = AccessScopeService.GetDatabaseAdmins(nhSession);
            // Users are loaded only for the parent organizations of the affected projects, so
            // every project here needs a non-null ParentOrganization.
            var contextFilter = projects.Select(p => p.ParentOrganization.HierarchicalOwnerId).Distinct().ToList();
            var organizationUsers = GetContextOrganizationUsers(nhSession, contextFilter, false);
            cacheLoadWatch.ContextDatabaseUsersWatch.Stop();

            cacheLoadWatch.GetElementHierarchyWatch.Start();
            var allStateWithRights =
                nhSession.CreateSQLQuery(BuildContextStateRightsQuery(contextHierarchicalOwnerIds))
                         .List()
                         .OfType<object[]>()
                         .Select(GetStateWithRight)
                         .Where(i => i != null)
                         .ToList();
            cacheLoadWatch.GetElementHierarchyWatch.Stop();

            cacheLoadWatch.GroupElementHierarchyWatch.Start();
            var groupedStatesWithRightsByHId =
                allStateWithRights.GroupBy(i => i.StateHierarchicalId)
                                  .ToList();
            cacheLoadWatch.GroupElementHierarchyWatch.Stop();

            foreach (var project in projects)
            {
                var projectAccessCache = new StateAccessCache(false, project.ProjectStatus == ProjectStatusKind.Archived);

                cacheLoadWatch.ContextDatabaseUsersWatch.Start();
                var adminsOrUsersInContext = this.GetContextOrganizationUsers(projectAccessCache, databaseAdmins, organizationUsers, project.HierarchicalOwnerId, project.ProjectKind != ProjectKind.Tutorial);
                cacheLoadWatch.ContextDatabaseUsersWatch.Stop();

                cacheLoadWatch.GetContextElementHierarchyWatch.Start();
                var stateWithRights = GetContextAccessRights(project.HierarchicalOwnerId, groupedStatesWithRightsByHId);
                cacheLoadWatch.GetContextElementHierarchyWatch.Stop();

                cacheLoadWatch.FillCacheWatch.Start();
                AddStateRightsToProjectCache(nhSession, project, projectAccessCache, stateWithRights, adminsOrUsersInContext);
                cacheLoadWatch.FillCacheWatch.Stop();

                result.TryAdd(project.Id, projectAccessCache);
            }
        }

        cacheLoadWatch.CacheBuilderWatch.Stop();

        return result;
    }

    /// <summary>
    /// An empty or null request list returns an empty list without querying.
    /// </summary>
    private static IList<Project> GetProjects(ISession currentSession, IList<Organization> organizationRefreshRequests)
    {
        if (organizationRefreshRequests == null || organizationRefreshRequests.Count == 0)
        {
            return new List<Project>();
        }

        var orDisjunction = Restrictions.Disjunction();

        foreach (var org in organizationRefreshRequests)
        {
            // A trailing wildcard is added here, so each pattern matches every project whose id
            // begins with the organization id.
            orDisjunction.Add(Restrictions.Like("HierarchicalOwnerId", org.HierarchicalOwnerId, MatchMode.Start));
        }

        // All prefix patterns are combined with OR, so one query returns the projects of every
        // requested organization.
        return currentSession.CreateCriteria<Project>()
                             .Add(orDisjunction)
                             .List<Project>();
    }

    private void AddStateRightsToProjectCache(ISession nhSession,
                                              Project project,
                                              StateAccessCache contextCache,
                                              IEnumerable<IGrouping<long, StateWithRight>> statesWithRights,
                                              IDictionary<long, AccessKind> adminsOrUsersInContext)
    {
        var projectId = project.HierarchicalOwnerId;

        // Takes contextCache.AdminsInContext, which GetContextOrganizationUsers has already
        // filled, so that call must run first for this project.
        var projectUsersToDbUser = AccessScopeService.GetProjectUsersToDataBaseUsers(nhSession, project, contextCache.AdminsInContext);
        var projectGroupsToDbUsers = AccessScopeService.GetProjectGroupsToDataBaseUsers(nhSession, project);

        // External users are the context users (admins and organization users) who are not mapped
        // from a project user of this project.
        var externalUsersToAdd =
            adminsOrUsersInContext.Where(uc => !projectUsersToDbUser.Values.Contains(uc.Key)).ToList();
        // External users receive their default rights first; project user and group rights are
        // then merged on top by UpdateStateAccess.
        this.SetStateDefaultRightsForUsers(contextCache, statesWithRights, externalUsersToAdd);

        SetStateRightsForProjectUsers(contextCache.Cache, statesWithRights, projectUsersToDbUser, projectGroupsToDbUsers, externalUsersToAdd.Select(i => i.Key).ToList());
    }

    /// <summary>
    /// Add default rights to all users in context organizations (including admins).
    /// </summary>
    /// <param name="contextCache">The cache.</param>
    /// <param name="statesWithRights">The states with rights.</param>
    /// <param name="externalUsersToAdd">User infos of database users which are excluded from project related rights.</param>
    private void SetStateDefaultRightsForUsers(StateAccessCache contextCache, IEnumerable<IGrouping<long, StateWithRight>> statesWithRights, IList<KeyValuePair<long, AccessKind>> externalUsersToAdd)
    {
        // External users are grouped by their own access kind, which serves as the fallback for
        // states without an all-users row.
        var externalUsersByRight = externalUsersToAdd.GroupBy(dba => dba.Value);
        foreach (var externalUsersGroupedByRight in externalUsersByRight)
        {
            var externalDatabaseUsers = externalUsersGroupedByRight.Select(gi => gi.Key).ToList();

            foreach (var stateWithRight in statesWithRights)
            {
                // If the state has an 'All Users' rights we set the default access rights to the users.
                var allUserRights = GetAllUserRights(stateWithRight);

                /*
                 * Set users default rights
                 * If default rights defined -> allUserRights.StateAccessKind, otherwise externalUsersByRight key
                 */
                UpdateStateAccess(contextCache.Cache, stateWithRight.Key.ToString(), externalDatabaseUsers, allUserRights != null ? allUserRights.StateAccessKind : externalUsersGroupedByRight.Key);
            }
        }
    }

    /// <summary>
    /// Build Cache: complete StateAccessInfo content.
    /// </summary>
    /// <param name="contextCache">cache.</param>
    /// <param name="statesWithRights">The states with rights.</param>
    /// <param name="projectUserToDbUser">The project user to db user.</param>
    /// <param name="projectGroupToDbUsers">The project group to database users.</param>
    /// <param name="externalUsersToAdd">User infos with database user ids whise are excluded from project related rights.</param>
    private void SetStateRightsForProjectUsers(ConcurrentDictionary<long, StateAccessInfo> contextCache, IEnumerable<IGrouping<long, StateWithRight>> statesWithRights, Dictionary<long, long> projectUserToDbUser, IDictionary<long, List<long>> projectGroupToDbUsers, IList<long> externalUsersToAdd)
    {
        // Each group holds all rows for one state id: rows with a project user, rows with a
        // project group, and at most one used all-users row.
        foreach (var stateWithRight in statesWithRights)
        {
            // Collects the database users who got an explicit user or group right on this state,
            // so that they are not given the all-users default as well.
            var databaseUsersWithRights = new HashSet<long>();
            var allUserRights = GetAllUserRights(stateWithRight);
            var projectUserRights = GetProjectUserRights(stateWithRight);
            var projectGroupRights = GetProjectGroupRights(stateWithRight);

            // State Hierarchical Id is the same as state id
            var stateId = stateWithRight.Key.ToString();

            // Add user specific rights
            foreach (var psr in projectUserRights)
            {
                AddProjectUserRights(contextCache, stateId, psr, projectUserToDbUser, databaseUsersWithRights);
            }

            // Add project group specific rights
            foreach (var psr in projectGroupRights)
            {
                AddProjectGroupRights(contextCache, stateId, psr, projectGroupToDbUsers, databaseUsersWithRights);
            }

            if (allUserRights != null)
            {
                // Default rights available

                // Add rest of union users with default rights
                var databaseUsersToUpdate = projectUserToDbUser.Values.Except(databaseUsersWithRights).Union(externalUsersToAdd).ToList();
                // Example: project users map {10→100, 11→101}, only user 10 has an explicit row
                // and the external users are [200]; the default then goes to 101 and 200. When a
                // state has no all-users row, project users without explicit rights get nothing
                // for it.
                UpdateStateAccess(contextCache, stateId, databaseUsersToUpdate, allUserRights.StateAccessKind);
            }
        }
    }

    private bool AddProjectUserRights(ConcurrentDictionary<long, StateAccessInfo> contextCache, string stateId, StateWithRight stateRight, Dictionary<long, long> projectUserToDbUser, HashSet<long> databaseUsersWithRights)
    {
        var newDbUsers = new HashSet<long>();

        // Rows for a group or for all users carry no project user id and are left to the other
        // passes.
        if (!stateRight.ProjectUserId.HasValue)
        {
            return false;
        }

        // Check, whether employee is not archived in db
        if (!projectUserToDbUser.TryGetValue(stateRight.ProjectUserId.Value, out var databaseUserId))
        {
            return false;
        }

        newDbUsers.Add(databaseUserId);

        // A: Direct link to project user -Current project user id set in
        UpdateStateAccess(contextCache, stateId, newDbUsers, stateRight.StateAccessKind);
        foreach (var userId in newDbUsers)
        {
            databaseUsersWithRights.Add(userId);
        }

        return true;
    }

    /// <summary>
    /// Applies a group row to every database user mapped from that group and records them as
    /// explicitly granted; returns false when the row has no group id or the group has no mapped
    /// users.
    /// </summary>
    private bool AddProjectGroupRights(ConcurrentDictionary<long, StateAccessInfo> contextCache, string stateId, StateWithRight stateRight, IDictionary<long, List<long>> projectGroupToDbUsers, HashSet<long> databaseUsersWithRights)
    {
        var newDbUsers = new HashSet<long>();

        // Step Project Group
        if (!stateRight.ProjectGroupId.HasValue || !projectGroupToDbUsers.TryGetValue(stateRight.ProjectGroupId.Value, out List<long> databaseUsers))
        {
            return false;
        }

        foreach (var userId in databaseUsers)
        {
            newDbUsers.Add(userId);
        }

        // B: Set rights from project group - Current state id set in
        UpdateStateAccess(contextCache, stateId, newDbUsers, stateRight.StateAccessKind);

        foreach (var userId in newDbUsers)
        {
            databaseUsersWithRights.Add(userId);
        }

        return true;
    }

    private void UpdateStateAccess(ConcurrentDictionary<long, StateAccessInfo> cache, string stateId, IEnumerable<long> databaseUsers, AccessKind newRightsToSet)
    {
        foreach (var user in databaseUsers)
        {
            // A user's StateAccessInfo is created on first use, so users appear in the cache only
            // once some state grants them a kind.
            if (!cache.TryGetValue(user, out StateAccessInfo userStateAccess))
            {
                userStateAccess = new StateAccessInfo();
                cache.TryAdd(user, userStateAccess);
            }

            if (userStateAccess.AccessKindById.TryGetValue(stateId, out AccessKind existingAccessKind)) // Merge with lower priority than in currently added StateAccess
            {
                // When several sources grant the same user a kind on one state,
                // AccessScopeService.MergeRights decides the result; TryUpdate stores it only if
                // the stored value still equals the one just read.
                AccessKind mergedKind = AccessScopeService.MergeRights(existingAccessKind, newRightsToSet);
                userStateAccess.AccessKindById.TryUpdate(stateId, mergedKind, existingAccessKind);
            }
            else
            {
                // The first kind recorded for a user on this state is stored as it is.
                userStateAccess.AccessKindById.TryAdd(stateId, newRightsToSet);
            }
        }
    }

    private string BuildPlainStateRightsQuery()
    {
        var queryBuilder = new StringBuilder();
        BuildStateAccessQuery(queryBuilder, null);
        return queryBuilder.ToString();
    }

    private string BuildContextStateRightsQuery(IList<string> contextHierarchicalOwnerIds)
    {
        var queryBuilder = new StringBuilder();
        BuildStateAccessQuery(queryBuilder, contextHierarchicalOwnerIds);
        return queryBuilder.ToString();
    }

    private void BuildStateAccessQuery(StringBuilder queryBuilder, IList<string> contextHierarchicalOwnerIds)
    {
        // The column order is fixed: GetStateWithRight reads hierarchical id, state id, access id,
        // kind, group id and user id by index 0 to 5.
        queryBuilder.AppendLine("SELECT se.[HierarchicalOwnerId], se.[IElementID], sa.[StateAccessID], sa.[StateAccessKind], sa.[ProjectGroupID], sa.[ProjectUserID]");
        queryBuilder.AppendLine("FROM [IState] s");
        queryBuilder.AppendLine("JOIN [IElement] se ON se.[IElementID] = s.[IStateID]");
        // The LEFT JOIN also returns states with no StateAccess row; such a row has null access
        // columns, becomes kind None with no group or user, and so acts as an all-users row
        // granting None.
        queryBuilder.AppendLine("LEFT JOIN [StateAccess] sa ON se.[IElementID] = sa.[StateID]");

        // A null or empty list adds no WHERE clause, which selects every state.
        if (contextHierarchicalOwnerIds != null && contextHierarchicalOwnerIds.Count > 0)
        {
            // Each id becomes a prefix LIKE with single quotes doubled inside the literal; the
            // conditions are joined with OR.
            var contextConditions = contextHierarchicalOwnerIds.Select(hid => $"se.[HierarchicalOwnerId] LIKE '{hid?.Replace("'", "''")}%'");
            queryBuilder.AppendLine($"WHERE {contextConditions.Aggregate((s1, s2) => s1 + " OR " + s2)}");
        }
    }

    /// <summary>
    /// Converts the queryResult object into StateWithRight insatance.
    /// </summary>
    /// <param name="sqlResult">The NHibernate query result.</param>
    /// <returns>A StateWithRight instance.</returns>
    private StateWithRight GetStateWithRight(object[] sqlResult)
    {
        // Any cast failure returns null, and callers filter those rows out.
        try
        {
            // The kind is read only when the StateAccessID column is non-null; otherwise it is
            // None.
            var result = new StateWithRight
            {
                StateHierarchicalId = sqlResult[0].ToString(),
                StateId = (long)sqlResult[1],
                StateAccessKind = ((long?)sqlResult[2]).HasValue ? (AccessKind)sqlResult[3] : AccessKind.None,
                ProjectGroupId = (long?)sqlResult[4],
                ProjectUserId = (long?)sqlResult[5],
            };

            return result;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Gets list of user infos in the context.
    /// </summary>
    /// <param name="contextCache">The context cache.</param>
    /// <param name="databaseAdmins">Administrators with access rights.</param>
    /// <param name="organizationUsers">Organization users.</param>
    /// <param name="contextHierarchicalOwnerId">The hierarchical owner id of the context.</param>
    /// <param name="onlyAdmins">Flag that indicates whether only administrators should be returned.</param>
    /// <returns>UserInfos which belongs to the context.</returns>
    private IDictionary<long, AccessKind> GetContextOrganizationUsers(StateAccessCache contextCache, IDictionary<long, AccessKind> databaseAdmins, IList<IGrouping<string, OrganizationUserInfo>> organizationUsers, string contextHierarchicalOwnerId, bool onlyAdmins)
    {
        IDictionary<long, AccessKind> result = new Dictionary<long, AccessKind>();

        // Database admins go in first, so the check below keeps their kind even when they are also
        // organization users.
        foreach (var adminAccess in databaseAdmins)
        {
            result[adminAccess.Key] = adminAccess.Value;
            contextCache.AdminsInContext.Add(adminAccess.Key);
        }

        var relevantOrganizationUsers =
            organizationUsers.Where(gr => contextHierarchicalOwnerId.StartsWith(gr.Key)) // Contained in the organization
                             .SelectMany(ouGroup => ouGroup)
                             .Where(ou => !onlyAdmins || ou.IsAdmin);

        foreach (var ou in relevantOrganizationUsers)
        {
            if (!result.ContainsKey(ou.DatabaseUserId)) // Admin case
            {
                /*
                 * If there exist explicit admin rights then assign them
                 */
                result[ou.DatabaseUserId] = (ou.IsAdmin || onlyAdmins)
                                                ? AccessScopeService.AdminAccessKind
                                                : AccessScopeService.TutorialDefaultAccessKind;
                // With onlyAdmins set, every user reaching here is an admin and receives
                // AdminAccessKind; non-admins appear only when it is false and then receive
                // TutorialDefaultAccessKind.
                if (ou.IsAdmin)
                {
                    contextCache.AdminsInContext.Add(ou.DatabaseUserId);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Gets access rights keyed with hierarchicalOwnerId of the project.
    /// </summary>
    /// <param name="contextAccessHierarchicalOwnerId">The hierarchicalOwnerId of the project.</param>
    /// <param name="statesWithRights">The state with rights bulk.</param>
    /// <returns>List of state with rights.</returns>
    private IEnumerable<IGrouping<long, StateWithRight>> GetContextAccessRights(string contextAccessHierarchicalOwnerId, IEnumerable<IGrouping<string, StateWithRight>> statesWithRights)
    {
        // Selects the state groups whose hierarchical id starts with the project's hierarchical
        // id, so each project gets the states beneath it.
        var groupedStatesWithinHOwnerId = statesWithRights.Where(psr => psr.Key.StartsWith(contextAccessHierarchicalOwnerId));

        // The selected groups are flattened and regrouped by numeric state id, the key that
        // SetStateRightsForProjectUsers turns into the state id string.
        return (groupedStatesWithinHOwnerId == null ? new List<StateWithRight>() : groupedStatesWithinHOwnerId.SelectMany(g => g).ToList())
              .GroupBy(str => str.StateId);
    }

    private void WriteDiagnosticsInfo(CacheLoadWatch cacheLoadWatch, string name)
    {
        var contextData = string.IsNullOrWhiteSpace(name) ? string.Empty : $"'{name}' ";

        var elapsed = TimeSpan.FromTicks(cacheLoadWatch.CacheBuilderWatch.Elapsed.Ticks);
        // Logs the Seconds and Milliseconds components of each elapsed time; D3 pads milliseconds,
        // so 7 ms is printed as 007.
        _logger.InfoFormat("Building {0}{1} cache: {2}s {3:D3}ms", contextData, cacheLoadWatch.ExecutionContext.ToString(), elapsed.Seconds, elapsed.Milliseconds);

        elapsed = TimeSpan.FromTicks(cacheLoadWatch.CacheContextElementsWatch.Elapsed.Ticks);
        _logger.InfoFormat("  context:  {0}s {1:D3}ms", elapsed.Seconds, elapsed.Milliseconds);

        elapsed = TimeSpan.FromTicks(cacheLoadWatch.GetElementHierarchyWatch.Elapsed.Ticks);
        _logger.InfoFormat("  get state righs:  {0}s {1:D3}ms", elapsed.Seconds, elapsed.Milliseconds);

        elapsed = TimeSpan.FromTicks(cacheLoadWatch.GroupElementHierarchyWatch.Elapsed.Ticks);
        _logger.InfoFormat("  group state rights:  {0}s {1:D3}ms", elapsed.Seconds, elapsed.Milliseconds);

        elapsed = TimeSpan.FromTicks(cacheLoadWatch.ContextDatabaseUsersWatch.Elapsed.Ticks);
        _logger.InfoFormat("  get context database users:  {0}s {1:D3}ms", elapsed.Seconds, elapsed.Milliseconds);

        elapsed = TimeSpan.FromTicks(cacheLoadWatch.GetContextElementHierarchyWatch.Elapsed.Ticks);
        _logger.InfoFormat("  get context state rights:  {0}s {1:D3}ms", elapsed.Seconds, elapsed.Milliseconds);

        elapsed = TimeSpan.FromTicks(cacheLoadWatch.FillCacheWatch.Elapsed.Ticks);
        _logger.InfoFormat("  creating cache:  {0}s {1:D3}ms", elapsed.Seconds, elapsed.Milliseconds);
    }

    private void WriteGlobalWithRightDebugInfo(ConcurrentDictionary<long, StateAccessCache> globalCache, IEnumerable<Project> projects)
    {
    }

    private void WriteUserWithRightDebugInfo(StateAccessCache contextCache)
    {
    }

    /// <summary>
    /// Get default state rights.
    /// </summary>
    /// <param name="statesWithRights">The states with rights.</param>
    /// <returns>The state right valid for all users when defined, null otherwise.</returns>
    private StateWithRight GetAllUserRights(IGrouping<long, StateWithRight> statesWithRights)
    {
        // A row with neither a group nor a project user applies to all users; the first such row
        // in the group is used, and a null group gives null.
        return statesWithRights?.FirstOrDefault(sa => !sa.ProjectGroupId.HasValue && !sa.ProjectUserId.HasValue);
    }

    private IEnumerable<StateWithRight> GetProjectUserRights(IGrouping<long, StateWithRight> statesWithRights)
    {
        // Returns the rows tied to a single project user; a null group gives an empty list.
        return statesWithRights != null ? statesWithRights.Where(sa => sa.ProjectUserId.HasValue) : new List<StateWithRight>();
    }

    private IEnumerable<StateWithRight> GetProjectGroupRights(IGrouping<long, StateWithRight> statesWithRights)
    {
        // Returns the rows tied to a project group; a null group gives an empty list.
        return statesWithRights != null ? statesWithRights.Where(sa => sa.ProjectGroupId.HasValue) : new List<StateWithRight>();
    }
    #endregion

    #region Custom Code
    /// <summary>
    /// Loads each user together with the hierarchical id of the organization that owns it,
    /// optionally limited to admins and to organizations enclosing the given hierarchical ids.
    /// </summary>
    internal static IList<IGrouping<string, OrganizationUserInfo>> GetContextOrganizationUsers(ISession nhSession, IList<string> hierarchicalOwnerIds, bool onlyAdmins)
    {
        var builder = new StringBuilder();

        builder.AppendLine("SELECT DISTINCT org.[HierarchicalOwnerId], u.[DatabaseUserID], u.[ISADMINISTRATOR]");
        builder.AppendLine("FROM [USER] u");
        builder.AppendLine("JOIN [IElement] ue ON ue.[IElementID] = u.[ID]");
        builder.AppendLine("JOIN [IElement] org ON org.[IElementID] = ue.[OwnerID]");

        IList<string> conditions = new List<string>();
        if (onlyAdmins)
        {
            conditions.Add("u.[ISADMINISTRATOR] = 1");
        }

        if (hierarchicalOwnerIds != null && hierarchicalOwnerIds.Count > 0)
        {
            var list = new List<string>();
            foreach (var hid in hierarchicalOwnerIds)
            {
                // The given id is matched against the organization id followed by a wildcard,
                // which selects the organizations whose id is a prefix of it. Example: given
                // "A.B.C", organization "A.B" matches because "A.B.C" LIKE "A.B%".
                list.Add($"'{hid?.Replace("'", "''")}' LIKE org.[HierarchicalOwnerId] + '%'");
            }

            conditions.Add($"({string.Join(" OR ", list)})");
        }

        // The admin filter and the organization filter are joined with AND when both are present.
        if (conditions.Count > 0)
        {
            builder.AppendLine("WHERE");
            var first = true;
            foreach (var condition in conditions)
            {
                if (!first)
                {
                    builder.AppendLine("AND");
                }

                builder.AppendLine(condition);

                first = false;
            }
        }

        var queryText = builder.ToString();
        var queryResult = nhSession.CreateSQLQuery(queryText).List();

        var result = new List<OrganizationUserInfo>();
        foreach (var row in queryResult.OfType<object[]>())
        {
            // Rows whose columns do not cast to string, long and bool are skipped without logging.
            try
            {
                var hid = (string)row[0];
                var userId = (long)row[1];
                var isAdmin = (bool)row[2];
                var accessKind = isAdmin ? AccessScopeService.AdminAccessKind : AccessScopeService.TutorialDefaultAccessKind;

                result.Add(new OrganizationUserInfo(hid, userId, isAdmin, accessKind));
            }
            catch
            {
            }
        }

        // Grouped by owning organization and sorted by hierarchical id, the form expected by the
        // instance GetContextOrganizationUsers.
        return result.GroupBy(i => i.ParentOrganizationHid).OrderBy(gr => gr.Key).ToList();
    }

    #endregion
}

/*
 * Ties one server-side unit of work to a persistence session of the one platform type that has a
 * (RiaSession, bool) constructor, and keeps static registries so that a session can be found again
 * by its persistence id or by the thread that opened it. Most methods pass this session on to the
 * entity, view-data, filter, context and command services, or to the persistence session for
 * writes and transactions. Commit, Rollback, Clear and Dispose raise instance and static events
 * around the persistence calls. Before-commit, before-operation and dispose handlers are called
 * directly, so an exception from one of them propagates. The other events go through Raise, which
 * logs each failing handler and keeps going. Message lists and extended data lock themselves so
 * that several threads can use one session at once.
 */
namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices.ContextServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using log4net;

    /// <summary>
    /// The unit of work of one request or job on the server: the user's session info and
    /// identity, the persistence layer's session (<see cref="PlatformSpecificSession"/>) with its
    /// transaction, the mode flags the entities consult, data that services keep for the length of
    /// the session, and the messages for the client. Each session is registered under the id of
    /// its persistence session, so the persistence layer finds it again (TryGetRiaSession), and
    /// under the thread that opened it. Disposing closes the transaction (committing what is still
    /// open) and the persistence session.
    /// </summary>
    public class RiaSession : IRiaSession, IDisposable
    {
        /// <summary>
        /// Used only by Raise to log a handler that threw before the remaining handlers run.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(RiaSession));

        /// <summary>
        /// Shared by all sessions: the constructor adds an entry and Dispose removes it in its
        /// finally block, so an entry exists only between construction and disposal. The concurrent
        /// dictionary lets sessions on different threads register and unregister at the same time.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, RiaSession> _sessionsById = new ConcurrentDictionary<Guid, RiaSession>();

        /// <summary>
        /// One list per managed thread id, created on first use and never removed, so after Dispose
        /// a thread keeps an empty list. Each list is a plain List, so every read and write locks
        /// on the list itself.
        /// </summary>
        private static readonly ConcurrentDictionary<int, List<Guid>> _sessionIdsByThreadId = new ConcurrentDictionary<int, List<Guid>>();

        /// <summary>
        /// The type search runs only once, on the first construction. With this constructor Lazy
        /// uses thread-safe execution, so the exception thrown when no type is found is cached and
        /// thrown again by every later construction.
        /// </summary>
        private static readonly Lazy<Type> _platformSessionType = new Lazy<Type>(FindPlatformSessionType);

        /// <summary>
        /// Guarded by locking on the dictionary itself. Setting a key that is already there
        /// overwrites its value.
        /// </summary>
        private readonly Dictionary<string, object> _extendedSessionData = new Dictionary<string, object>();

        /// <summary>
        /// The adders lock this list. The ServerMessages property hands out the same live list.
        /// </summary>
        private readonly List<ServerMessageInfo> _serverMessages = new List<ServerMessageInfo>();

        /// <summary>
        /// The list is locked while it is checked for an element and while one is added, so two
        /// threads cannot both add the same element.
        /// </summary>
        private readonly List<QualityAssessmentInfo> _qualityAssessmentInfos = new List<QualityAssessmentInfo>();

        /// <summary>
        /// Null until the first AppendEntityToCreateRevision of a transaction. Commit and Rollback
        /// set it back to null, so each transaction starts with nothing queued.
        /// </summary>
        private List<CreateEntityRevisionInfo> _entitiesToVersionOnBeforeCommit;

        /// <summary>
        /// Taken from the persistence session once, in the constructor. It is the key in both
        /// registries and stays readable after Dispose.
        /// </summary>
        private readonly Guid _sessionId;

        /// <summary>
        /// The thread that constructed the session. Dispose uses it to find the right list even
        /// when it runs on another thread.
        /// </summary>
        private readonly int _threadId;

        /// <summary>
        /// Set at the start of Dispose, so a second call, including one made from an OnDispose
        /// handler, returns at once.
        /// </summary>
        private bool _disposed;

        #region events

        /// <summary>
        /// All the event delegates share the (RiaSession, EventArgs) shape. Each kind has its own
        /// type, which lets Raise cast every invocation-list entry back to that type.
        /// </summary>
        public delegate void BeforeTransactionCommitEventHandler(RiaSession sender, EventArgs e);

        public delegate void AfterTransactionCommitEventHandler(RiaSession sender, EventArgs e);

        public delegate void AfterTransactionRollbackEventHandler(RiaSession sender, EventArgs e);

        public delegate void AfterTransactionBeginEventHandler(RiaSession sender, EventArgs e);

        public delegate void AfterSessionClearEventHandler(RiaSession sender, EventArgs e);

        public delegate void BeforeOperationCompletedEventHandler(RiaSession sender, EventArgs e);

        public delegate void OperationCompletedEventHandler(RiaSession sender, EventArgs e);

        public delegate void OnDisposeEventHandler(RiaSession sender, EventArgs e);

        /// <summary>Raised for every session right after its transaction began.</summary>
        public static event AfterTransactionBeginEventHandler AfterTransactionBeginStaticEvent;

        /// <summary>Raised for every session right before its transaction is committed.</summary>
        public static event BeforeTransactionCommitEventHandler BeforeTransactionCommitStaticEvent;

        /// <summary>Raised for every session right after its transaction was committed.</summary>
        public static event AfterTransactionCommitEventHandler AfterTransactionCommitStaticEvent;

        /// <summary>Raised for every session when it is disposed, before its transaction is closed.</summary>
        public static event OnDisposeEventHandler OnDisposeStaticEvent;

        /// <summary>
        /// Instance events fire only for this session, before the matching static event.
        /// </summary>
        public event BeforeTransactionCommitEventHandler BeforeTransactionCommitEvent;

        public event AfterTransactionCommitEventHandler AfterTransactionCommitEvent;

        /// <summary>
        /// Raised through Raise after the persistence rollback has succeeded. There is no static
        /// counterpart.
        /// </summary>
        public event AfterTransactionRollbackEventHandler AfterTransactionRollbackEvent;

        /// <summary>
        /// Raised after the persistence session has been cleared.
        /// </summary>
        public event AfterSessionClearEventHandler AfterSessionClearEvent;

        /// <summary>Raised once when the request's operation is done, before its work is committed.</summary>
        public event BeforeOperationCompletedEventHandler BeforeOperationCompletedEvent;

        /// <summary>Raised once when the request's operation is done and committed.</summary>
        public event OperationCompletedEventHandler OperationCompletedEvent;

        #endregion

        #region construction

        /// <summary>
        /// Opens a writable session with no identity and no outer session.
        /// </summary>
        public RiaSession(SessionInfo sessionInfo)
            : this(sessionInfo, null, null)
        {
        }

        public RiaSession(SessionInfo sessionInfo, IdentityInformation identity)
            : this(sessionInfo, identity, null)
        {
        }

        /// <summary>
        /// An inner session of the same user beside the outer one, with its own transaction.
        /// </summary>
        public RiaSession(RiaSession outerRiaSession)
            : this(outerRiaSession.SessionInfo, outerRiaSession.Identity, outerRiaSession)
        {
        }

        /// <summary>
        /// Opens a writable session. outerRiaSession may be null here.
        /// </summary>
        private RiaSession(SessionInfo sessionInfo, IdentityInformation identity, RiaSession outerRiaSession)
            : this(sessionInfo, identity, outerRiaSession, false)
        {
        }

        /// <summary>
        /// A session whose persistence session writes nothing (a read-only conversation).
        /// </summary>
        internal RiaSession(SessionInfo sessionInfo, IdentityInformation identity, bool readOnly)
            : this(sessionInfo, identity, null, readOnly)
        {
        }

        /// <summary>
        /// Does all the set-up. The persistence session has to exist first, because its id is the
        /// registry key. It receives this before this session is registered, so TryGetRiaSession
        /// cannot find the session while the persistence session's own constructor runs.
        /// </summary>
        private RiaSession(SessionInfo sessionInfo, IdentityInformation identity, RiaSession outerRiaSession, bool readOnly)
        {
            this.SessionInfo = sessionInfo;
            this.Identity = identity;
            this.OuterRiaSession = outerRiaSession;
            this.Mode = RiaSessionMode.Standard;
            // Activator picks the (RiaSession, bool) constructor that FindPlatformSessionType
            // required the type to have. If that constructor throws, the session is never
            // registered.
            this.PlatformSpecificSession = (SessionBase)Activator.CreateInstance(_platformSessionType.Value, this, readOnly);
            _sessionId = this.PlatformSpecificSession.GetSessionId();
            _threadId = Thread.CurrentThread.ManagedThreadId;
            // The indexer overwrites any session already stored under the same id instead of
            // failing.
            _sessionsById[_sessionId] = this;
            // GetOrAdd may run the factory more than once if threads race, but only one list is
            // stored and returned to all of them. The list is locked because
            // GetSessionIdsByThreadId and Dispose on other threads touch it too.
            var threadSessions = _sessionIdsByThreadId.GetOrAdd(_threadId, id => new List<Guid>());
            lock (threadSessions)
            {
                threadSessions.Add(_sessionId);
            }
        }

        /// <summary>
        /// GetConstructor with a Type array finds only public instance constructors. If more than
        /// one implementation qualifies, the first in KnownTypes' order wins.
        /// </summary>
        private static Type FindPlatformSessionType()
        {
            var type = KnownTypes.GetImplementations(typeof(SessionBase))
                .FirstOrDefault(t => t.GetConstructor(new[] { typeof(RiaSession), typeof(bool) }) != null);
            if (type == null)
            {
                throw new InvalidOperationException("No persistence session (SessionBase with a constructor (RiaSession, bool)) found.");
            }
            return type;
        }

        #endregion

        #region registry

        /// <summary>
        /// Finds only sessions that were constructed and are not yet disposed. After Dispose it
        /// returns false and riaSession is null.
        /// </summary>
        public static bool TryGetRiaSession(Guid sessionId, out RiaSession riaSession)
        {
            return _sessionsById.TryGetValue(sessionId, out riaSession);
        }

        /// <summary>
        /// The ids of the open sessions the thread opened, oldest first.
        /// </summary>
        public static IEnumerable<Guid> GetSessionIdsByThreadId(int threadId)
        {
            List<Guid> ids;
            // An unknown thread id yields a fresh empty list, never null.
            if (!_sessionIdsByThreadId.TryGetValue(threadId, out ids))
            {
                return new List<Guid>();
            }
            // Returns a copy taken under the lock, so callers can enumerate it while the same
            // thread opens or disposes sessions. Ids stay in the order the constructor added them.
            lock (ids)
            {
                return ids.ToList();
            }
        }

        #endregion

        #region properties

        public SessionInfo SessionInfo { get; private set; }

        public IdentityInformation Identity { get; private set; }

        /// <summary>
        /// The session this one was opened beside, or null.
        /// </summary>
        public RiaSession OuterRiaSession { get; private set; }

        /// <summary>
        /// What the entities of this session may do (see <see cref="RiaSessionMode"/>).
        /// </summary>
        public RiaSessionMode Mode { get; set; }

        /// <summary>
        /// Set once in the constructor and never replaced. Writes, transactions, Flush, Clear and
        /// Dispose all go through it.
        /// </summary>
        public SessionBase PlatformSpecificSession { get; private set; }

        /// <summary>
        /// Returns the live list, not a copy. Additions made through it skip the lock that the
        /// AddServerMessage methods take.
        /// </summary>
        public IList<ServerMessageInfo> ServerMessages
        {
            get { return _serverMessages; }
        }

        /// <summary>
        /// The elements whose quality the client is to assess after this request.
        /// </summary>
        public IList<QualityAssessmentInfo> QualityAssessmentInfos
        {
            get { return _qualityAssessmentInfos; }
        }

        /// <summary>
        /// Becomes true the first time InvokeBeforeOperationCompleted runs and is never reset.
        /// </summary>
        public bool BeforeOperationCompletedInvoked { get; private set; }

        public bool OperationCompletedInvoked { get; private set; }

        /// <summary>Entity ids made with their access kind (for the request's log).</summary>
        public long CountCreatedEntityIdsWithAccessKind { get; set; }

        /// <summary>Time spent asking the access scopes (for the request's log).</summary>
        public long TicksToQueryAccessKindFromCache { get; set; }

        /// <summary>Time spent on contexts and access kinds of entity ids (for the request's log).</summary>
        public long TotalTicksToQueryAccessKind { get; set; }

        /// <summary>
        /// Returns the id saved at construction. That is the key for TryGetRiaSession.
        /// </summary>
        public Guid GetSessionId()
        {
            return _sessionId;
        }

        public bool IsTransactionActive
        {
            get { return this.PlatformSpecificSession.IsTransactionActive; }
        }

        public bool TransactionWasRolledBack
        {
            get { return this.PlatformSpecificSession.TransactionWasRolledBack; }
        }

        #endregion

        #region entity hooks

        /// <summary>
        /// A session in SkipNotifications mode runs none of the entity extensions' hooks.
        /// </summary>
        public bool IsValidationEnabled()
        {
            // Mode is tested as flags, and only the SkipNotifications bit decides. If Mode
            // includes it, the AND is nonzero and the result is false; every other bit is ignored.
            return (this.Mode & RiaSessionMode.SkipNotifications) == 0;
        }

        /// <summary>
        /// Uses the same SkipNotifications test as IsValidationEnabled, so the four hook switches
        /// always turn on and off together.
        /// </summary>
        public bool IsEntityDeletedEnabled()
        {
            return (this.Mode & RiaSessionMode.SkipNotifications) == 0;
        }

        public bool IsEntitySavedEnabled()
        {
            return (this.Mode & RiaSessionMode.SkipNotifications) == 0;
        }

        public bool IsEntityUpdatedEnabled()
        {
            return (this.Mode & RiaSessionMode.SkipNotifications) == 0;
        }

        #endregion

        #region transaction

        public void BeginTransaction()
        {
            // Uses ReadCommitted as the default isolation level.
            this.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public void BeginTransaction(IsolationLevel isolationLevel)
        {
            // If the persistence session fails to begin, the exception propagates and no begin
            // event is raised.
            this.PlatformSpecificSession.BeginTransaction(isolationLevel);
            // Only a static event exists for the begin. It goes through Raise, so a failing
            // handler is logged and the transaction stays open.
            Raise(AfterTransactionBeginStaticEvent, h => h(this, EventArgs.Empty));
        }

        /// <summary>
        /// The before-commit handlers may still write; the after-commit handlers run on the
        /// committed state.
        /// </summary>
        public void Commit()
        {
            // A failing before-commit handler stops the commit.
            var beforeCommit = this.BeforeTransactionCommitEvent;
            // Instance handlers run before static ones. They are called directly, so a throwing
            // handler also skips the handlers after it and the whole static event.
            if (beforeCommit != null)
            {
                beforeCommit(this, EventArgs.Empty);
            }
            // The delegate is copied to a local so that a handler unsubscribing between the null
            // test and the call cannot cause a null call.
            var beforeCommitStatic = BeforeTransactionCommitStaticEvent;
            if (beforeCommitStatic != null)
            {
                beforeCommitStatic(this, EventArgs.Empty);
            }
            // If the persistence commit throws, the revision queue is kept and no after-commit
            // event fires.
            this.PlatformSpecificSession.Commit();
            // The queue belonged to the transaction that just committed. Clearing it here makes
            // the next transaction start with nothing queued.
            _entitiesToVersionOnBeforeCommit = null;
            // The after-commit events go through Raise, so a failing handler cannot undo or
            // interrupt a commit that already succeeded.
            Raise(this.AfterTransactionCommitEvent, h => h(this, EventArgs.Empty));
            Raise(AfterTransactionCommitStaticEvent, h => h(this, EventArgs.Empty));
        }

        /// <summary>
        /// The entities queued in this transaction for a revision before its commit; null while
        /// nothing is queued.
        /// </summary>
        public IEnumerable<CreateEntityRevisionInfo> EntitiesToVersionOnBeforeCommit
        {
            // Returns the live list, so entries can still change after the caller has read it.
            get { return _entitiesToVersionOnBeforeCommit; }
        }

        /// <summary>
        /// Queues the entity (held weakly) for a revision before the commit, once per entity id;
        /// queued unconditionally once, it stays so.
        /// </summary>
        public void AppendEntityToCreateRevision(long entityId, object element, bool createRevisionIfElementChangedOnly)
        {
            // The list is created lazily, so a transaction that queues nothing leaves the property
            // null.
            if (_entitiesToVersionOnBeforeCommit == null)
            {
                _entitiesToVersionOnBeforeCommit = new List<CreateEntityRevisionInfo>();
            }
            // The search is linear over the queue and keyed only by entity id. The element passed
            // in a later call for the same id is ignored.
            var queued = _entitiesToVersionOnBeforeCommit.FirstOrDefault(i => i.EntityId == entityId);
            if (queued == null)
            {
                _entitiesToVersionOnBeforeCommit.Add(new CreateEntityRevisionInfo(entityId, element, createRevisionIfElementChangedOnly));
            }
            else
            {
                // The AND means only-if-changed survives only if every call asked for it. For
                // example, a first call with true and a later one with false gives false. Once the
                // value is false, a later true leaves it false.
                queued.CreateRevisionIfElementChangedOnly &= createRevisionIfElementChangedOnly;
            }
        }

        public void Rollback()
        {
            // If the persistence rollback throws, the queue stays and no rollback event is raised.
            this.PlatformSpecificSession.Rollback();
            _entitiesToVersionOnBeforeCommit = null;
            Raise(this.AfterTransactionRollbackEvent, h => h(this, EventArgs.Empty));
        }

        /// <summary>
        /// Ends the transaction; one still open is committed.
        /// </summary>
        public void CloseTransaction()
        {
            // Passes straight to the persistence session without raising any session event.
            // Dispose ends the transaction through the same call.
            this.PlatformSpecificSession.CloseTransaction();
        }

        public void Flush()
        {
            // Passes straight to the persistence session and raises no events.
            this.PlatformSpecificSession.Flush();
        }

        public void Clear()
        {
            this.PlatformSpecificSession.Clear();
            // The event fires only after a successful clear, through Raise.
            Raise(this.AfterSessionClearEvent, h => h(this, EventArgs.Empty));
        }

        #endregion

        #region unit of work

        public void Save(object entity)
        {
            // The entity is unwrapped first, so the persistence session always receives the domain
            // instance, never its wrapper.
            this.PlatformSpecificSession.Save(Unwrap(entity));
        }

        public void Update(object entity)
        {
            this.PlatformSpecificSession.Update(Unwrap(entity));
        }

        public void SaveOrUpdate(object entity)
        {
            this.PlatformSpecificSession.SaveOrUpdate(Unwrap(entity));
        }

        public void Delete(object entity)
        {
            this.PlatformSpecificSession.Delete(Unwrap(entity));
        }

        /// <summary>
        /// Passes the id straight to the persistence session. The result is not wrapped.
        /// </summary>
        public T Get<T>(object id)
        {
            return this.PlatformSpecificSession.Get<T>(id);
        }

        /// <summary>
        /// Wrappers are written as the entity they wrap.
        /// </summary>
        private static object Unwrap(object entity)
        {
            // For example, a wrapper around an entity returns that entity from GetInstance.
            // Anything that is not a wrapper, null included, is returned as it is.
            var wrapper = entity as IDomainEntityWrapper;
            return wrapper != null ? wrapper.GetInstance() : entity;
        }

        #endregion

        #region entities

        public EntityId GetEntityId(object entityOrWrapper)
        {
            // This and the entity methods below pass this session to EntityService, which does the
            // work in the session's context.
            return EntityService.GetEntityId(this, entityOrWrapper);
        }

        public T QueryEntity<T>(EntityId entityId) where T : class
        {
            return EntityService.QueryEntity<T>(this, entityId);
        }

        public T QueryEntity<T>(long id) where T : class
        {
            return EntityService.QueryEntity<T>(this, id);
        }

        /// <summary>
        /// The entity as it stood at the given revision point of its context.
        /// </summary>
        public T QueryEntity<T>(long id, long contextRevisionPointId) where T : class
        {
            // contextRevisionPointId chooses the historical state that EntityService reads.
            return EntityService.QueryEntity<T>(this, id, contextRevisionPointId);
        }

        public object QueryEntity(EntityId entityId)
        {
            return EntityService.QueryEntity(this, entityId);
        }

        public T UnproxyEntity<T>(object entity) where T : class
        {
            return EntityService.UnproxyEntity<T>(this, entity);
        }

        public object UnproxyEntity(object entity)
        {
            return EntityService.UnproxyEntity(this, entity);
        }

        public IDomainEntityWrapper GetWrapperInstance(string subTypeName, object instance)
        {
            return EntityService.GetWrapperInstance(this, subTypeName, instance);
        }

        public IDomainEntityWrapper GetWrapperInstance(string subTypeName)
        {
            return EntityService.GetWrapperInstance(this, subTypeName);
        }

        public void AddModifiedEntities(params EntityId[] entityIds)
        {
            EntityService.AddModifiedEntities(this, entityIds);
        }

        public List<EntityId> GetModifiedEntityIds()
        {
            return EntityService.GetModifiedEntityIds(this);
        }

        public List<EntityId> GetModifiedEntityIds(IList<EntityId> insertedEntities, IList<EntityId> updatedEntities, IList<EntityId> deletedEntities)
        {
            return EntityService.GetModifiedEntityIds(this, insertedEntities, updatedEntities, deletedEntities);
        }

        public object ToMostInheritedEntityOrWrapperType(object entityOrWrapper)
        {
            return EntityService.ToMostInheritedEntityOrWrapperType(this, entityOrWrapper);
        }

        /// <summary>
        /// The id of an entity read by a query, with its context and the user's access to it.
        /// </summary>
        public EntityId CreateEntityId(string entityTypeId, string entitySuperTypeId, string id, long version, string stereoTypeId, string currentStateId, string hierarchicalOwnerId, long contextId, ContextKind contextKind)
        {
            // The EntityId is always built. The access kind is looked up only when an owner id is
            // given.
            var entityId = new EntityId(entityTypeId, entitySuperTypeId, id, version, stereoTypeId, currentStateId, contextId) { ContextKind = contextKind };
            // A null, empty or whitespace owner id skips the access lookup. ElementAccessKind then
            // keeps the value EntityId gives it, and the counter does not change.
            if (!string.IsNullOrWhiteSpace(hierarchicalOwnerId))
            {
                entityId.ElementAccessKind = this.GetElementAccessKind(contextId, hierarchicalOwnerId, entityTypeId, stereoTypeId, currentStateId);
                // Counts only the ids that needed an access lookup, so with three ids of which one
                // has no owner, the count goes up by two.
                this.CountCreatedEntityIdsWithAccessKind++;
            }
            return entityId;
        }

        public Ixtevo.RiaFramework.RiaAccessScopes.AccessKind GetElementAccessKind(long contextId, string hierarchicalOwnerId, string entityTypeId, string stereoTypeId, string currentStateId)
        {
            // Passes this session on to the access-scope service, which works out the user's
            // access to the element.
            return Ixtevo.RiaFramework.RiaServices.AccessScope.RiaAccessScopeService.GetElementAccessKind(this, contextId, hierarchicalOwnerId, entityTypeId, stereoTypeId, currentStateId);
        }

        public ViewData ExecuteCommand(string serviceId, string operationId, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return ModelServiceFactory.ExecuteCommand(this, serviceId, operationId, contextEntity, inputViewDatas, filter);
        }

        public ViewData ExecuteCommand(string serviceId, string operationId, object contextEntity, params ViewData[] inputViewDatas)
        {
            // This overload has no filter and passes null for it.
            return ModelServiceFactory.ExecuteCommand(this, serviceId, operationId, contextEntity, inputViewDatas, null);
        }

        public IEnumerable<T> GetItems<T>(IEnumerable<T> items, string roleName, IEnumerable<Filter> filter)
        {
            // The filtering itself is done by FilterService, which works in this session's
            // context.
            return Ixtevo.RiaFramework.RiaServices.RiaFilter.FilterService.GetItems(this, items, roleName, filter);
        }

        public T GetElementContext<T>(EntityId entityId, ContextSearchOption searchOption = ContextSearchOption.Default) where T : class
        {
            // Without a searchOption argument, ContextSearchOption.Default is used.
            return RiaContextService.GetElementContext<T>(this, entityId, searchOption);
        }

        #endregion

        #region view data

        public T QueryViewData<T>(object sourceEntity) where T : ViewData
        {
            // This and the view-data methods below pass this session to ViewDataServiceFactory.
            return ViewDataServiceFactory.QueryViewData<T>(this, sourceEntity);
        }

        public T QueryViewData<T>(object sourceEntity, int depth) where T : ViewData
        {
            return ViewDataServiceFactory.QueryViewData<T>(this, sourceEntity, depth);
        }

        public T QueryViewData<T>(object sourceEntity, int depth, IEnumerable<Filter> filter) where T : ViewData
        {
            return ViewDataServiceFactory.QueryViewData<T>(this, sourceEntity, depth, filter);
        }

        public T QueryViewData<T>(object sourceEntity, int depth, IEnumerable<Filter> filter, GrandChildCounts grandChildCounts) where T : ViewData
        {
            return ViewDataServiceFactory.QueryViewData<T>(this, sourceEntity, depth, filter, grandChildCounts);
        }

        public T QueryViewData<T>(object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) where T : ViewData
        {
            return ViewDataServiceFactory.QueryViewData<T>(this, sourceEntity, entityType, depth, filter);
        }

        public ViewData QueryViewData(ViewDataId viewDataId, int depth)
        {
            return ViewDataServiceFactory.QueryViewData(this, viewDataId, depth);
        }

        public ViewDataCollection<T> QueryViewDataCollection<T>(System.Collections.IEnumerable sourceEntities) where T : ViewData
        {
            return ViewDataServiceFactory.QueryViewDataCollection<T>(this, sourceEntities);
        }

        public ViewDataCollection<T> QueryViewDataCollection<T>(System.Collections.IEnumerable sourceEntities, int depth = 1, IEnumerable<Filter> filter = null, GrandChildCounts grandChildCounts = null) where T : ViewData
        {
            // When called without the optional arguments, this uses depth 1, no filter and no
            // grandchild counts.
            return ViewDataServiceFactory.QueryViewDataCollection<T>(this, sourceEntities, depth, filter, grandChildCounts);
        }

        public LazyViewDataCollection<T> QueryLazyViewDataCollection<T>(long? count, System.Collections.IEnumerable sourceEntities) where T : ViewData
        {
            // count is nullable and goes to the factory unchanged.
            return ViewDataServiceFactory.QueryLazyViewDataCollection<T>(this, count, sourceEntities);
        }

        public LazyViewDataCollection<T> QueryLazyViewDataCollection<T>(System.Collections.IEnumerable sourceEntities, int depth, IEnumerable<Filter> filter, GrandChildCounts grandChildCounts) where T : ViewData
        {
            return ViewDataServiceFactory.QueryLazyViewDataCollection<T>(this, sourceEntities, depth, filter, grandChildCounts);
        }

        public T InitViewData<T>() where T : ViewData
        {
            return ViewDataServiceFactory.InitViewData<T>(this);
        }

        public T InitViewData<T>(object parentEntity) where T : ViewData
        {
            return ViewDataServiceFactory.InitViewData<T>(this, parentEntity);
        }

        public T InitViewData<T>(object parentEntity, int depth, IEnumerable<Filter> filter = null) where T : ViewData
        {
            return ViewDataServiceFactory.InitViewData<T>(this, parentEntity, depth, filter);
        }

        public T InitViewData<T>(object parentEntity, Type entityType, int depth, IEnumerable<Filter> filter) where T : ViewData
        {
            return ViewDataServiceFactory.InitViewData<T>(this, parentEntity, entityType, depth, filter);
        }

        public ViewData InitViewData(string viewDataTypeFullName, object parentEntity, int depth, IEnumerable<Filter> filter)
        {
            return ViewDataServiceFactory.InitViewData(this, viewDataTypeFullName, parentEntity, depth, filter);
        }

        public IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities<TParentViewData>(string extensionPointName, object parentEntity, IEnumerable<Filter> filter) where TParentViewData : ViewData
        {
            return ViewDataServiceFactory.LoadExtendingEntities<TParentViewData>(this, extensionPointName, parentEntity, filter);
        }

        public void SaveOwnedEntityList<TEntity, TViewData>(object ownerEntity, IEnumerable<TEntity> ownedEntities, ViewDataCollection<TViewData> viewDatas) where TViewData : ViewData
        {
            // Hands the owner, its owned entities and their view data to the factory together.
            ViewDataServiceFactory.SaveOwnedEntityList(this, ownerEntity, ownedEntities, viewDatas);
        }

        public EntityId InsertViewData(ViewData viewData)
        {
            // Returns the EntityId of the entity that the factory created from the view data.
            return ViewDataServiceFactory.InsertViewData(this, viewData);
        }

        public void UpdateViewData(ViewData viewData)
        {
            ViewDataServiceFactory.UpdateViewData(this, viewData);
        }

        public void UpdateViewData(object targetEntity, ViewData viewData)
        {
            // targetEntity names the entity to update, where the single-argument overload leaves
            // that to the factory.
            ViewDataServiceFactory.UpdateViewData(this, targetEntity, viewData);
        }

        #endregion

        #region extended session data

        public void SetExtendedSessionData(string key, object value)
        {
            lock (_extendedSessionData)
            {
                // A later set for the same key replaces the earlier value. Readers take the same
                // lock.
                _extendedSessionData[key] = value;
            }
        }

        public bool TryGetExtendedSessionData(string key, out object value)
        {
            lock (_extendedSessionData)
            {
                return _extendedSessionData.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// False also when the value under the key is not a T.
        /// </summary>
        public bool TryGetExtendedSessionData<T>(string key, out T value)
        {
            object stored;
            // The is-test fails on null, so a stored null yields false here even for a reference
            // type T. A boxed int matches int but not long.
            if (this.TryGetExtendedSessionData(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// Throws when nothing of type T is stored under the key.
        /// </summary>
        public T GetExtendedSessionData<T>(string key)
        {
            T value;
            // Goes through the generic overload, so a null stored under the key or a value of
            // another type throws just like a missing key.
            if (!this.TryGetExtendedSessionData(key, out value))
            {
                throw new KeyNotFoundException(string.Format("No session data '{0}' of type {1}.", key, typeof(T).Name));
            }
            return value;
        }

        public bool RemoveExtendedSessionData(string key)
        {
            lock (_extendedSessionData)
            {
                // Returns true only if the key was present.
                return _extendedSessionData.Remove(key);
            }
        }

        #endregion

        #region server messages

        public void AddServerMessage(MessageType type, string message, string detail = null, bool printInOutputprovider = true)
        {
            lock (_serverMessages)
            {
                // printInOutputprovider defaults to true, so callers must opt out explicitly.
                _serverMessages.Add(new ServerMessageInfo(type, message, detail, printInOutputprovider));
            }
        }

        public void AddServerMessage(MessageType type, string message, string detail, bool addStatusBarMessage, bool printInOutputprovider = true)
        {
            // Takes the locked AddServerMessages path, with the status-bar flag set on the new
            // message.
            AddServerMessages(new[] { new ServerMessageInfo(type, message, detail, printInOutputprovider) { AddStatusBarMessage = addStatusBarMessage } });
        }

        public void AddServerMessages(IEnumerable<ServerMessageInfo> serverMessages)
        {
            // A null sequence adds nothing.
            if (serverMessages == null)
            {
                return;
            }
            lock (_serverMessages)
            {
                // Null entries are dropped. The caller's sequence is read in full while the lock
                // is held.
                _serverMessages.AddRange(serverMessages.Where(m => m != null).ToList());
            }
        }

        /// <summary>
        /// Asks the client to assess the element's quality after this request; an element is
        /// listed once.
        /// </summary>
        public void AddQualityAssessmentInfo(EntityId entityId, QualityAssessmentInfoReason reason, QualityAssessmentInfoKind kind, bool showOutput)
        {
            lock (_qualityAssessmentInfos)
            {
                // Matching ignores the version, so the same element at version 3 and then version
                // 4 is listed once. The first call's reason, kind and output flag are kept.
                // Entries without an EntityId never block a new one.
                if (_qualityAssessmentInfos.Any(i => i.EntityId != null && i.EntityId.EqualsIgnoreVersion(entityId)))
                {
                    return;
                }
                // When entityId is null, the entry gets a null ContextId.
                _qualityAssessmentInfos.Add(new QualityAssessmentInfo
                {
                    EntityId = entityId,
                    ContextId = entityId != null ? entityId.ContextId : null,
                    QualityAssessmentInfoReason = reason,
                    QualityAssessmentInfoKind = kind,
                    ShowQualityAssessmentOutput = showOutput,
                });
            }
        }

        #endregion

        #region operation

        /// <summary>
        /// Called by the service when the request's operation has run, before its work is
        /// committed; the handlers run once.
        /// </summary>
        internal void InvokeBeforeOperationCompleted()
        {
            // The flag is set before the handlers run. A handler that throws passes its exception
            // to the caller, and a second call does not run the handlers again.
            if (this.BeforeOperationCompletedInvoked)
            {
                return;
            }
            this.BeforeOperationCompletedInvoked = true;
            var handler = this.BeforeOperationCompletedEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called by the service when the request's work is committed; the handlers run once and
        /// a failing one does not stop the others.
        /// </summary>
        internal void InvokeOperationCompleted()
        {
            if (this.OperationCompletedInvoked)
            {
                return;
            }
            // The flag is set first, so a handler that calls InvokeOperationCompleted again
            // returns immediately.
            this.OperationCompletedInvoked = true;
            Raise(this.OperationCompletedEvent, h => h(this, EventArgs.Empty));
        }

        #endregion

        #region dispose

        /// <summary>
        /// Ends the session (as Dispose).
        /// </summary>
        public void Close()
        {
            this.Dispose();
        }

        /// <summary>
        /// Runs its body only once. A throwing OnDispose handler skips the CloseTransaction call
        /// and propagates, but the finally block still unregisters the session and disposes the
        /// persistence session.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            try
            {
                var onDispose = OnDisposeStaticEvent;
                if (onDispose != null)
                {
                    // Static handlers still see the session registered and its transaction open.
                    onDispose(this, EventArgs.Empty);
                }
                this.PlatformSpecificSession.CloseTransaction();
            }
            finally
            {
                RiaSession removed;
                // Runs in finally, so the registry drops the session even when closing the
                // transaction failed.
                _sessionsById.TryRemove(_sessionId, out removed);
                List<Guid> threadSessions;
                // The thread's list stays in the dictionary even once it is empty.
                if (_sessionIdsByThreadId.TryGetValue(_threadId, out threadSessions))
                {
                    lock (threadSessions)
                    {
                        threadSessions.Remove(_sessionId);
                    }
                }
                // Last step: the persistence session is disposed after the session has been
                // unregistered, whatever happened before.
                this.PlatformSpecificSession.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Each handler runs on its own; one that throws is logged and the others still run.
        /// </summary>
        private static void Raise<THandler>(THandler handlers, Action<THandler> invoke) where THandler : class
        {
            // A null event, with no subscribers, is not a Delegate, so nothing runs.
            var multicast = handlers as Delegate;
            if (multicast == null)
            {
                return;
            }
            // GetInvocationList splits a multicast delegate into its single handlers, so each one
            // is called and guarded separately. The cast works because every entry has the event's
            // own delegate type.
            foreach (THandler handler in multicast.GetInvocationList().Cast<THandler>())
            {
                try
                {
                    invoke(handler);
                }
                catch (Exception e)
                {
                    // The exception is logged with its stack and also traced, then swallowed, so
                    // the caller of Raise never sees it.
                    _logger.Error("Session event handler failed.", e);
                    Trace.TraceError(e.Message);
                }
            }
        }
    }

    /// <summary>
    /// An entity queued for a revision before the commit of its session.
    /// </summary>
    public class CreateEntityRevisionInfo
    {
        /// <summary>
        /// The entity id is held strongly and the element only weakly. If nothing else keeps the
        /// element alive until the commit, ElementToCreateRevision.Target is null by then.
        /// </summary>
        public CreateEntityRevisionInfo(long entityId, object element, bool createRevisionIfElementChangedOnly)
        {
            this.EntityId = entityId;
            this.ElementToCreateRevision = new WeakReference(element);
            this.CreateRevisionIfElementChangedOnly = createRevisionIfElementChangedOnly;
        }

        public long EntityId { get; private set; }

        /// <summary>
        /// When set, the revision is only made if the entity was modified in the transaction.
        /// </summary>
        public bool CreateRevisionIfElementChangedOnly { get; set; }

        /// <summary>
        /// Read Target once and check it for null, since the element can be collected at any time.
        /// </summary>
        public WeakReference ElementToCreateRevision { get; private set; }
    }
}

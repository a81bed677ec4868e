/*
 * Serves a rich client's requests on the server. Log-on and re-authentication register a connected
 * client in a static table keyed by client id, and every later request is checked against that
 * table by CheckSession, which first drops idle clients and idle conversations. Run sends each
 * request's work either into the locked session of an open conversation or into a
 * transaction-scoped session of its own, commits that session, and passes the session's server
 * messages back through out lists. Connected clients, conversations and large data transfers live
 * in static concurrent dictionaries shared by all instances, so any instance can continue a
 * conversation or transfer that another started. Every call that touches persistence is wrapped in
 * Convert, which swaps a persistence exception for the one an application converter makes of it.
 */
namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security.Authentication;

    using Ixtevo.RiaFramework.RiaAssemblyService;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    using log4net;

    /// <summary>
    /// The server side of the RIA service: the web service creates one per client connection with
    /// the caller's identity. A client logs on (ExecuteLogOnClientOperation), which takes a client
    /// licence and registers its session info; every later request names that session info and
    /// is refused with an AuthenticationException when the server does not know it (any more), so
    /// that the client re-authenticates. Each request runs in a <see cref="RiaSession"/>: its own,
    /// committed when the request is done, or the one of the conversation it names, kept open
    /// across requests until the client commits or rolls back the conversation (or it is idle
    /// longer than the app setting "RiaConversationIdleTimeout", in minutes). View data go through
    /// the <see cref="ViewDataServiceFactory"/>, operations through the model service of the
    /// <see cref="ModelServiceFactory"/>. An exception of the persistence layer is handed through
    /// the application's <see cref="IPersistenceExceptionConverter"/> before it leaves.
    /// </summary>
    public partial class RiaService : IRiaService
    {
        /// <summary>
        /// Also used by the nested state classes, which log failed rollbacks and disposals as
        /// warnings instead of throwing.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(RiaService));

        /// <summary>
        /// A client whose LastAccess is older than this is removed on the next checked request by
        /// DisconnectIdleClients, unless one of its conversations is executing. Its session info is
        /// then marked with this span in TimedOutAfter.
        /// </summary>
        private static readonly TimeSpan ClientIdleTimeout = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Connected clients by SessionInfo.ClientId. The table is static, so all instances share
        /// it, and an entry lives until log-off, a failed log-on, or the idle timeout.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, ConnectedClient> _clients = new ConcurrentDictionary<Guid, ConnectedClient>();

        /// <summary>
        /// Open conversations by ConversationData.Id, each owning a RiaSession kept open across
        /// requests. Commit and rollback take the entry out with TryRemove before working, so only
        /// one caller can end a given conversation.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, Conversation> _conversations = new ConcurrentDictionary<Guid, Conversation>();

        /// <summary>
        /// Open large data streams by StreamIdentificator.Id, held from the first chunk of a
        /// transfer until its last chunk or a failure. A new first chunk for the same id ends the
        /// old transfer unfinished.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, LargeDataTransfer> _transfers = new ConcurrentDictionary<Guid, LargeDataTransfer>();

        /// <summary>
        /// Built once, on first use, from every known IPersistenceExceptionConverter with a public
        /// parameterless constructor; types without one are skipped without notice.
        /// ConvertException asks the converters in list order.
        /// </summary>
        private static readonly Lazy<List<IPersistenceExceptionConverter>> _exceptionConverters =
            new Lazy<List<IPersistenceExceptionConverter>>(() => KnownTypes.GetImplementations(typeof(IPersistenceExceptionConverter))
                .Where(t => t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (IPersistenceExceptionConverter)Activator.CreateInstance(t))
                .ToList());

        /// <summary>
        /// The first known IQueryService with a parameterless constructor, or null when there is
        /// none. In that case Query reads query data requests through ViewDataServiceFactory like
        /// plain requests.
        /// </summary>
        private static readonly Lazy<IQueryService> _queryService =
            new Lazy<IQueryService>(() => KnownTypes.GetImplementations(typeof(IQueryService))
                .Where(t => t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (IQueryService)Activator.CreateInstance(t))
                .FirstOrDefault());

        /// <summary>
        /// Size of the buffer GetLargeData reads per call: 65536 bytes. A read that returns fewer
        /// bytes marks the last chunk.
        /// </summary>
        private const int LARGE_DATA_CHUNK_SIZE = 64 * 1024;

        /// <summary>
        /// The identity of this connection's caller. It is stored with each client this instance
        /// connects and compared by CheckIdentity on every later request.
        /// </summary>
        private readonly IdentityInformation _identity;

        public RiaService(IdentityInformation identity)
        {
            _identity = identity;
        }

        /// <summary>
        /// Raised only on this instance, after a log-on or re-authentication has registered the
        /// client; handlers receive the session info.
        /// </summary>
        public event AuthenticatedEventHandler AuthenticatedEvent;

        #region statics

        /// <summary>
        /// Reads the application's and the components' assemblies and finds the services now,
        /// rather than with the first request.
        /// </summary>
        public static void ForceInitialize()
        {
            AssemblyReader.ForceInitialize();
            SessionInfo.ForceInitialize();
            // A server without a session info service logs "none" here; every log-on and
            // re-authentication then fails later with a LoginException from GetSessionInfoService.
            _logger.InfoFormat("Session info service: {0}", SessionInfoService.Instance == null ? "none" : SessionInfoService.Instance.GetType().FullName);
            // Reading Value builds the converter list now, so the reflection work and any failing
            // converter constructor happen at start-up rather than on the first failing request.
            _logger.InfoFormat("Persistence exception converters: {0}", _exceptionConverters.Value.Count);
        }

        /// <summary>
        /// The components the server has besides its core components, with their versions.
        /// </summary>
        public static ComponentRegistries QueryServerComponents()
        {
            var registries = new ComponentRegistries();
            // Only components that AssemblyReader does not count as core are listed, each keyed by
            // its relative path with its version string.
            foreach (var component in AssemblyReader.AvailableComponentInfos.Where(c => !AssemblyReader.IsCoreComponent(c)))
            {
                registries.AddComponent(component.ComponentRelativePath, component.ComponentVersionString);
            }
            return registries;
        }

        /// <summary>
        /// The filters a request carries as XML, each string one filter or a list of them.
        /// </summary>
        public static List<Filter> GetFilter(IEnumerable<string> filter)
        {
            var filters = new List<Filter>();
            // A null list gives no filters, and blank strings are skipped. Every other string must
            // parse, so one bad string fails the whole request with an ArgumentException naming
            // that XML.
            foreach (var xml in (filter ?? Enumerable.Empty<string>()).Where(f => !string.IsNullOrWhiteSpace(f)))
            {
                Filter single;
                List<Filter> several;
                // A single filter is tried before a list of filters, so XML that both would read
                // counts as one filter.
                if (Filter.TryGetFilter(xml, out single))
                {
                    filters.Add(single);
                }
                else if (Filter.TryGetFiltersFromXml(xml, out several))
                {
                    filters.AddRange(several);
                }
                else
                {
                    throw new ArgumentException(string.Format("Not a filter: {0}", xml), "filter");
                }
            }
            return filters;
        }

        #endregion

        #region basic

        ComponentRegistries IRiaService.QueryServerComponents()
        {
            return QueryServerComponents();
        }

        /// <summary>
        /// Answers the client's check that the service is there.
        /// </summary>
        public bool CheckForService()
        {
            // Always true: reaching this method is the whole answer, and no server state is
            // consulted.
            return true;
        }

        public bool IsServiceConnected()
        {
            return true;
        }

        #endregion

        #region log on and off

        public ViewData ExecuteLogOnClientOperation(string modelServiceId, string operationId, ViewData inputViewData, IEnumerable<string> filter, out SessionInfo sessionInfo, out IList<ServerMessageInfo> serverMessages)
        {
            // Fails with a LoginException before anything else when the server has no session info
            // service.
            var sessionInfoService = GetSessionInfoService();
            // The new session info is made from the caller's identity and the input view data. A
            // persistence exception here is converted like any other.
            SessionInfo newSessionInfo = Convert(() => sessionInfoService.CreateSessionInfo(_identity, inputViewData));
            // The client is connected, and takes its licence, before the log-on operation runs.
            // Run goes through CheckSession, which refuses a client that is not in the table.
            Connect(newSessionInfo, _identity);
            try
            {
                var messages = new List<ServerMessageInfo>();
                // No conversation data is passed, so the work runs in a session of its own that is
                // committed when the lambda returns.
                ViewData result = this.Run(newSessionInfo, null, messages, session =>
                {
                    // Set before the operation runs, so the model service already sees the
                    // session's default access kind. The component registries are stored on the
                    // session info returned to the client.
                    sessionInfoService.SetContextDefaultAccessKind(session, newSessionInfo);
                    newSessionInfo.ComponentRegistries = sessionInfoService.GetComponentRegistries(newSessionInfo);
                    // Without a model service id the log-on runs no operation and returns null.
                    // Otherwise the input view data, when given, is the operation's single input,
                    // and there is no context entity.
                    return string.IsNullOrEmpty(modelServiceId)
                        ? null
                        : ModelServiceFactory.ExecuteCommand(session, modelServiceId, operationId, null, inputViewData == null ? new List<ViewData>() : new List<ViewData> { inputViewData }, GetFilter(filter));
                });
                // The session info service and the event handlers hear of the client only after
                // the log-on transaction has committed.
                sessionInfoService.SessionConnected(newSessionInfo);
                this.OnAuthenticated(newSessionInfo);
                sessionInfo = newSessionInfo;
                serverMessages = messages;
                return result;
            }
            catch
            {
                // Any failure, including one in SessionConnected or in an event handler, removes
                // the client again. Its licence is freed, and a failed log-on leaves no entry
                // behind.
                Disconnect(newSessionInfo.ClientId);
                throw;
            }
        }

        /// <summary>
        /// A client the server no longer knows (it timed out, or the server restarted) is taken
        /// up again with the session info it had, after the session info service checked it; it
        /// takes a licence again.
        /// </summary>
        public SessionInfo ReAuthenticate(SessionInfo sessionInfo)
        {
            if (sessionInfo == null)
            {
                throw new AuthenticationException("No session info.");
            }
            var sessionInfoService = GetSessionInfoService();
            ConnectedClient client;
            // A client still in the table is only confirmed: the user must match, its idle clock
            // restarts, and the session info the server holds is returned rather than the one
            // sent.
            if (_clients.TryGetValue(sessionInfo.ClientId, out client))
            {
                CheckIdentity(client);
                client.Touch();
                return client.SessionInfo;
            }
            // Otherwise the session info service checks the sent session info in a short
            // read-committed transaction of its own. A failed check leaves as an
            // AuthenticationException before the client is connected.
            Convert(() =>
            {
                using (var session = new RiaSession(sessionInfo, _identity))
                {
                    session.BeginTransaction(IsolationLevel.ReadCommitted);
                    if (!sessionInfoService.Check(session, sessionInfo))
                    {
                        throw new AuthenticationException("The session info is not valid.");
                    }
                    sessionInfoService.SetContextDefaultAccessKind(session, sessionInfo);
                    session.Commit();
                }
                return sessionInfo;
            });
            // Connect can still fail when no licence is free. The session info service and the
            // handlers are told only after it succeeds.
            Connect(sessionInfo, _identity);
            sessionInfoService.SessionReauthenticated(sessionInfo);
            this.OnAuthenticated(sessionInfo);
            return sessionInfo;
        }

        /// <summary>
        /// Runs the client's log-off operation, then ends its open conversations and gives its
        /// licence back.
        /// </summary>
        public void ExecuteLogOffClientOperation(SessionInfo sessionInfo, string modelServiceId, string operationId)
        {
            // Checked first, so an unknown client gets an AuthenticationException and nothing is
            // disconnected.
            this.CheckSession(sessionInfo);
            try
            {
                if (!string.IsNullOrEmpty(modelServiceId))
                {
                    this.Run(sessionInfo, null, new List<ServerMessageInfo>(), session =>
                        ModelServiceFactory.ExecuteCommand(session, modelServiceId, operationId, null, new List<ViewData>(), new List<Filter>()));
                }
            }
            finally
            {
                // In finally, so a failing log-off operation still removes the client, rolls back
                // its conversations and frees its licence. The operation's own exception still
                // reaches the caller.
                Disconnect(sessionInfo.ClientId);
            }
        }

        private void OnAuthenticated(SessionInfo sessionInfo)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a NullReferenceException.
            var handler = this.AuthenticatedEvent;
            if (handler != null)
            {
                handler(this, new AuthenticatedEventArgs(sessionInfo));
            }
        }

        private static SessionInfoService GetSessionInfoService()
        {
            var sessionInfoService = SessionInfoService.Instance;
            if (sessionInfoService == null)
            {
                throw new LoginException("The server has no session info service.");
            }
            return sessionInfoService;
        }

        #endregion

        #region conversations

        public ConversationData StartConversation(SessionInfo sessionInfo, ConversationMode conversationMode)
        {
            // The conversation is bound to the client id of the registered session info, so
            // disconnecting that client later rolls the conversation back.
            var client = this.CheckSession(sessionInfo);
            var conversationData = new ConversationData(conversationMode);
            // OpenSession starts the transaction that stays open until commit, rollback, the idle
            // timeout or the client's disconnect. A refused database lock fails here, and no
            // conversation is stored.
            var conversation = new Conversation(conversationData, client.SessionInfo.ClientId, Convert(() => OpenSession(client.SessionInfo, _identity, conversationMode)));
            // Stored only after the session has opened. The client sends the new id with each
            // request of the conversation.
            _conversations[conversationData.Id] = conversation;
            return conversationData;
        }

        public void CommitConversation(SessionInfo sessionInfo, ConversationData conversationData, out IList<EntityId> modifiedEntities)
        {
            this.CheckSession(sessionInfo);
            // Removed from the table before locking, so a second commit or rollback of the same
            // conversation fails with InvalidOperationException. A request that already holds the
            // lock finishes before the commit runs.
            var conversation = TakeConversation(conversationData);
            lock (conversation)
            {
                try
                {
                    var session = conversation.Session;
                    modifiedEntities = Convert(() =>
                    {
                        // Flushed first, so pending changes reach the database and appear in the
                        // modified entity ids read before the commit.
                        session.Flush();
                        // The order matches Run: before-completed handlers run while the
                        // transaction is still open, and completed handlers run only after it has
                        // committed.
                        session.InvokeBeforeOperationCompleted();
                        var modified = session.GetModifiedEntityIds();
                        session.Commit();
                        session.InvokeOperationCompleted();
                        return (IList<EntityId>)modified;
                    });
                }
                catch
                {
                    // Any failure rolls back. The conversation is already out of the table, so it
                    // cannot be retried, and the client must start a new one.
                    conversation.Session.Rollback();
                    throw;
                }
                finally
                {
                    // The session is disposed in every case. Close logs a disposal failure instead
                    // of throwing, so the commit's own exception is not hidden.
                    conversation.Close();
                }
            }
        }

        public void RollbackConversation(SessionInfo sessionInfo, ConversationData conversationData)
        {
            this.CheckSession(sessionInfo);
            var conversation = TakeConversation(conversationData);
            lock (conversation)
            {
                try
                {
                    // A rollback failure still reaches the client, but the session is disposed and
                    // the conversation is gone either way.
                    conversation.Session.Rollback();
                }
                finally
                {
                    conversation.Close();
                }
            }
        }

        /// <summary>
        /// CLOSED for a conversation the server does not hold (any more); MUST_POSSIBLY_ABORT,
        /// with the exception, for one whose last request failed.
        /// </summary>
        public RiaConversationState CheckConversationState(SessionInfo sessionInfo, ConversationData conversationData, out Exception riaConversationException)
        {
            this.CheckSession(sessionInfo);
            riaConversationException = null;
            Conversation conversation;
            // A null conversation, or an id no longer in the table after commit, rollback, idle
            // timeout or disconnect, reads as CLOSED rather than as an error.
            if (conversationData == null || !_conversations.TryGetValue(conversationData.Id, out conversation))
            {
                return RiaConversationState.CLOSED;
            }
            // Checked before Failure, so a conversation whose earlier request failed reports
            // EXECUTING while a new request runs. That request clears Failure when it succeeds.
            if (conversation.IsExecuting)
            {
                return RiaConversationState.EXECUTING;
            }
            // Failure holds the exception of the conversation's last request. The conversation is
            // still open, and the client decides whether to roll it back.
            if (conversation.Failure != null)
            {
                riaConversationException = conversation.Failure;
                return RiaConversationState.MUST_POSSIBLY_ABORT;
            }
            return RiaConversationState.OPEN;
        }

        private static RiaSession OpenSession(SessionInfo sessionInfo, IdentityInformation identity, ConversationMode conversationMode)
        {
            // Only a ReadOnly conversation gets a session opened with the read-only flag; both
            // other modes open a normal session.
            var session = new RiaSession(sessionInfo, identity, conversationMode == ConversationMode.ReadOnly);
            try
            {
                session.BeginTransaction(IsolationLevel.ReadCommitted);
                // Only DbLockingReadWrite asks the platform session for a database lock. LockDb
                // returning false becomes a SemanticException with the key DbLockRefused.
                if (conversationMode == ConversationMode.DbLockingReadWrite && !session.PlatformSpecificSession.LockDb())
                {
                    throw new SemanticException("DbLockRefused", "The database cannot be locked: other clients are connected to it.");
                }
                return session;
            }
            catch
            {
                // A session that fails to start or to lock is disposed here, because no
                // conversation or transfer will ever own it.
                session.Dispose();
                throw;
            }
        }

        private static Conversation TakeConversation(ConversationData conversationData)
        {
            Conversation conversation;
            // TryRemove makes taking atomic: of two concurrent calls for one id, only one gets the
            // conversation, and the other fails as closed.
            if (conversationData == null || !_conversations.TryRemove(conversationData.Id, out conversation))
            {
                throw new InvalidOperationException("The conversation is closed.");
            }
            return conversation;
        }

        /// <summary>
        /// Rolls back and closes the conversations idle longer than the timeout.
        /// </summary>
        private static void CloseIdleConversations()
        {
            int minutes;
            // A missing, non-numeric, zero or negative setting turns idle closing off. The setting
            // is read again on every checked request, so a changed value such as "30" takes effect
            // at once as 30 minutes.
            if (!int.TryParse(ConfigurationManager.AppSettings["RiaConversationIdleTimeout"], out minutes) || minutes <= 0)
            {
                return;
            }
            // The candidates are copied with ToList before closing, because CloseConversation
            // removes from the same dictionary. A conversation with an executing request is
            // skipped. With a 30 minute setting, a conversation whose last request ended 31
            // minutes ago is rolled back.
            foreach (var pair in _conversations.Where(p => !p.Value.IsExecuting && DateTime.UtcNow - p.Value.LastAccess > TimeSpan.FromMinutes(minutes)).ToList())
            {
                CloseConversation(pair.Key, "idle");
            }
        }

        private static void CloseConversation(Guid conversationId, string reason)
        {
            Conversation conversation;
            // Already removed by a commit, a rollback or another closer, so there is nothing to
            // do; closing twice has no effect.
            if (!_conversations.TryRemove(conversationId, out conversation))
            {
                return;
            }
            // Taking the lock waits for a request still running in the conversation before its
            // session is rolled back.
            lock (conversation)
            {
                _logger.InfoFormat("Conversation {0} rolled back ({1}).", conversationId, reason);
                try
                {
                    // A rollback failure is only logged, so closing continues and the session is
                    // still disposed. This runs from CheckSession and Disconnect, where a throw
                    // would fail an unrelated request.
                    conversation.Session.Rollback();
                }
                catch (Exception e)
                {
                    _logger.Warn(e.Message, e);
                }
                conversation.Close();
            }
        }

        #endregion

        #region view data

        public IList<QueryRequestResult> QueryViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<QueryRequest> queryRequests, bool refreshViews, out IList<ServerMessageInfo> serverMessages)
        {
            // The requests are materialized before any session opens. A null list gives an empty
            // result.
            var requests = (queryRequests ?? Enumerable.Empty<QueryRequest>()).ToList();
            var messages = new List<ServerMessageInfo>();
            var results = this.Run(sessionInfo, conversationData, messages, session =>
            {
                if (refreshViews)
                {
                    // The views are read again from the database, not from the session's cache.
                    session.Flush();
                    session.Clear();
                }
                // Gives one result per request, in request order. A request whose entity is gone
                // yields a result without view data, with its id listed as removed, rather than an
                // exception.
                return requests.Select(r => Query(session, r)).ToList();
            });
            serverMessages = messages;
            return results;
        }

        public IList<ViewData> InitViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<InitRequest> initRequests, out IList<ServerMessageInfo> serverMessages)
        {
            var requests = (initRequests ?? Enumerable.Empty<InitRequest>()).ToList();
            var messages = new List<ServerMessageInfo>();
            var results = this.Run(sessionInfo, conversationData, messages, session => requests.Select(r =>
            {
                // A request without an owner entity id initializes its view data without an owner.
                object owner = r.OwnerEntityId == null ? null : EntityService.QueryEntity(session, r.OwnerEntityId);
                var viewData = ViewDataServiceFactory.InitViewData(session, r.ResultViewDataTypeId, owner, r.ResultViewDataDepth, GetFilter(r.Filter));
                // The request's owner id is set on a view data that came back without one, so the
                // client can attach the new view data to its owner. An owner id the factory
                // already set is kept.
                if (viewData != null && viewData.OwnerEntityId == null)
                {
                    viewData.OwnerEntityId = r.OwnerEntityId;
                }
                return viewData;
            }).ToList());
            serverMessages = messages;
            return results;
        }

        /// <summary>
        /// Each view data is written to a new entity; the result is the new entity read into the
        /// request's result view data type, with the instance id of the view data sent.
        /// </summary>
        public IList<ViewData> InsertViewDatasAndQueryResult(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<InsertRequest> insertRequests, out IList<ViewData> additionalSubTreeRequestResults, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            var requests = (insertRequests ?? Enumerable.Empty<InsertRequest>()).ToList();
            var messages = new List<ServerMessageInfo>();
            var additional = new List<ViewData>();
            var qualityAssessments = new List<QualityAssessmentInfo>();
            // The out parameters cannot be assigned inside the lambda, so the results are gathered
            // in locals and copied out after Run returns. When Run throws, the caller sees only
            // the exception.
            IList<EntityId> modified = null;
            var results = this.Run(sessionInfo, conversationData, messages, session =>
            {
                // All inserts happen before anything is read back: newIds[i] belongs to
                // requests[i], and the flush makes the inserted rows visible to the queries below.
                var newIds = requests.Select(r => ViewDataServiceFactory.InsertViewData(session, r.ViewDataToInsert)).ToList();
                session.Flush();
                var inserted = new List<ViewData>();
                for (int i = 0; i < requests.Count; i++)
                {
                    var request = requests[i];
                    // The new entity is read through the request's result view data type at the
                    // request's depth and filter, and that type may differ from the type of the
                    // inserted view data.
                    var viewData = ViewDataServiceFactory.QueryViewData(session, new ViewDataId(request.ResultViewDataTypeId, newIds[i]), request.ResultViewDataDepth, GetFilter(request.Filter));
                    if (viewData != null)
                    {
                        // The client's instance id is copied over so the client can match the
                        // result to the view data it sent.
                        viewData.InstanceId = request.ViewDataToInsert.InstanceId;
                    }
                    // Added even when null, so that inserted keeps the same index as requests.
                    inserted.Add(viewData);
                    // The additional sub trees of all requests go into one flat list, and those
                    // whose entity is gone are left out.
                    foreach (var subTreeRequest in request.AdditionalSubTreeRequests ?? new List<SubTreeRequest>())
                    {
                        var subTree = QuerySubTree(session, subTreeRequest);
                        if (subTree != null)
                        {
                            additional.Add(subTree);
                        }
                    }
                }
                // Read inside Run, before a session of the request's own commits.
                modified = session.GetModifiedEntityIds();
                qualityAssessments.AddRange(session.QualityAssessmentInfos);
                return inserted;
            });
            additionalSubTreeRequestResults = additional;
            modifiedEntities = modified;
            serverMessages = messages;
            qualityAssessmentInfos = qualityAssessments;
            return results;
        }

        public IList<ViewData> UpdateViewDatasAndQueryResult(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<ViewData> viewDatasToUpdate, IEnumerable<QueryRequest> resultQueryRequests, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            var viewDatas = (viewDatasToUpdate ?? Enumerable.Empty<ViewData>()).ToList();
            var requests = (resultQueryRequests ?? Enumerable.Empty<QueryRequest>()).ToList();
            var messages = new List<ServerMessageInfo>();
            var qualityAssessments = new List<QualityAssessmentInfo>();
            IList<EntityId> modified = null;
            var results = this.Run(sessionInfo, conversationData, messages, session =>
            {
                // All updates are applied and flushed before any result query, so the results show
                // the updated state.
                foreach (var viewData in viewDatas)
                {
                    ViewDataServiceFactory.UpdateViewData(session, viewData);
                }
                session.Flush();
                // Unlike QueryViewDatas, only each result's view data is returned, so a query
                // whose entity is gone gives a null entry at its position.
                var queried = requests.Select(r => Query(session, r).ResultViewData).ToList();
                modified = session.GetModifiedEntityIds();
                qualityAssessments.AddRange(session.QualityAssessmentInfos);
                return queried;
            });
            modifiedEntities = modified;
            serverMessages = messages;
            qualityAssessmentInfos = qualityAssessments;
            return results;
        }

        public void DeleteViewDatas(SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<ViewDataId> viewDataIdsToDelete, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            var ids = (viewDataIdsToDelete ?? Enumerable.Empty<ViewDataId>()).ToList();
            var messages = new List<ServerMessageInfo>();
            var qualityAssessments = new List<QualityAssessmentInfo>();
            IList<EntityId> modified = null;
            this.Run(sessionInfo, conversationData, messages, session =>
            {
                foreach (var id in ids)
                {
                    ViewDataServiceFactory.DeleteViewData(session, id);
                }
                // Flushing runs the deletes now, so a database failure surfaces inside Run. There
                // it rolls back a session of the request's own, or is recorded as the
                // conversation's failure.
                session.Flush();
                modified = session.GetModifiedEntityIds();
                qualityAssessments.AddRange(session.QualityAssessmentInfos);
                // Run needs a result, and the cast fixes T to object.
                return (object)null;
            });
            modifiedEntities = modified;
            serverMessages = messages;
            qualityAssessmentInfos = qualityAssessments;
        }

        /// <summary>
        /// The view data of the request's view data id at the request's depth (a tree query
        /// request's read by its query, context view data and revision point; a query data
        /// request's, where its query loads sub trees, by the query service from its query and
        /// dynamic query context), with the request's instance id; null when its entity no longer
        /// exists.
        /// </summary>
        private static QueryRequestResult Query(RiaSession session, QueryRequest request)
        {
            // The depth comes from whichever of the three request kinds this is; a request of any
            // other kind keeps depth 0.
            int depth = 0;
            var viewDataServiceRequest = request as ViewDataServiceRequest;
            var queryDataServiceRequest = request as QueryDataServiceRequest;
            var treeQueryDataServiceRequest = request as TreeQueryDataServiceRequest;
            if (viewDataServiceRequest != null)
            {
                depth = viewDataServiceRequest.ResultViewDataDepth;
            }
            else if (queryDataServiceRequest != null)
            {
                depth = queryDataServiceRequest.ResultViewDataDepth;
            }
            else if (treeQueryDataServiceRequest != null)
            {
                depth = treeQueryDataServiceRequest.ResultViewDataDepth;
            }
            if (request.SubTreeRequest != null)
            {
                // The sub tree the client has loaded is read again as a whole.
                depth = Math.Max(depth, SubTreeDepth(request.SubTreeRequest));
            }
            // The query service is consulted only for query data requests, and only when one
            // exists.
            var queryService = queryDataServiceRequest == null ? null : _queryService.Value;
            var queryContext = queryService == null ? null : queryService.GetQueryContext(session, queryDataServiceRequest.QueryId);
            // Tree query requests always go to TreeQueryServiceFactory. Query data requests go to
            // the query service only when it supports sub tree refresh for their context: it loads
            // the client's sub tree when one is given, or else the view data at the depth, without
            // the request's filter. Every other request is read by ViewDataServiceFactory with the
            // filter.
            var viewData = treeQueryDataServiceRequest != null
                ? TreeQueryServiceFactory.QueryViewData(session, request.ViewDataId, treeQueryDataServiceRequest.QueryId, depth, GetFilter(request.Filter), treeQueryDataServiceRequest.ContextViewData, treeQueryDataServiceRequest.RevisionPointId)
                : queryContext != null && queryService.SupportsSubTreeRefresh(session, queryContext)
                ? (request.SubTreeRequest != null
                    ? queryService.LoadSubTree(session, queryContext, queryDataServiceRequest.DynamicQueryContextEntityId, request.SubTreeRequest)
                    : queryService.LoadSubTree(session, queryContext, queryDataServiceRequest.DynamicQueryContextEntityId, request.ViewDataId, depth))
                : ViewDataServiceFactory.QueryViewData(session, request.ViewDataId, depth, GetFilter(request.Filter));
            // Both lists start empty, so the client never receives null lists.
            var result = new QueryRequestResult { Messages = new List<string>(), MovedAndRemovedViewDataIdsFromRequestContext = new List<ViewDataInstanceId>() };
            if (viewData == null)
            {
                // A missing view data is reported by the request's view data id and instance id so
                // the client can drop it from its tree; ResultViewData stays null.
                result.MovedAndRemovedViewDataIdsFromRequestContext.Add(new ViewDataInstanceId(request.ViewDataId, request.InstanceId));
                return result;
            }
            viewData.InstanceId = request.InstanceId;
            result.ResultViewData = viewData;
            return result;
        }

        private static int SubTreeDepth(SubTreeRequest subTreeRequest)
        {
            var children = subTreeRequest.SubTreeSubRequests ?? new List<SubTreeRequest>();
            // Counts the levels below the root, and a null list of sub requests counts as empty.
            // For root → A → B: B gives 0, A gives 1 + 0 = 1, and the root gives 1 + 1 = 2.
            return children.Count == 0 ? 0 : 1 + children.Max(SubTreeDepth);
        }

        /// <summary>
        /// The view data a sub tree request names, read again with its lazy children where the
        /// client has loaded them; null when its entity no longer exists.
        /// </summary>
        private static ViewData QuerySubTree(RiaSession session, SubTreeRequest subTreeRequest)
        {
            // Read at depth 1 when the client has loaded the lazy children, else alone at depth 0,
            // always with the sub request's filter.
            var viewData = ViewDataServiceFactory.QueryViewData(session, subTreeRequest.ViewDataId, subTreeRequest.AreLazyChildrenLoaded ? 1 : 0, GetFilter(subTreeRequest.Filter));
            if (viewData != null)
            {
                // The instance id the client gave is put back so it can replace the right node in
                // its tree.
                viewData.InstanceId = subTreeRequest.ViewDataInstanceId.InstanceId;
            }
            return viewData;
        }

        #endregion

        #region operations

        /// <summary>
        /// Runs the operation of the model service on the context view data's entity; the sub
        /// trees the client asks for are read again afterwards, those whose entity is gone are
        /// listed as removed.
        /// </summary>
        public ViewData ExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, IEnumerable<string> filter, IEnumerable<SubTreeRequest> resultSubTreeRequests, out IList<ViewData> resultViewDataSubTrees, out IList<EntityId> modifiedEntities, out IList<ViewDataInstanceId> movedAndRemovedViewDataIds, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            var inputs = (inputViewDatas ?? Enumerable.Empty<ViewData>()).ToList();
            var subTreeRequests = (resultSubTreeRequests ?? Enumerable.Empty<SubTreeRequest>()).ToList();
            var messages = new List<ServerMessageInfo>();
            var subTrees = new List<ViewData>();
            var removed = new List<ViewDataInstanceId>();
            var qualityAssessments = new List<QualityAssessmentInfo>();
            IList<EntityId> modified = null;
            var result = this.Run(sessionInfo, conversationData, messages, session =>
            {
                // The operation runs with the request's filters. Execute fails with a
                // MultiUserException before running when the context entity is gone.
                var operationResult = Execute(session, modelServiceId, operationId, contextViewDataId, inputs, GetFilter(filter));
                // Flushed before the sub trees are read again, so they show the operation's
                // changes.
                session.Flush();
                // Sub tree requests marked DontRefresh are neither read nor listed as removed.
                foreach (var subTreeRequest in subTreeRequests.Where(r => !r.DontRefresh))
                {
                    var subTree = QuerySubTree(session, subTreeRequest);
                    if (subTree == null)
                    {
                        removed.Add(subTreeRequest.ViewDataInstanceId);
                    }
                    else
                    {
                        subTrees.Add(subTree);
                    }
                }
                modified = session.GetModifiedEntityIds();
                qualityAssessments.AddRange(session.QualityAssessmentInfos);
                return operationResult;
            }, ModelServiceFactory.GetIsolationLevel(modelServiceId, operationId));
            resultViewDataSubTrees = subTrees;
            modifiedEntities = modified;
            movedAndRemovedViewDataIds = removed;
            serverMessages = messages;
            qualityAssessmentInfos = qualityAssessments;
            return result;
        }

        /// <summary>
        /// Runs the operation to its end; its result view data is not sent back.
        /// </summary>
        public void BeginExecuteOperation(SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos)
        {
            var inputs = (inputViewDatas ?? Enumerable.Empty<ViewData>()).ToList();
            var messages = new List<ServerMessageInfo>();
            var qualityAssessments = new List<QualityAssessmentInfo>();
            this.Run(sessionInfo, conversationData, messages, session =>
            {
                // Runs without filters and without re-reading sub trees. Run's result is dropped,
                // so the server messages and quality assessments are the only output.
                var result = Execute(session, modelServiceId, operationId, contextViewDataId, inputs, new List<Filter>());
                qualityAssessments.AddRange(session.QualityAssessmentInfos);
                return result;
            }, ModelServiceFactory.GetIsolationLevel(modelServiceId, operationId));
            serverMessages = messages;
            qualityAssessmentInfos = qualityAssessments;
        }

        private static ViewData Execute(RiaSession session, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputs, List<Filter> filter)
        {
            object contextEntity = null;
            // A context view data without an entity id, or no context at all, runs the operation
            // without a context entity.
            if (contextViewDataId != null && contextViewDataId.EntityId != null)
            {
                contextEntity = EntityService.QueryEntity(session, contextViewDataId.EntityId);
                if (contextEntity == null)
                {
                    // A context entity deleted by another user stops the operation before it runs,
                    // as an EntityDeleted MultiUserException.
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted, string.Format("{0} no longer exists.", contextViewDataId.EntityId));
                }
            }
            // The session info service is optional here: without one, the operation runs without
            // being logged.
            var sessionInfoService = SessionInfoService.Instance;
            if (sessionInfoService != null)
            {
                // The entry joins model service id and operation id with a dot; for example, ids
                // Order and Approve log "Order.Approve".
                sessionInfoService.LogSessionInfoMessage(session.SessionInfo, string.Format("{0}.{1}", modelServiceId, operationId));
            }
            return ModelServiceFactory.ExecuteCommand(session, modelServiceId, operationId, contextEntity, inputs, filter);
        }

        #endregion

        #region large data

        /// <summary>
        /// Writes one chunk into the stream the identificator names: an entity's file stream or a
        /// file of the server. The first chunk (Start or StartEnd) opens the stream, the last
        /// (End or StartEnd) closes it and, outside a conversation, commits.
        /// </summary>
        public void PutLargeData(SessionInfo sessionInfo, ConversationData conversationData, StreamIdentificator streamIdentificator, byte[] chunkToRead, ChunkSequenceKind chunkSequenceKind)
        {
            var client = this.CheckSession(sessionInfo);
            // StartEnd counts as both first and last, so a transfer of a single chunk opens,
            // writes and ends in one call.
            bool first = chunkSequenceKind == ChunkSequenceKind.Start || chunkSequenceKind == ChunkSequenceKind.StartEnd;
            bool last = chunkSequenceKind == ChunkSequenceKind.End || chunkSequenceKind == ChunkSequenceKind.StartEnd;
            // A first chunk always opens a new transfer and ends any earlier one with the same id
            // unfinished. A later chunk must find its open transfer, or it fails with
            // InvalidOperationException.
            var transfer = first ? this.OpenTransfer(client, conversationData, streamIdentificator, FileAccess.Write) : GetTransfer(streamIdentificator);
            Convert(() =>
            {
                try
                {
                    // A null or empty chunk writes nothing, but when it is the last chunk it still
                    // ends the transfer.
                    if (chunkToRead != null && chunkToRead.Length > 0)
                    {
                        transfer.Stream.Write(chunkToRead, 0, chunkToRead.Length);
                    }
                }
                catch
                {
                    // A failed write ends the transfer unfinished, rolling back a session of its
                    // own. The next chunk with this id then fails, so the client must start over
                    // with a first chunk.
                    EndTransfer(streamIdentificator.Id, false);
                    throw;
                }
                if (last)
                {
                    // The last chunk closes the stream and commits a session the transfer opened.
                    // Inside a conversation the data are committed with the conversation instead.
                    EndTransfer(streamIdentificator.Id, true);
                }
                return (object)null;
            });
        }

        /// <summary>
        /// Reads the next chunk of the stream the identificator names; the kind tells whether it
        /// is the first, a middle or the last one (StartEnd: the only one).
        /// </summary>
        public byte[] GetLargeData(SessionInfo sessionInfo, ConversationData conversationData, StreamIdentificator streamIdentificator, out ChunkSequenceKind chunkSequenceKind)
        {
            var client = this.CheckSession(sessionInfo);
            LargeDataTransfer transfer;
            // The read side has no explicit start kind: when no transfer is open for the id, this
            // call starts one.
            bool first = !_transfers.TryGetValue(streamIdentificator.Id, out transfer);
            if (first)
            {
                transfer = this.OpenTransfer(client, conversationData, streamIdentificator, FileAccess.Read);
            }
            ChunkSequenceKind kind = ChunkSequenceKind.Middle;
            var chunk = Convert(() =>
            {
                try
                {
                    var buffer = new byte[LARGE_DATA_CHUNK_SIZE];
                    int read = transfer.Stream.Read(buffer, 0, buffer.Length);
                    // The chunk is last when the read came back short, or when a seekable stream
                    // stands at its end. A seekable stream of exactly 65536 bytes gives one
                    // StartEnd chunk. A non-seekable stream of that size gives a full Start chunk,
                    // then an empty End chunk.
                    bool last = read < buffer.Length || (transfer.Stream.CanSeek && transfer.Stream.Position >= transfer.Stream.Length);
                    kind = first ? (last ? ChunkSequenceKind.StartEnd : ChunkSequenceKind.Start) : (last ? ChunkSequenceKind.End : ChunkSequenceKind.Middle);
                    if (last)
                    {
                        // The transfer is ended before the chunk is returned, so a further call
                        // with the same id opens the stream again from its start.
                        EndTransfer(streamIdentificator.Id, true);
                    }
                    // Trimmed to the bytes read, so the last chunk is shorter and may be empty.
                    Array.Resize(ref buffer, read);
                    return buffer;
                }
                catch
                {
                    // A failed read ends the transfer unfinished, rolling back and disposing a
                    // session the transfer owns.
                    EndTransfer(streamIdentificator.Id, false);
                    throw;
                }
            });
            chunkSequenceKind = kind;
            return chunk;
        }

        private LargeDataTransfer OpenTransfer(ConnectedClient client, ConversationData conversationData, StreamIdentificator streamIdentificator, FileAccess access)
        {
            if (streamIdentificator == null)
            {
                throw new ArgumentNullException("streamIdentificator");
            }
            // Any transfer still open under this id is ended unfinished first, so a restarted
            // transfer never shares a stream with the old one.
            EndTransfer(streamIdentificator.Id, false);
            var transfer = Convert(() =>
            {
                // A file identificator goes straight to the server's file system without a
                // session: reading opens the file, and writing creates or truncates it.
                var fileIdentificator = streamIdentificator as FileStreamIdentificator;
                if (fileIdentificator != null)
                {
                    return new LargeDataTransfer(null, false, access == FileAccess.Read
                        ? (Stream)File.OpenRead(fileIdentificator.FullFilePath)
                        : File.Create(fileIdentificator.FullFilePath));
                }
                // Every other identificator is cast to SqlFileStreamIdentificator, so an
                // identificator of another type fails here with InvalidCastException.
                var sqlIdentificator = (SqlFileStreamIdentificator)streamIdentificator;
                Conversation conversation = null;
                // Inside an open conversation the transfer uses the conversation's session and
                // never commits or disposes it. Otherwise it opens a read-write session that it
                // owns until End.
                bool ownSession = conversationData == null || !_conversations.TryGetValue(conversationData.Id, out conversation);
                var session = ownSession ? OpenSession(client.SessionInfo, _identity, ConversationMode.ReadWrite) : conversation.Session;
                try
                {
                    // The entity must implement ILargeDataTransfer. A missing entity and one
                    // without file streams both give the same EntityDeleted exception.
                    var entity = EntityService.QueryEntity(session, sqlIdentificator.EntityId) as ILargeDataTransfer;
                    if (entity == null)
                    {
                        throw new MultiUserException(MultiUserExceptionKind.EntityDeleted, string.Format("{0} does not exist or holds no file streams.", sqlIdentificator.EntityId));
                    }
                    return new LargeDataTransfer(session, ownSession, entity.GetFileStream(sqlIdentificator.FileStreamPropertyName, access));
                }
                catch
                {
                    // Only a session opened here is rolled back and disposed; a conversation's
                    // session is left as it is.
                    if (ownSession)
                    {
                        session.Rollback();
                        session.Dispose();
                    }
                    throw;
                }
            });
            // Registered only once the stream is open, so a failure above leaves no entry.
            _transfers[streamIdentificator.Id] = transfer;
            return transfer;
        }

        private static LargeDataTransfer GetTransfer(StreamIdentificator streamIdentificator)
        {
            LargeDataTransfer transfer;
            if (streamIdentificator == null || !_transfers.TryGetValue(streamIdentificator.Id, out transfer))
            {
                throw new InvalidOperationException("The transfer was not started or has ended.");
            }
            return transfer;
        }

        private static void EndTransfer(Guid transferId, bool complete)
        {
            LargeDataTransfer transfer;
            // Removing before ending means each transfer is ended once, even when several callers
            // race to end it. An unknown id is ignored.
            if (_transfers.TryRemove(transferId, out transfer))
            {
                transfer.End(complete);
            }
        }

        #endregion

        #region requests

        /// <summary>
        /// Runs the work of a request in the session of its conversation, or in a session of its
        /// own that is committed when the work is done and rolled back when it fails. The
        /// session's messages are handed to the client.
        /// </summary>
        private T Run<T>(SessionInfo sessionInfo, ConversationData conversationData, List<ServerMessageInfo> serverMessages, Func<RiaSession, T> work, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
        {
            // Every request passes CheckSession, which also drops idle clients and conversations
            // before the lookup.
            var client = this.CheckSession(sessionInfo);
            // With conversation data, the work runs in the conversation's open session, and
            // nothing is committed here.
            if (conversationData != null)
            {
                return RunInConversation(conversationData, serverMessages, work);
            }
            return Convert(() =>
            {
                using (var session = new RiaSession(client.SessionInfo, _identity))
                {
                    try
                    {
                        session.BeginTransaction(isolationLevel);
                        T result = work(session);
                        // Before-completed handlers run inside the transaction, and completed
                        // handlers run only after the commit.
                        session.InvokeBeforeOperationCompleted();
                        session.Commit();
                        session.InvokeOperationCompleted();
                        return result;
                    }
                    catch
                    {
                        // Rolls back only while the transaction is still active, so a failure
                        // raised after the commit does not attempt a rollback.
                        if (session.IsTransactionActive)
                        {
                            session.Rollback();
                        }
                        throw;
                    }
                    finally
                    {
                        // In finally, so the caller's list receives the messages the session
                        // gathered even when the work failed.
                        serverMessages.AddRange(session.ServerMessages);
                    }
                }
            });
        }

        private static T RunInConversation<T>(ConversationData conversationData, List<ServerMessageInfo> serverMessages, Func<RiaSession, T> work)
        {
            Conversation conversation;
            // Looked up without removing, so the conversation stays open for its next request.
            if (!_conversations.TryGetValue(conversationData.Id, out conversation))
            {
                throw new InvalidOperationException("The conversation is closed.");
            }
            // The lock runs the requests of one conversation one at a time, and a commit, rollback
            // or close of the conversation waits for a running request.
            lock (conversation)
            {
                var session = conversation.Session;
                // The session gathers messages over the whole conversation, so only those this
                // request added are passed on. For example, 3 messages before and 5 after hands
                // over the last 2.
                int messagesBefore = session.ServerMessages.Count;
                // Set under the lock but read without it by the idle checks and
                // CheckConversationState, which is why the field is volatile.
                conversation.IsExecuting = true;
                try
                {
                    // Convert runs here too, so the failure recorded below is already the
                    // converted exception.
                    T result = Convert(() => work(session));
                    conversation.Failure = null;
                    // With ClearSessionAfterOperationCompleted, pending changes are flushed and
                    // the cache dropped, so the next request reads entities fresh; the transaction
                    // stays open.
                    if (conversationData.ClearSessionAfterOperationCompleted)
                    {
                        session.Flush();
                        session.Clear();
                    }
                    return result;
                }
                catch (Exception e)
                {
                    // The conversation stays open after a failure. CheckConversationState reports
                    // MUST_POSSIBLY_ABORT until a later request succeeds.
                    conversation.Failure = e;
                    throw;
                }
                finally
                {
                    serverMessages.AddRange(session.ServerMessages.Skip(messagesBefore));
                    conversation.IsExecuting = false;
                    // The idle timeout counts from the end of the last request, not from its
                    // start.
                    conversation.LastAccess = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Runs the work; an exception of the persistence layer leaves as the exception the
        /// application's converter makes of it.
        /// </summary>
        private static T Convert<T>(Func<T> work)
        {
            try
            {
                return work();
            }
            catch (Exception e)
            {
                var converted = ConvertException(e);
                // When no converter changes the exception, the bare throw rethrows the original
                // with its stack trace intact.
                if (ReferenceEquals(converted, e))
                {
                    throw;
                }
                // The original is logged at debug level because the converted exception replaces
                // it and does not carry its stack.
                _logger.Debug(e.Message, e);
                throw converted;
            }
        }

        /// <summary>
        /// The first conversion a converter makes of the exception or one of its inner
        /// exceptions; the exception itself when none converts it.
        /// </summary>
        internal static Exception ConvertException(Exception exception)
        {
            // Walks from the outermost exception inward. An inner TargetInvocationException is
            // skipped in favour of its own inner exception: for A wrapping a
            // TargetInvocationException that wraps B, A is tried, then B.
            for (var e = exception; e != null; e = e.InnerException is TargetInvocationException ? e.InnerException.InnerException : e.InnerException)
            {
                // For each exception every converter is asked in order. A converter that returns
                // null or the same exception passes it on.
                foreach (var converter in _exceptionConverters.Value)
                {
                    var converted = converter.CreateException(e);
                    if (converted != null && !ReferenceEquals(converted, e))
                    {
                        return converted;
                    }
                }
            }
            return exception;
        }

        #endregion

        #region clients

        /// <summary>
        /// The connected client the session info names; an AuthenticationException when the
        /// server does not know it or it belongs to another identity.
        /// </summary>
        private ConnectedClient CheckSession(SessionInfo sessionInfo)
        {
            // Housekeeping runs on each checked request, so idle clients and conversations are
            // dropped only when some request arrives.
            DisconnectIdleClients();
            CloseIdleConversations();
            ConnectedClient client;
            // A null, unknown or timed-out session info fails with an AuthenticationException, the
            // signal for the client to re-authenticate.
            if (sessionInfo == null || !_clients.TryGetValue(sessionInfo.ClientId, out client))
            {
                throw new AuthenticationException("The session is not known to the server (any more).");
            }
            CheckIdentity(client);
            // Every accepted request restarts the client's idle clock.
            client.Touch();
            return client;
        }

        private void CheckIdentity(ConnectedClient client)
        {
            // User names are compared ignoring case; when either side has no identity, the check
            // passes.
            if (client.Identity != null && _identity != null && !string.Equals(client.Identity.UserName, _identity.UserName, StringComparison.OrdinalIgnoreCase))
            {
                throw new AuthenticationException("The session belongs to another user.");
            }
        }

        /// <summary>
        /// Registers the client when a licence of its session's kind is free (a LicenseException
        /// else).
        /// </summary>
        private static void Connect(SessionInfo sessionInfo, IdentityInformation identity)
        {
            // Holding _licenseLock makes the licence check and the registration one step, so two
            // log-ons cannot both take the last free licence.
            lock (_licenseLock)
            {
                // The client's own earlier entry is not counted, so reconnecting the same client
                // id does not need a second licence.
                CheckFreeLicense(sessionInfo, _clients.Values.Where(c => c.SessionInfo.ClientId != sessionInfo.ClientId));
                Register(sessionInfo, identity);
            }
        }

        /// <summary>
        /// Registers a client that holds its licence (the second half of a log-on).
        /// </summary>
        internal static void Register(SessionInfo sessionInfo, IdentityInformation identity)
        {
            // Replaces any entry with the same client id, and the new entry starts with the
            // current time as its last access.
            _clients[sessionInfo.ClientId] = new ConnectedClient(sessionInfo, identity);
            RecordLicenseUsage();
        }

        /// <summary>
        /// Removes the client, rolling back its open conversations; its licence is free again.
        /// </summary>
        private static ConnectedClient Disconnect(Guid clientId)
        {
            ConnectedClient client;
            if (!_clients.TryRemove(clientId, out client))
            {
                // Returns null when the client was already gone, so callers can tell whether they
                // did the disconnect.
                return null;
            }
            // Copied with ToList before closing, because CloseConversation removes from the same
            // dictionary; each open conversation of the client is rolled back.
            foreach (var pair in _conversations.Where(p => p.Value.ClientId == clientId).ToList())
            {
                CloseConversation(pair.Key, "client disconnected");
            }
            RecordLicenseUsage();
            return client;
        }

        private static void DisconnectIdleClients()
        {
            // With the 30 minute timeout, a client last seen 31 minutes ago is a candidate; the
            // list is copied because Disconnect changes the table.
            foreach (var client in _clients.Values.Where(c => DateTime.UtcNow - c.LastAccess > ClientIdleTimeout).ToList())
            {
                // A client with a request still executing in one of its conversations is kept,
                // even past the timeout.
                if (_conversations.Values.Any(c => c.ClientId == client.SessionInfo.ClientId && c.IsExecuting))
                {
                    continue;
                }
                // Only the caller whose Disconnect removed the client marks and reports it, so a
                // client disconnected concurrently is reported once.
                if (Disconnect(client.SessionInfo.ClientId) != null)
                {
                    // Marks the session info object the server held for the client.
                    client.SessionInfo.TimedOutAfter = ClientIdleTimeout;
                    var sessionInfoService = SessionInfoService.Instance;
                    if (sessionInfoService != null)
                    {
                        sessionInfoService.SessionDisconnected(client.SessionInfo);
                    }
                }
            }
        }

        private static IEnumerable<ConnectedClient> ConnectedClients()
        {
            return _clients.Values.ToList();
        }

        #endregion

        #region state

        /// <summary>
        /// The entry in _clients: the session info and identity a client connected with, and when
        /// it was last seen.
        /// </summary>
        private sealed class ConnectedClient
        {
            public ConnectedClient(SessionInfo sessionInfo, IdentityInformation identity)
            {
                this.SessionInfo = sessionInfo;
                this.Identity = identity;
                // Touched at creation, so a new client starts with a full idle period.
                this.Touch();
            }

            public SessionInfo SessionInfo { get; private set; }

            public IdentityInformation Identity { get; private set; }

            public DateTime LastAccess { get; private set; }

            public void Touch()
            {
                this.LastAccess = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// An open conversation: its data, the client id that owns it, the session it keeps open,
        /// and the state that CheckConversationState reads.
        /// </summary>
        private sealed class Conversation
        {
            public Conversation(ConversationData data, Guid clientId, RiaSession session)
            {
                this.Data = data;
                this.ClientId = clientId;
                this.Session = session;
                this.LastAccess = DateTime.UtcNow;
            }

            public ConversationData Data { get; private set; }

            public Guid ClientId { get; private set; }

            public RiaSession Session { get; private set; }

            /// <summary>
            /// Volatile because the idle checks and CheckConversationState read it without taking
            /// the conversation's lock.
            /// </summary>
            public volatile bool IsExecuting;

            /// <summary>
            /// Set at creation and at the end of each request, and compared against the configured
            /// idle timeout.
            /// </summary>
            public DateTime LastAccess { get; set; }

            /// <summary>
            /// The exception of the conversation's last request, or null after a successful one.
            /// </summary>
            public Exception Failure { get; set; }

            /// <summary>
            /// Disposes the session and only logs a failure; callers commit or roll back before
            /// calling this.
            /// </summary>
            public void Close()
            {
                try
                {
                    this.Session.Dispose();
                }
                catch (Exception e)
                {
                    _logger.Warn(e.Message, e);
                }
            }
        }

        /// <summary>
        /// An open stream of a large data transfer, with the session it was opened in when the
        /// transfer has its own.
        /// </summary>
        private sealed class LargeDataTransfer
        {
            /// <summary>
            /// Null for a transfer to a server file; otherwise the conversation's session or one
            /// the transfer opened.
            /// </summary>
            private readonly RiaSession _session;

            /// <summary>
            /// True only when OpenTransfer opened the session for this transfer; only then does End
            /// commit or roll back and dispose it.
            /// </summary>
            private readonly bool _ownsSession;

            public LargeDataTransfer(RiaSession session, bool ownsSession, Stream stream)
            {
                _session = session;
                _ownsSession = ownsSession;
                this.Stream = stream;
            }

            public Stream Stream { get; private set; }

            /// <summary>
            /// Closes the stream; a session of its own is committed when the transfer is complete
            /// and rolled back when not.
            /// </summary>
            public void End(bool complete)
            {
                try
                {
                    // When disposing the stream throws, the session is neither committed nor
                    // rolled back, but finally still disposes a session the transfer owns.
                    this.Stream.Dispose();
                    if (_ownsSession)
                    {
                        if (complete)
                        {
                            _session.Commit();
                        }
                        else
                        {
                            _session.Rollback();
                        }
                    }
                }
                finally
                {
                    if (_ownsSession)
                    {
                        _session.Dispose();
                    }
                }
            }
        }

        #endregion
    }
}

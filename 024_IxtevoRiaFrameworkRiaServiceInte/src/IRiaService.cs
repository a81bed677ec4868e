/*
 * Declares the main client service contract. It adds connection checks, an authentication event,
 * CRUD over view data, operation execution, log-on and log-off, server component lookup and
 * chunked large data transfer to the conversation contract. CRUD and operation calls take the
 * session and conversation data, and they return extra results through out lists such as server
 * messages, modified entity ids and quality assessment infos. Log-on takes no session and passes
 * one out, which the later calls then take in.
 */
namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    using System.Collections.Generic;
    
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    /// <summary>
    /// Handler signature for AuthenticatedEvent; the sender is typed as the service itself.
    /// </summary>
    public delegate void AuthenticatedEventHandler(IRiaService sender, AuthenticatedEventArgs args);

    public interface IRiaService : IRiaConversationService
    {
        #region Basic

        bool CheckForService();

        bool IsServiceConnected();

        event AuthenticatedEventHandler AuthenticatedEvent;

        #endregion

        #region CRUD

        IList<QueryRequestResult> QueryViewDatas(
            SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<QueryRequest> queryRequests, bool refreshViews, out IList<ServerMessageInfo> serverMessages);

        IList<ViewData> InitViewDatas(
            SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<InitRequest> initRequests, out IList<ServerMessageInfo> serverMessages);

        /// <summary>
        /// Besides the returned view data, this passes out extra sub-tree results, modified entity
        /// ids, server messages and quality assessment infos.
        /// </summary>
        IList<ViewData> InsertViewDatasAndQueryResult(
            SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<InsertRequest> insertRequests, out IList<ViewData> additionalSubTreeRequestResults, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos);

        /// <summary>
        /// Query requests for the returned result are passed separately from the view data being
        /// updated.
        /// </summary>
        IList<ViewData> UpdateViewDatasAndQueryResult(
            SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<ViewData> viewDatasToUpdate, IEnumerable<QueryRequest> resultQueryRequests, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos);

        void DeleteViewDatas(
            SessionInfo sessionInfo, ConversationData conversationData, IEnumerable<ViewDataId> viewDataIdsToDelete, out IList<EntityId> modifiedEntities, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos);

        #endregion

        /// <summary>
        /// Runs the named operation of a model service against a context view data id, with an
        /// optional filter and sub-tree requests. It returns one view data and passes out
        /// sub-trees, modified entities, moved or removed instance ids, messages and quality infos.
        /// </summary>
        ViewData ExecuteOperation(
            SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, IEnumerable<string> filter, IEnumerable<SubTreeRequest> resultSubTreeRequests, out IList<ViewData> resultViewDataSubTrees, out IList<EntityId> modifiedEntities, out IList<ViewDataInstanceId> movedAndRemovedViewDataIds, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos);

        /// <summary>
        /// Unlike ExecuteOperation, this returns no view data and takes no filter or sub-tree
        /// requests; only messages and quality infos come back.
        /// </summary>
        void BeginExecuteOperation(
            SessionInfo sessionInfo, ConversationData conversationData, string modelServiceId, string operationId, ViewDataId contextViewDataId, IEnumerable<ViewData> inputViewDatas, out IList<ServerMessageInfo> serverMessages, out IList<QualityAssessmentInfo> qualityAssessmentInfos);

        void ExecuteLogOffClientOperation(SessionInfo sessionInfo, string modelServiceId, string operationId);

        /// <summary>
        /// Needs no session, and the new SessionInfo comes back as an out parameter for use in
        /// later calls.
        /// </summary>
        ViewData ExecuteLogOnClientOperation(string modelServiceId, string operationId, ViewData inputViewData, IEnumerable<string> filter, out SessionInfo sessionInfo, out IList<ServerMessageInfo> serverMessages);

        SessionInfo ReAuthenticate(SessionInfo sessionInfo);

        ComponentRegistries QueryServerComponents();

        /// <summary>
        /// Sends one chunk per call, tagged with its position in the sequence.
        /// </summary>
        void PutLargeData(SessionInfo sessionInfo, ConversationData conversationData, StreamIdentificator streamIdentificator, byte[] chunkToRead, ChunkSequenceKind chunkSequenceKind);

        /// <summary>
        /// The chunk is the return value and its position comes back through the out kind,
        /// mirroring PutLargeData.
        /// </summary>
        byte[] GetLargeData(SessionInfo sessionInfo, ConversationData conversationData, StreamIdentificator streamIdentificator, out ChunkSequenceKind chunkSequenceKind);
    }

    /// <summary>
    /// Kinds of conflict with another user: the entity or its parent was deleted, its version
    /// differs, or another user holds a lock.
    /// </summary>
    public enum MultiUserExceptionKind
    {
        EntityDeleted,
        ParentEntityDeleted,
        EntityVersionConflict,
        ElementLockByAnotherUser
    }

    /// <summary>
    /// Severity of a ServerMessageInfo, from Error down to Debug.
    /// </summary>
    public enum MessageType
    {
        Error,
        Warning,
        Info,
        Debug
    }

    /// <summary>
    /// Position of a chunk in a transfer; StartEnd marks a chunk that both opens and closes the
    /// sequence.
    /// </summary>
    public enum ChunkSequenceKind
    {
        Start,
        StartEnd,
        Middle,
        End
    }
}

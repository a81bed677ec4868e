/*
 * Declares the WCF service contract through which clients read, change and run operations on
 * server-side view data inside a session and a conversation. A SessionInfo comes only from
 * ExecuteLogOnClientOperation (as an out value) or ReAuthenticate (as a return value). A
 * ConversationData comes only from StartConversation. Most later calls take both values. Results
 * travel partly as return values and partly as out parameters, which WCF serializes into the same
 * reply message. Seven fault types are listed on every operation; the lists differ only in
 * MultiUserFault, SemanticFault, ValidationFault and LoginFault.
 */
namespace Ixtevo.RiaFramework.RiaWebService {

    using System.Collections.Generic;
    using System.ServiceModel;

    using Ixtevo.RiaFramework.RiaServiceFaults;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    /// <summary>
    /// The Namespace set here becomes the XML namespace of the contract's messages, so changing it
    /// breaks clients built against the current value.
    /// </summary>
    [ServiceContract(Namespace = "http://ixtevo.de/RiaWebService")]
    public interface IRiaWebService {

        /// <summary>
        /// Needs neither a SessionInfo nor a ConversationData. Its faults are only the seven common
        /// ones that every operation in this contract lists.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        ComponentRegistries QueryServerComponents();


        /// <summary>
        /// Takes nothing and returns only a bool, yet it can still fail with any of the seven
        /// common faults instead of returning a value.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        bool CheckForService();


        /// <summary>
        /// The only operation that produces a ConversationData, which nearly every later call takes
        /// alongside the SessionInfo. ConversationMode appears in no other signature, so the mode
        /// can be chosen only here.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        ConversationData StartConversation(SessionInfo sessionInfo, ConversationMode conversationMode);


        /// <summary>
        /// modifiedEntities comes back in the same reply, so the client learns which entities
        /// changed without a further query. Unlike RollbackConversation, this call can also fail
        /// with multi-user, semantic and validation faults.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        void CommitConversation(SessionInfo sessionInfo, ConversationData conversationData, out IList<EntityId> modifiedEntities);


        /// <summary>
        /// Lists only the seven common faults, so a client handling a rollback does not see the
        /// conflict or validation faults that a commit can raise.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        void RollbackConversation(SessionInfo sessionInfo, ConversationData conversationData);


        /// <summary>
        /// Hands back a problem as data in riaConversationFault next to the returned state, rather
        /// than only throwing it. The out value's type is Fault, not one of the typed fault
        /// contracts listed above.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        RiaConversationState CheckConversationState(SessionInfo sessionInfo,
            ConversationData conversationData, out Fault riaConversationFault);


        /// <summary>
        /// refreshViews is one flag sent with the whole batch of requests, not set per request.
        /// Server messages come back as an out list. Of the conflict faults, only MultiUserFault is
        /// listed; no semantic or validation fault is listed here.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        IList<QueryRequestResult> QueryViewDatas(SessionInfo sessionInfo,
            ConversationData conversationData, IList<QueryRequest> queryRequests,
            bool refreshViews, out IList<ServerMessageInfo> serverMessages);


        /// <summary>
        /// Sends changed ViewData and, in the same round trip, the QueryRequests whose results form
        /// the returned list. Modified entities, server messages and quality assessments arrive as
        /// out lists in that same reply.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        IList<ViewData> UpdateAndQueryViewDatas(SessionInfo sessionInfo,
           ConversationData conversationData, IList<ViewData> viewDatasToUpdate,
           IList<QueryRequest> resultQueryRequests, out IList<EntityId> modifiedEntities,
           out IList<ServerMessageInfo> serverMessages,
           out IList<QualityAssessmentInfo> qualityAssessmentInfos);


        /// <summary>
        /// Like QueryViewDatas, it lists MultiUserFault but neither a semantic nor a validation
        /// fault. It reports no modifiedEntities, only server messages.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        IList<ViewData> InitViewDatas(SessionInfo sessionInfo,
           ConversationData conversationData, IList<InitRequest> initRequests,
           out IList<ServerMessageInfo> serverMessages);


        /// <summary>
        /// additionalSubTreeRequestResults is a second ViewData list kept separate from the
        /// returned one. Both lists, together with the other out lists, arrive in one reply.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        IList<ViewData> InsertViewDatasAndQueryResult(SessionInfo sessionInfo,
            ConversationData conversationData, IList<InsertRequest> insertRequests,
            out IList<ViewData> additionalSubTreeRequestResults,
            out IList<EntityId> modifiedEntities,
            out IList<ServerMessageInfo> serverMessages,
            out IList<QualityAssessmentInfo> qualityAssessmentInfos);

        /// <summary>
        /// Takes only ids, not ViewData, and has no return value. Everything the client learns
        /// about the deletion comes through the three out lists.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        void DeleteViewDatas(SessionInfo sessionInfo,
            ConversationData conversationData, IList<ViewDataId> viewDataIdsToDelete,
            out IList<EntityId> modifiedEntities,
            out IList<ServerMessageInfo> serverMessages,
            out IList<QualityAssessmentInfo> qualityAssessmentInfos);


        /// <summary>
        /// The operation is addressed by the two strings modelServiceId and operationId. It is
        /// called with contextViewDataId and inputViewDatas, and with filter and
        /// resultSubTreeRequests. The main result is the returned ViewData, and the subtrees come
        /// back as resultViewDataSubTrees. movedAndRemovedViewDataIds is the only out list in the
        /// contract that carries ViewDataInstanceId values.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        ViewData ExecuteOperation(SessionInfo sessionInfo,
            ConversationData conversationData,
            string modelServiceId, string operationId,
            ViewDataId contextViewDataId,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<string> filter,
            IList<SubTreeRequest> resultSubTreeRequests,
            out IList<ViewData> resultViewDataSubTrees,
            out IList<EntityId> modifiedEntities,
            out IList<ViewDataInstanceId> movedAndRemovedViewDataIds,
            out IList<ServerMessageInfo> serverMessages,
            out IList<QualityAssessmentInfo> qualityAssessmentInfos);

        /// <summary>
        /// OperationContract here sets no AsyncPattern, so WCF treats this as an ordinary
        /// synchronous operation despite the Begin prefix. It takes the same addressing and inputs
        /// as ExecuteOperation, but no filter or subtree requests. It returns no ViewData, only
        /// server messages and quality assessments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        void BeginExecuteOperation(SessionInfo sessionInfo,
            ConversationData conversationData,
            string modelServiceId, string operationId,
            ViewDataId contextViewDataId,
            IEnumerable<ViewData> inputViewDatas,
            out IList<ServerMessageInfo> serverMessages,
            out IList<QualityAssessmentInfo> qualityAssessmentInfos);


        /// <summary>
        /// The only operation that takes no SessionInfo yet yields one, as an out value, and the
        /// only one that lists LoginFault. The returned ViewData comes from the operation named by
        /// modelServiceId and operationId, with filter sent alongside.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(LoginFault))]
        [FaultContract(typeof(AggregateFault))]
        ViewData ExecuteLogOnClientOperation(string modelServiceId,
            string operationId, ViewData inputViewData, IEnumerable<string> filter,
            out SessionInfo sessionInfo, out IList<ServerMessageInfo> serverMessages);

        /// <summary>
        /// Takes a SessionInfo and returns a separate SessionInfo value. Apart from log-on, it is
        /// the only operation that produces one.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        SessionInfo ReAuthenticate(SessionInfo sessionInfo);


        /// <summary>
        /// Takes a session and an operation address but no ConversationData. It returns nothing,
        /// not even server messages, so only a thrown fault signals a problem.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        void ExecuteLogOffClientOperation(SessionInfo sessionInfo, string modelServiceId,
            string operationId);

        /// <summary>
        /// Sends one byte chunk per call for the stream named by streamIdentificator. The caller
        /// supplies the ChunkSequenceKind for each chunk. No value comes back, so a failed chunk
        /// shows up only as a fault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        void PutLargeData(SessionInfo sessionInfo,
            ConversationData conversationData,
            StreamIdentificator streamIdentificator,
            byte[] chunkToRead,
            ChunkSequenceKind chunkSequenceKind);

        /// <summary>
        /// Returns one byte chunk per call for streamIdentificator. The server reports that chunk's
        /// ChunkSequenceKind as an out value, which the caller reads to see where the chunk falls
        /// in the sequence.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(GeneralFault))]
        [FaultContract(typeof(MultiUserFault))]
        [FaultContract(typeof(SemanticFault))]
        [FaultContract(typeof(ValidationFault))]
        [FaultContract(typeof(LicenseFault))]
        [FaultContract(typeof(AuthenticationFault))]
        [FaultContract(typeof(InsufficientAccessRightsFault))]
        [FaultContract(typeof(DatabaseVersionConflictFault))]
        [FaultContract(typeof(ClientVersionConflictFault))]
        [FaultContract(typeof(AggregateFault))]
        byte[] GetLargeData(SessionInfo sessionInfo,
            ConversationData conversationData,
            StreamIdentificator streamIdentificator,
            out ChunkSequenceKind chunkSequenceKind);

    }
}

namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Authentication;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    using Xunit;

    public class ItemModelService : IModelService
    {
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (operationId == "Fail")
            {
                throw new StoreConflictException();
            }
            return null;
        }
    }

    /// <summary>Stands for an exception of the persistence layer.</summary>
    public class StoreConflictException : Exception
    {
    }

    public class StoreExceptionConverter : IPersistenceExceptionConverter
    {
        public Exception CreateException(Exception ex)
        {
            return ex is StoreConflictException ? new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, "changed") : ex;
        }
    }

    public class PlainSessionInfoService : SessionInfoService
    {
        public override SessionInfo CreateSessionInfo(IdentityInformation identity, ViewData inputViewData) => new SessionInfo { LicenseKind = LicenseKind.FloatingClient };
        public override bool IsDatabaseUserAdmin(RiaSession session) => false;
        protected override bool CheckSessionInfo(RiaSession session, SessionInfo sessionInfo) => true;
    }

    /// <summary>Stands for the query service: a query named "grid" loads its sub trees itself.</summary>
    public class ItemQueryService : IQueryService
    {
        public string GetServiceId(RiaSession session, object queryContext) => typeof(ItemModelService).FullName;
        public string GetQueryOperationId(RiaSession session, object queryContext) => "Query";
        public string GetUpdateOperationId(RiaSession session, object queryContext) => "Update";
        public object GetQueryContext(RiaSession session, EntityId queryId) => EntityService.QueryEntity(session, queryId);
        public bool SupportsSubTreeRefresh(RiaSession session, object queryContext) => ((Item)queryContext).Name == "grid";
        public ViewData LoadSubTree(RiaSession session, object queryContext, EntityId dynamicQueryContextEntityId, SubTreeRequest subTreeRequest) => null;
        public ViewData LoadSubTree(RiaSession session, object queryContext, EntityId dynamicQueryContextEntityId, ViewDataId contextViewDataId, int depth)
            => new TreeItemViewData { Read = contextViewDataId.EntityId.Id + " of " + ((Item)queryContext).Name + " in " + dynamicQueryContextEntityId.Id + " at depth " + depth };
    }

    /// <summary>
    /// The requests of a client that has logged on: the tests begin behind the log-on's licence
    /// check, which the licence runtime's stand-in refuses.
    /// </summary>
    [Collection("persistence")]
    public class RiaServiceTests
    {
        private static readonly IdentityInformation Identity = new IdentityInformation("user", "client", "domain", "localhost", 1);

        private static SessionInfo LoggedOn()
        {
            var sessionInfo = new SessionInfo { LicenseKind = LicenseKind.FloatingClient };
            RiaService.Register(sessionInfo, Identity);
            return sessionInfo;
        }

        private static Item Stored(string name)
        {
            var item = new Item { Name = name, Version = 1 };
            new InMemorySession(null, false).SaveOrUpdate(item);
            return item;
        }

        [Fact]
        public void LogOnIsRefusedWithoutALicence_AndRequestsOfUnknownSessionsAskToReAuthenticate()
        {
            var service = new RiaService(Identity);
            SessionInfo sessionInfo;
            IList<ServerMessageInfo> messages;

            Assert.Throws<LicenseException>(() => service.ExecuteLogOnClientOperation(null, null, null, null, out sessionInfo, out messages));
            Assert.Throws<AuthenticationException>(() => service.QueryViewDatas(new SessionInfo(), null, new QueryRequest[0], false, out messages));
            Assert.Throws<AuthenticationException>(() => new RiaService(new IdentityInformation("other", "client", "domain", "localhost", 1)).StartConversation(LoggedOn(), ConversationMode.ReadOnly));
        }

        [Fact]
        public void AQueryRequestIsAnsweredByTheViewDataService_AGoneEntityIsReportedRemoved()
        {
            var item = Stored("queried");
            var gone = new EntityId(typeof(Item), "999999", 1);
            var service = new RiaService(Identity);
            IList<ServerMessageInfo> messages;

            var results = service.QueryViewDatas(LoggedOn(), null, new QueryRequest[]
            {
                new ViewDataServiceRequest(new ViewDataId(typeof(ItemViewData), new EntityId(typeof(Item), item.Id.ToString(), 1)), 0, 7),
                new ViewDataServiceRequest(new ViewDataId(typeof(ItemViewData), gone), 0, 8),
            }, false, out messages);

            var viewData = Assert.IsType<ItemViewData>(results[0].ResultViewData);
            Assert.Equal("queried", viewData.Name);
            Assert.Equal(7, viewData.InstanceId);
            Assert.Null(results[1].ResultViewData);
            Assert.Equal(8, results[1].MovedAndRemovedViewDataIdsFromRequestContext.Single().InstanceId);
        }

        [Fact]
        public void ATreeQueryRequestIsReadByItsQueryAtItsRevisionPoint()
        {
            var query = Stored("query");
            var service = new RiaService(Identity);
            IList<ServerMessageInfo> messages;
            var request = new TreeQueryDataServiceRequest(typeof(TreeItemViewData).FullName, new EntityId(typeof(Item), query.Id.ToString(), 1)) { RevisionPointId = 7 };

            var result = service.QueryViewDatas(LoggedOn(), null, new QueryRequest[] { request }, false, out messages).Single();

            Assert.Equal("tree of query at revision 7", Assert.IsType<TreeItemViewData>(result.ResultViewData).Read);
        }

        [Fact]
        public void AQueryDataRequestIsReadByItsQueryInItsDynamicContext_WhereTheQueryLoadsItsSubTrees()
        {
            var grid = Stored("grid");
            var flat = Stored("flat");
            var item = Stored("row");
            var service = new RiaService(Identity);
            IList<ServerMessageInfo> messages;
            var dynamicContext = new EntityId(typeof(Item), "9", 1);

            var results = service.QueryViewDatas(LoggedOn(), null, new QueryRequest[]
            {
                new QueryDataServiceRequest(new ViewDataId(typeof(TreeItemViewData), new EntityId(typeof(Item), "42", 1)), 5, new EntityId(typeof(Item), grid.Id.ToString(), 1), dynamicContext, null, 2),
                new QueryDataServiceRequest(new ViewDataId(typeof(ItemViewData), new EntityId(typeof(Item), item.Id.ToString(), 1)), 6, new EntityId(typeof(Item), flat.Id.ToString(), 1), dynamicContext, null, 0),
            }, false, out messages);

            var row = Assert.IsType<TreeItemViewData>(results[0].ResultViewData);
            Assert.Equal("42 of grid in 9 at depth 2", row.Read);
            Assert.Equal(5, row.InstanceId);
            Assert.Equal("row", Assert.IsType<ItemViewData>(results[1].ResultViewData).Name);
        }

        [Fact]
        public void AConversationKeepsItsSessionAcrossRequestsUntilItIsCommittedOrRolledBack()
        {
            var item = Stored("before");
            var sessionInfo = LoggedOn();
            var service = new RiaService(Identity);
            var begun = new List<RiaSession>();
            RiaSession.AfterTransactionBeginEventHandler onBegin = (s, e) => begun.Add(s);
            RiaSession.AfterTransactionBeginStaticEvent += onBegin;
            try
            {
                IList<EntityId> modified;
                IList<ServerMessageInfo> messages;
                IList<QualityAssessmentInfo> qualityAssessments;
                Exception failure;
                var committed = service.StartConversation(sessionInfo, ConversationMode.ReadWrite);
                var viewData = (ItemViewData)service.QueryViewDatas(sessionInfo, committed, new QueryRequest[] { new ViewDataServiceRequest(new ViewDataId(typeof(ItemViewData), new EntityId(typeof(Item), item.Id.ToString(), 1)), 0) }, false, out messages)[0].ResultViewData;
                viewData.Name = "after";
                service.UpdateViewDatasAndQueryResult(sessionInfo, committed, new[] { viewData }, new QueryRequest[0], out modified, out messages, out qualityAssessments);

                var conversationSession = begun.Single();
                Assert.True(conversationSession.IsTransactionActive);
                Assert.Equal(RiaConversationState.OPEN, service.CheckConversationState(sessionInfo, committed, out failure));
                service.CommitConversation(sessionInfo, committed, out modified);
                Assert.True(conversationSession.PlatformSpecificSession.TransactionWasCommitted);
                Assert.Equal("after", item.Name);
                Assert.Equal(RiaConversationState.CLOSED, service.CheckConversationState(sessionInfo, committed, out failure));

                var rolledBack = service.StartConversation(sessionInfo, ConversationMode.ReadWrite);
                service.RollbackConversation(sessionInfo, rolledBack);
                Assert.True(begun.Last().TransactionWasRolledBack);
                Assert.Throws<InvalidOperationException>(() => service.CommitConversation(sessionInfo, rolledBack, out modified));
            }
            finally
            {
                RiaSession.AfterTransactionBeginStaticEvent -= onBegin;
            }
        }

        [Fact]
        public void AnUnknownModelServiceIsRefused_AFailingOperationLeavesConverted_AndMarksItsConversation()
        {
            var sessionInfo = LoggedOn();
            var service = new RiaService(Identity);
            IList<ViewData> subTrees;
            IList<EntityId> modified;
            IList<ViewDataInstanceId> removed;
            IList<ServerMessageInfo> messages;
            IList<QualityAssessmentInfo> qualityAssessments;
            Exception failure;

            Assert.Throws<ArgumentException>(() => service.ExecuteOperation(sessionInfo, null, "No.Such.Service", "Run", null, null, null, null, out subTrees, out modified, out removed, out messages, out qualityAssessments));

            var conversation = service.StartConversation(sessionInfo, ConversationMode.ReadWrite);
            var conflict = Assert.Throws<MultiUserException>(() => service.ExecuteOperation(sessionInfo, conversation, typeof(ItemModelService).FullName, "Fail", null, null, null, null, out subTrees, out modified, out removed, out messages, out qualityAssessments));
            Assert.Equal(MultiUserExceptionKind.EntityVersionConflict, conflict.Kind);
            Assert.Equal(RiaConversationState.MUST_POSSIBLY_ABORT, service.CheckConversationState(sessionInfo, conversation, out failure));
            Assert.Same(conflict, failure);
            service.RollbackConversation(sessionInfo, conversation);
        }
    }
}

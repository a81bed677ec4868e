namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Authentication;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    using Persistence.Tests;

    using Xunit;

    /// <summary>Renames the element it runs on to the operation's name.</summary>
    public class ItemModelService : IModelService
    {
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ((IElement)contextEntity).Name = operationId;
            return null;
        }
    }

    /// <summary>Stands for the server's session info service, which the log-on behind the licence check sets up.</summary>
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
        public bool SupportsSubTreeRefresh(RiaSession session, object queryContext) => ((IElement)queryContext).Name == "grid";
        public ViewData LoadSubTree(RiaSession session, object queryContext, EntityId dynamicQueryContextEntityId, SubTreeRequest subTreeRequest) => null;
        public ViewData LoadSubTree(RiaSession session, object queryContext, EntityId dynamicQueryContextEntityId, ViewDataId contextViewDataId, int depth)
            => new SearchItemViewData { Name = contextViewDataId.EntityId.Id + " of " + ((IElement)queryContext).Name + " in " + dynamicQueryContextEntityId.Id + " at depth " + depth };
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

        [DatabaseFact]
        public void AQueryRequestIsAnsweredByTheViewDataService_AGoneEntityIsReportedRemoved()
        {
            var item = Stored.Element("queried");
            var gone = Stored.Id(999999);
            var service = new RiaService(Identity);
            IList<ServerMessageInfo> messages;

            var results = service.QueryViewDatas(LoggedOn(), null, new QueryRequest[]
            {
                new ViewDataServiceRequest(new ViewDataId(typeof(SearchItemViewData), Stored.Id(item)), 0, 7),
                new ViewDataServiceRequest(new ViewDataId(typeof(SearchItemViewData), gone), 0, 8),
            }, false, out messages);

            var viewData = Assert.IsType<SearchItemViewData>(results[0].ResultViewData);
            Assert.Equal("queried", viewData.Name);
            Assert.Equal(7, viewData.InstanceId);
            Assert.Null(results[1].ResultViewData);
            Assert.Equal(8, results[1].MovedAndRemovedViewDataIdsFromRequestContext.Single().InstanceId);
        }

        [DatabaseFact]
        public void AQueryDataRequestIsReadByItsQueryInItsDynamicContext_WhereTheQueryLoadsItsSubTrees()
        {
            var grid = Stored.Element("grid");
            var flat = Stored.Element("flat");
            var item = Stored.Element("row");
            var service = new RiaService(Identity);
            IList<ServerMessageInfo> messages;
            var dynamicContext = Stored.Id(9);

            var results = service.QueryViewDatas(LoggedOn(), null, new QueryRequest[]
            {
                new QueryDataServiceRequest(new ViewDataId(typeof(SearchItemViewData), Stored.Id(42)), 5, Stored.Id(grid), dynamicContext, null, 2),
                new QueryDataServiceRequest(new ViewDataId(typeof(SearchItemViewData), Stored.Id(item)), 6, Stored.Id(flat), dynamicContext, null, 0),
            }, false, out messages);

            var row = Assert.IsType<SearchItemViewData>(results[0].ResultViewData);
            Assert.Equal("42 of grid in 9 at depth 2", row.Name);
            Assert.Equal(5, row.InstanceId);
            Assert.Equal("row", Assert.IsType<SearchItemViewData>(results[1].ResultViewData).Name);
        }

        [DatabaseFact]
        public void AConversationKeepsItsSessionAcrossRequestsUntilItIsCommittedOrRolledBack()
        {
            var item = Stored.Element("item");
            var after = Stored.State("after");
            var discarded = Stored.State("discarded");
            var sessionInfo = LoggedOn();
            var service = new RiaService(Identity);
            var read = new QueryRequest[] { new ViewDataServiceRequest(new ViewDataId(typeof(SearchItemViewData), Stored.Id(item)), 0) };
            IList<EntityId> modified;
            IList<ServerMessageInfo> messages;
            IList<QualityAssessmentInfo> qualityAssessments;
            Exception failure;

            var committed = service.StartConversation(sessionInfo, ConversationMode.ReadWrite);
            var viewData = (SearchItemViewData)service.QueryViewDatas(sessionInfo, committed, read, false, out messages)[0].ResultViewData;
            viewData.CurrentStateId = after;
            service.UpdateViewDatasAndQueryResult(sessionInfo, committed, new[] { viewData }, new QueryRequest[0], out modified, out messages, out qualityAssessments);
            Assert.Null(Stored.StateName(item));
            Assert.Equal(RiaConversationState.OPEN, service.CheckConversationState(sessionInfo, committed, out failure));
            service.CommitConversation(sessionInfo, committed, out modified);
            Assert.Equal("after", Stored.StateName(item));
            Assert.Equal(RiaConversationState.CLOSED, service.CheckConversationState(sessionInfo, committed, out failure));

            var rolledBack = service.StartConversation(sessionInfo, ConversationMode.ReadWrite);
            viewData = (SearchItemViewData)service.QueryViewDatas(sessionInfo, rolledBack, read, false, out messages)[0].ResultViewData;
            viewData.CurrentStateId = discarded;
            service.UpdateViewDatasAndQueryResult(sessionInfo, rolledBack, new[] { viewData }, new QueryRequest[0], out modified, out messages, out qualityAssessments);
            service.RollbackConversation(sessionInfo, rolledBack);
            Assert.Equal("after", Stored.StateName(item));
            Assert.Throws<InvalidOperationException>(() => service.CommitConversation(sessionInfo, rolledBack, out modified));
        }

        [DatabaseFact]
        public void AnUnknownModelServiceIsRefused_AFailingOperationLeavesConverted_AndMarksItsConversation()
        {
            var item = Stored.Element("read");
            var sessionInfo = LoggedOn();
            var service = new RiaService(Identity);
            IList<ViewData> subTrees;
            IList<EntityId> modified;
            IList<ViewDataInstanceId> removed;
            IList<ServerMessageInfo> messages;
            IList<QualityAssessmentInfo> qualityAssessments;
            Exception failure;

            Assert.Throws<ArgumentException>(() => service.ExecuteOperation(sessionInfo, null, "No.Such.Service", "Run", null, null, null, null, out subTrees, out modified, out removed, out messages, out qualityAssessments));

            // The conversation read the element before another user renamed it: writing it there fails on its version.
            var conversation = service.StartConversation(sessionInfo, ConversationMode.ReadWrite);
            service.QueryViewDatas(sessionInfo, conversation, new QueryRequest[] { new ViewDataServiceRequest(new ViewDataId(typeof(SearchItemViewData), Stored.Id(item)), 0) }, false, out messages);
            Stored.Rename(item, "renamed meanwhile");
            var conflict = Assert.Throws<MultiUserException>(() => service.ExecuteOperation(sessionInfo, conversation, typeof(ItemModelService).FullName, "Written", new ViewDataId(typeof(SearchItemViewData), Stored.Id(item)), null, null, null, out subTrees, out modified, out removed, out messages, out qualityAssessments));
            Assert.Equal(MultiUserExceptionKind.ElementLockByAnotherUser, conflict.Kind);
            Assert.Equal(RiaConversationState.MUST_POSSIBLY_ABORT, service.CheckConversationState(sessionInfo, conversation, out failure));
            Assert.Same(conflict, failure);
            service.RollbackConversation(sessionInfo, conversation);
            Assert.Equal("renamed meanwhile", Stored.Name(item));
        }
    }
}

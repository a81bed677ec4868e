/*
 * Drives the RiaService facade the way a logged-on client does: queries, conversations, updates
 * and model-service operations, each checked against what is stored afterwards. Log-on itself is
 * only checked to fail, so the other tests register a session info with LoggedOn and pass it to a
 * service built for the same Identity. Elements and states are prepared and read back through the
 * Stored helpers. Because those helpers work outside any conversation, they show what has really
 * been committed.
 */
namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Authentication;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewDatas;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// The requests of a client that has logged on: the tests begin behind the log-on's licence
    /// check, which the licence runtime's stand-in refuses.
    /// </summary>
    [Collection("persistence")]
    public class RiaServiceTests
    {
        /// <summary>
        /// Shared by every test: its login "user" matches the database user saved in the first
        /// test, and the same identity both registers a session and builds the service that serves
        /// it.
        /// </summary>
        private static readonly IdentityInformation Identity = new IdentityInformation("user", "client", "domain", "localhost", 1);

        /// <summary>
        /// Registers a session under Identity as already logged on with a floating-client licence,
        /// without the log-on operation; each call yields a new session info.
        /// </summary>
        private static SessionInfo LoggedOn()
        {
            var sessionInfo = new ObjectifSessionInfo { LicenseKind = LicenseKind.FloatingClient };
            RiaService.Register(sessionInfo, Identity);
            return sessionInfo;
        }

        [DatabaseFact]
        public void LogOnIsRefusedWithoutALicence_AndRequestsOfUnknownSessionsAskToReAuthenticate()
        {
            // 199's session info service finds the database user of the log-on's identity.
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // Committed so the log-on finds a matching user; the log-on is still expected to
                // fail, on the licence.
                session.Save(new DatabaseUser { Name = "User", Login = "user", CanLogin = true });
                session.Commit();
            }
            var service = new RiaService(Identity);
            SessionInfo sessionInfo;
            IList<ServerMessageInfo> messages;

            Assert.Throws<LicenseException>(() => service.ExecuteLogOnClientOperation(null, null, null, null, out sessionInfo, out messages));
            // A session info that was never registered counts as unknown, so the client is asked
            // to authenticate again.
            Assert.Throws<AuthenticationException>(() => service.QueryViewDatas(new SessionInfo(), null, new QueryRequest[0], false, out messages));
            // A registered session is refused when the service is built for another identity, here
            // login "other", so a session is bound to the identity that registered it.
            Assert.Throws<AuthenticationException>(() => new RiaService(new IdentityInformation("other", "client", "domain", "localhost", 1)).StartConversation(LoggedOn(), ConversationMode.ReadOnly));
        }

        [DatabaseFact]
        public void AQueryRequestIsAnsweredByTheViewDataService_AlsoForARowOfAFlatQuery_AGoneEntityIsReportedRemoved()
        {
            var item = Stored.Element("queried");
            // Stored.Id turns a number into the entity id a request needs; 999999 is relied on to
            // match no stored element.
            var gone = Stored.Id(999999);
            EntityId queryId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var query = new QueryInstance { Name = "open items", QueryType = new QueryType { Name = "Elements" } };
                session.Save(query.QueryType);
                session.Save(query);
                session.Commit();
                // The query is addressed by an entity id built from its type and its database id
                // in text form.
                queryId = new EntityId(typeof(QueryInstance), query.Id.ToString(), 1);
            }
            var service = new RiaService(Identity);
            IList<ServerMessageInfo> messages;

            // 336's query service finds the query instance, whose rows it does not load itself.
            var results = service.QueryViewDatas(LoggedOn(), null, new QueryRequest[]
            {
                new ViewDataServiceRequest(new ViewDataId(typeof(SearchItemViewData), Stored.Id(item)), 0, 7),
                new ViewDataServiceRequest(new ViewDataId(typeof(SearchItemViewData), gone), 0, 8),
                new QueryDataServiceRequest(new ViewDataId(typeof(SearchItemViewData), Stored.Id(item)), 6, queryId, Stored.Id(9), null, 0),
            }, false, out messages);

            // Results come back in request order, and each InstanceId echoes the number its
            // request carried: 7 for the element, 8 for the gone one, 6 for the query row.
            var viewData = Assert.IsType<SearchItemViewData>(results[0].ResultViewData);
            Assert.Equal("queried", viewData.Name);
            Assert.Equal(7, viewData.InstanceId);
            // A missing entity yields no view data; its request's instance id, 8, is listed as
            // moved or removed instead.
            Assert.Null(results[1].ResultViewData);
            Assert.Equal(8, results[1].MovedAndRemovedViewDataIdsFromRequestContext.Single().InstanceId);
            // The query row resolves to the same element, so it reads the same name while keeping
            // its own instance id 6.
            var row = Assert.IsType<SearchItemViewData>(results[2].ResultViewData);
            Assert.Equal("queried", row.Name);
            Assert.Equal(6, row.InstanceId);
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
            // Reading inside the conversation loads the element into the conversation's session;
            // the state is then changed on the returned view data.
            var viewData = (SearchItemViewData)service.QueryViewDatas(sessionInfo, committed, read, false, out messages)[0].ResultViewData;
            viewData.CurrentStateId = after;
            service.UpdateViewDatasAndQueryResult(sessionInfo, committed, new[] { viewData }, new QueryRequest[0], out modified, out messages, out qualityAssessments);
            // Still null outside, so the update is held uncommitted in the conversation, which
            // stays OPEN until committed.
            Assert.Null(Stored.StateName(item));
            Assert.Equal(RiaConversationState.OPEN, service.CheckConversationState(sessionInfo, committed, out failure));
            // Committing writes the new state, after which the conversation reports CLOSED.
            service.CommitConversation(sessionInfo, committed, out modified);
            Assert.Equal("after", Stored.StateName(item));
            Assert.Equal(RiaConversationState.CLOSED, service.CheckConversationState(sessionInfo, committed, out failure));

            var rolledBack = service.StartConversation(sessionInfo, ConversationMode.ReadWrite);
            viewData = (SearchItemViewData)service.QueryViewDatas(sessionInfo, rolledBack, read, false, out messages)[0].ResultViewData;
            viewData.CurrentStateId = discarded;
            service.UpdateViewDatasAndQueryResult(sessionInfo, rolledBack, new[] { viewData }, new QueryRequest[0], out modified, out messages, out qualityAssessments);
            // Rolling back drops the "discarded" state and leaves the value the first conversation
            // committed.
            service.RollbackConversation(sessionInfo, rolledBack);
            Assert.Equal("after", Stored.StateName(item));
            // A rolled-back conversation cannot be committed afterwards; the service answers with
            // InvalidOperationException.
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

            // An operation naming a model service the server does not know is refused with
            // ArgumentException, here outside any conversation.
            Assert.Throws<ArgumentException>(() => service.ExecuteOperation(sessionInfo, null, "No.Such.Service", "Run", null, null, null, null, out subTrees, out modified, out removed, out messages, out qualityAssessments));

            // The conversation read the element before another user renamed it: writing it there fails on its version.
            var conversation = service.StartConversation(sessionInfo, ConversationMode.ReadWrite);
            service.QueryViewDatas(sessionInfo, conversation, new QueryRequest[] { new ViewDataServiceRequest(new ViewDataId(typeof(SearchItemViewData), Stored.Id(item)), 0) }, false, out messages);
            // The rename happens outside the conversation and stays stored, as the last assertion
            // shows.
            Stored.Rename(item, "renamed meanwhile");
            // Running the rename operation on the same element inside the conversation fails with
            // a multi-user conflict instead of overwriting the other change.
            var conflict = Assert.Throws<MultiUserException>(() => service.ExecuteOperation(sessionInfo, conversation, "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenameElementService", "RenameElement",
                new ViewDataId(typeof(SearchItemViewData), Stored.Id(item)), new ViewData[] { new RenameElementViewData { ElementName = "Written" } }, null, null, out subTrees, out modified, out removed, out messages, out qualityAssessments));
            // The kind here is ElementLockByAnotherUser, whereas the factory's own update of a
            // changed entity reports EntityVersionConflict.
            Assert.Equal(MultiUserExceptionKind.ElementLockByAnotherUser, conflict.Kind);
            // The failure does not close the conversation: it is marked MUST_POSSIBLY_ABORT, and
            // CheckConversationState hands back the very exception thrown above.
            Assert.Equal(RiaConversationState.MUST_POSSIBLY_ABORT, service.CheckConversationState(sessionInfo, conversation, out failure));
            Assert.Same(conflict, failure);
            service.RollbackConversation(sessionInfo, conversation);
            // After the rollback "Written" was never stored, and the other user's name remains.
            Assert.Equal("renamed meanwhile", Stored.Name(item));
        }
    }
}

/*
 * Exercises RiaSession directly. It covers how an open session is registered by its platform
 * session id and by thread, and how disposing it drops that registration and commits pending work.
 * It also covers how a before-commit handler can veto a commit, and how modified entities are
 * reported across two transactions of one session. Stored reads back separately to show what
 * reached the database.
 */
namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// Tests sharing the "persistence" collection run one after another in xUnit, so they never use
    /// the database at the same time.
    /// </summary>
    [Collection("persistence")]
    public class RiaSessionTests
    {
        [DatabaseFact]
        public void ASessionIsFoundByItsPlatformSessionUntilDisposed_WhichCommitsAnOpenTransaction()
        {
            var session = new RiaSession(new SessionInfo());
            session.BeginTransaction();
            var element = new IElement { Name = "kept" };
            session.Save(element);
            // The platform session's id is the key both static lookups use.
            var id = session.PlatformSpecificSession.GetSessionId();

            RiaSession found;
            Assert.True(RiaSession.TryGetRiaSession(id, out found));
            Assert.Same(session, found);
            // The session is also listed under the managed id of the thread that created it.
            Assert.Contains(id, RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId));

            // Disposed with the transaction still open; the last assertion shows it was committed
            // rather than rolled back.
            session.Dispose();

            Assert.False(RiaSession.TryGetRiaSession(id, out found));
            Assert.DoesNotContain(id, RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId));
            Assert.Equal("kept", Stored.Name(element.Id));
        }

        [DatabaseFact]
        public void AFailingBeforeCommitHandlerStopsTheCommit()
        {
            long id;
            using (var session = new RiaSession(new SessionInfo()))
            {
                bool afterCommit = false;
                session.BeginTransaction();
                var element = new IElement { Name = "vetoed" };
                session.Save(element);
                id = element.Id;
                // A throwing before-commit handler aborts the commit: the exception reaches the
                // caller and the after-commit handler never runs.
                session.BeforeTransactionCommitEvent += (s, e) => { throw new InvalidOperationException("veto"); };
                session.AfterTransactionCommitEvent += (s, e) => afterCommit = true;

                Assert.Throws<InvalidOperationException>(() => session.Commit());
                Assert.False(afterCommit);
                // Rolled back before disposal, which would otherwise commit the open transaction;
                // afterwards the element's id finds no stored name.
                session.Rollback();
            }
            Assert.Null(Stored.Name(id));
        }

        [DatabaseFact]
        public void AnElementInsertedInOneTransactionAndRenamedInTheNextIsReportedAsInsertedOnly()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var element = new IElement { Name = "first" };
                session.Save(element);
                session.Commit();

                session.BeginTransaction();
                element.Name = "second";
                // Flush sends the rename before the modified ids are gathered.
                session.Flush();
                var inserted = new List<EntityId>();
                var updated = new List<EntityId>();
                // Fills the inserted and updated lists and returns all modified ids. An element
                // inserted earlier in this session counts as inserted only, though this
                // transaction renamed it, and appears once in the result.
                var modified = session.GetModifiedEntityIds(inserted, updated, new List<EntityId>());

                Assert.Contains(inserted, id => id.Id == element.Id.ToString());
                Assert.DoesNotContain(updated, id => id.Id == element.Id.ToString());
                Assert.Single(modified, id => id.Id == element.Id.ToString());
                session.Commit();
            }
        }
    }
}

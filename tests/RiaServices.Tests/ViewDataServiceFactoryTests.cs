/*
 * Tests the writing side of the view data service factory. An update built from stale view data is
 * refused, while a freshly read one goes through. Saving an owned list keeps the owned elements
 * the client sent and deletes those it left out. The Also extension lets a view data be read and
 * changed in one expression.
 */
namespace RiaServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// The factory writing view data through the full-text search's item service (368), which sets
    /// an element's state.
    /// </summary>
    [Collection("persistence")]
    public class ViewDataServiceFactoryTests
    {
        [DatabaseFact]
        public void AnUpdateOfAnEntityChangedSinceItWasReadIsRefused()
        {
            long item = Stored.Element("old");
            var done = Stored.State("done");
            SearchItemViewData read;
            using (var session = new RiaSession(new SessionInfo()))
            {
                // Read in a session that is closed straight away, so this view data reflects the
                // element as it was before the rename below.
                read = ViewDataServiceFactory.QueryViewData<SearchItemViewData>(session, session.Get<IElement>(item), 0);
            }
            Stored.Rename(item, "changed meanwhile");
            read.CurrentStateId = done;

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The update is refused with EntityVersionConflict, and nothing of the stale view
                // data is written, as the unchanged name shows.
                var conflict = Assert.Throws<MultiUserException>(() => ViewDataServiceFactory.UpdateViewData(session, read));
                Assert.Equal(MultiUserExceptionKind.EntityVersionConflict, conflict.Kind);
                Assert.Equal("changed meanwhile", session.Get<IElement>(item).Name);

                // The same change, made on view data read inside this transaction, is accepted and
                // then committed.
                ViewDataServiceFactory.UpdateViewData(session, ViewDataServiceFactory.QueryViewData<SearchItemViewData>(session, session.Get<IElement>(item), 0).Also(v => v.CurrentStateId = done));
                session.Commit();
            }
            Assert.Equal("done", Stored.StateName(item));
        }

        [DatabaseFact]
        public void SavingAnOwnedListUpdatesKnownEntitiesAndDeletesTheMissing()
        {
            long owner = Stored.Element("owner");
            long a = Stored.Element("a", owner);
            long b = Stored.Element("b", owner);
            var done = Stored.State("done");
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var sent = new ViewDataCollection<SearchItemViewData>(new List<SearchItemViewData>
                {
                    ViewDataServiceFactory.QueryViewData<SearchItemViewData>(session, session.Get<IElement>(a), 0).Also(v => v.CurrentStateId = done),
                });
                var ownerEntity = session.Get<IElement>(owner);

                // The owner's OwnedElements are matched against the sent view data: a is known and
                // gets the new state, b was not sent and is deleted.
                ViewDataServiceFactory.SaveOwnedEntityList(session, ownerEntity, ownerEntity.OwnedElements, sent);
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                var owned = session.Get<IElement>(owner).OwnedElements;
                var kept = Assert.Single(owned);
                Assert.Equal(a, kept.Id);
                Assert.Equal("done", kept.CurrentState.Name);
                // b is gone entirely, not just detached from its owner.
                Assert.Null(session.Get<IElement>(b));
            }
        }
    }

    internal static class TestExtensions
    {
        /// <summary>
        /// Runs the action on the value and returns that same value, so a query result can be
        /// changed inline before it is passed on.
        /// </summary>
        public static T Also<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }
    }
}

namespace RiaServices.Tests
{
    using System;
    using System.Linq;
    using System.Threading;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>Stands for a generated wrapper: the extension hooks are registered on it.</summary>
    public class Widget
    {
        public static Action<RiaSession, Widget> SavedMethod;
        public static void AddSavedMethod(Action<RiaSession, Widget> savedMethod) { SavedMethod += savedMethod; }
        public static void AddValidationMethod(Func<RiaSession, Widget, string> validationMethod) { }
    }

    public class WidgetSaveExtension : EntityWrapperExtensionBase<Widget>
    {
        public static int Saves;
        public override EntityExtensionType GetExtensionType() { return EntityExtensionType.OnSave; }
        public override void OnSave(RiaSession session, Widget entity) { Saves++; }
    }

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
            var id = session.PlatformSpecificSession.GetSessionId();

            RiaSession found;
            Assert.True(RiaSession.TryGetRiaSession(id, out found));
            Assert.Same(session, found);
            Assert.Contains(id, RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId));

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
                session.BeforeTransactionCommitEvent += (s, e) => { throw new InvalidOperationException("veto"); };
                session.AfterTransactionCommitEvent += (s, e) => afterCommit = true;

                Assert.Throws<InvalidOperationException>(() => session.Commit());
                Assert.False(afterCommit);
                session.Rollback();
            }
            Assert.Null(Stored.Name(id));
        }

        [DatabaseFact]
        public void ExtensionHooksRunUnlessTheSessionSkipsNotifications()
        {
            // The NHibernate service registered the extension on the wrapper when it connected.
            using (var session = new RiaSession(new SessionInfo()))
            {
                int before = WidgetSaveExtension.Saves;
                Widget.SavedMethod(session, new Widget());
                Assert.Equal(before + 1, WidgetSaveExtension.Saves);

                session.Mode |= RiaSessionMode.SkipNotifications;
                Widget.SavedMethod(session, new Widget());
                Assert.Equal(before + 1, WidgetSaveExtension.Saves);
            }
        }
    }
}

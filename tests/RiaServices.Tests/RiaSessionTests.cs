namespace RiaServices.Tests
{
    using System;
    using System.Linq;
    using System.Threading;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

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
        [Fact]
        public void ASessionIsFoundByItsPlatformSessionUntilDisposed_WhichCommitsAnOpenTransaction()
        {
            var session = new RiaSession(new SessionInfo());
            session.BeginTransaction();
            var id = session.PlatformSpecificSession.GetSessionId();

            RiaSession found;
            Assert.True(RiaSession.TryGetRiaSession(id, out found));
            Assert.Same(session, found);
            Assert.Contains(id, RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId));

            session.Dispose();

            Assert.False(RiaSession.TryGetRiaSession(id, out found));
            Assert.DoesNotContain(id, RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId));
            Assert.Equal(1, ((InMemorySession)session.PlatformSpecificSession).Commits);
        }

        [Fact]
        public void AFailingBeforeCommitHandlerStopsTheCommit()
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                bool afterCommit = false;
                session.BeginTransaction();
                session.BeforeTransactionCommitEvent += (s, e) => { throw new InvalidOperationException("veto"); };
                session.AfterTransactionCommitEvent += (s, e) => afterCommit = true;

                Assert.Throws<InvalidOperationException>(() => session.Commit());
                Assert.Equal(0, ((InMemorySession)session.PlatformSpecificSession).Commits);
                Assert.False(afterCommit);
                session.Rollback();
            }
        }

        [Fact]
        public void ExtensionHooksRunUnlessTheSessionSkipsNotifications()
        {
            new WidgetSaveExtension().SetExtensionDelegates();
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

/*
 * Checks entity rules. The validation hooks registered on IElement are tested, along with the
 * values OnSave fills in and how both ends of the activity–control flow link are kept in step. A
 * property value's plain text is tested too, and so are revision vetoes, which need an NHibernate
 * session but no running server. The validation hooks are registered through static methods, so
 * they outlive a single test unless they are removed in finally.
 */
namespace Entities.Tests
{
    using System;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using NHibernate;
    using NHibernate.Cfg;
    using NHibernate.Classic;
    using NHibernate.Dialect;
    using Xunit;

    public class EntityRulesTests
    {
        [Fact]
        public void ValidationHooksAreJoinedIntoOneFailure()
        {
            Func<IElement, ISession, string> first = (e, s) => "A";
            Func<IElement, ISession, string> second = (e, s) => "B";
            // Each hook returns a message for the element and session. Both hooks run when the
            // element is validated.
            IElement.AddValidationMethod(first);
            IElement.AddValidationMethod(second);
            try
            {
                var failure = Assert.Throws<ValidationFailure>(() => ((IValidatable)new IElement()).Validate());
                // The messages are joined with Environment.NewLine in the order the hooks were
                // added: "A" first, then "B".
                Assert.Equal("A" + System.Environment.NewLine + "B", failure.Message);
            }
            finally
            {
                IElement.RemoveValidationMethod(first);
                IElement.RemoveValidationMethod(second);
            }
        }

        [Fact]
        public void OnSaveFillsTypeNameIdsAndTimeStamp()
        {
            var flow = new ControlFlow();
            var before = DateTime.UtcNow;

            // Called with a null session, OnSave must still return NoVeto and set the values
            // checked below.
            Assert.Equal(LifecycleVeto.NoVeto, ((ILifecycle)flow).OnSave(null));

            Assert.Equal("ControlFlow", flow.EntityTypeName);
            Assert.NotEqual(Guid.Empty, flow.Uuid);
            Assert.Equal(flow.Uuid, flow.Cuid);
            // Compared with a UTC reading taken just before the call, so a local-time stamp could
            // fail in time zones ahead of UTC.
            Assert.True(flow.TimeStamp >= before);
        }

        [Fact]
        public void AddAndRemoveKeepBothEndsInStep()
        {
            var activity = new Activity();
            var flow = new ControlFlow();

            // Adding through the activity must also set the flow's SourceActivity, and removing
            // must clear it again.
            activity.AddItemToOutputControlFlows(flow);
            Assert.Same(activity, flow.SourceActivity);
            Assert.Contains(flow, activity.OutputControlFlows);

            activity.RemoveItemFromOutputControlFlows(flow);
            Assert.Null(flow.SourceActivity);
            Assert.DoesNotContain(flow, activity.OutputControlFlows);
        }

        [Fact]
        public void PlainValueAsStringIsItsOwnPlainText()
        {
            var property = new IProperty();

            // The second assignment replaces the first, and the plain text follows the latest
            // value.
            property.ValueAsString = "first";
            property.ValueAsString = "second";

            Assert.Equal("second", property.ValueAsStringAsPlainText);
        }

        [Fact]
        public void RevisionVetoesWritesOutsideARevisionSession()
        {
            var cfg = new Configuration();
            cfg.SetProperty(NHibernate.Cfg.Environment.Dialect, typeof(MsSql2008Dialect).AssemblyQualifiedName);
            cfg.SetProperty(NHibernate.Cfg.Environment.ConnectionString, "Server=none");
            // Turning off keyword lookup means building the factory does not connect to the server
            // named in the connection string.
            cfg.SetProperty(NHibernate.Cfg.Environment.Hbm2ddlKeyWords, "none");
            using (var factory = cfg.BuildSessionFactory())
            using (var session = factory.OpenSession())
            {
                ILifecycle revision = new EmployeePresenceEntryRevision();
                // The session is an ordinary one, not a revision session, so save, update and
                // delete are all vetoed.
                Assert.Equal(LifecycleVeto.Veto, revision.OnSave(session));
                Assert.Equal(LifecycleVeto.Veto, revision.OnUpdate(session));
                Assert.Equal(LifecycleVeto.Veto, revision.OnDelete(session));
            }
        }
    }
}

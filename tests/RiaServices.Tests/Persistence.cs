// The product's persistence under RiaSession and EntityService: NHibernate (304) on the test
// PostgreSQL with the entities' mappings, for the tests of the "persistence" collection.
namespace RiaServices.Tests
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    [CollectionDefinition("persistence")]
    public class PersistenceCollection : ICollectionFixture<PostgreSqlDatabase>
    {
    }

    internal static class Stored
    {
        /// <summary>An element saved in a session of its own (as by another user): its id.</summary>
        public static long Element(string name, long? ownerId = null)
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var element = new IElement { Name = name, Owner = ownerId == null ? null : session.Get<IElement>(ownerId.Value) };
                session.Save(element);
                session.Commit();
                return element.Id;
            }
        }

        /// <summary>A state saved in a session of its own: its id.</summary>
        public static EntityId State(string name)
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var state = new IState { Name = name };
                session.Save(state);
                session.Commit();
                return new EntityId(typeof(IState), state.Id.ToString(), 1);
            }
        }

        /// <summary>The name of the element's state as the database holds it.</summary>
        public static string StateName(long id)
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                return session.Get<IElement>(id).CurrentState?.Name;
            }
        }

        /// <summary>The element renamed in a session of its own, as by another user.</summary>
        public static void Rename(long id, string name)
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                session.Get<IElement>(id).Name = name;
                session.Commit();
            }
        }

        /// <summary>The element as the database holds it.</summary>
        public static string Name(long id)
        {
            using (var session = new RiaSession(new SessionInfo()))
            {
                var element = session.Get<IElement>(id);
                return element == null ? null : element.Name;
            }
        }

        public static EntityId Id(long id)
        {
            return new EntityId(typeof(IElement), id.ToString(), 1);
        }
    }
}

// Test helpers: an in-memory persistence layer under RiaSession and EntityService (the real one,
// part 304, needs a database). Entities are plain objects with a long Id and a Version.
namespace RiaServices.Tests
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    [Ixtevo.RiaFramework.RiaServices.AccessScope.GuaranteedAcceessKind(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.List)]
    public class Item
    {
        public long Id { get; set; }
        public long Version { get; set; }
        public string Name { get; set; }
        public List<Item> Children { get; } = new List<Item>();
    }

    public class InMemorySession : SessionBase
    {
        private readonly Guid _id = Guid.NewGuid();
        private bool _active, _committed, _rolledBack;

        public static readonly List<Item> Store = new List<Item>();
        public int Commits;

        public InMemorySession(RiaSession riaSession, bool readOnly) { }

        public override Guid GetSessionId() => _id;
        public override Guid SessionId => _id;
        public override void BeginTransaction(IsolationLevel isolationLevel) { _active = true; _committed = _rolledBack = false; }
        public override void Commit() { Commits++; _committed = true; _active = false; }
        public override void Rollback() { _rolledBack = true; _active = false; }
        public override void CloseTransaction() { if (_active) Commit(); }
        public override void Flush() { }
        public override void Clear() { }
        public override bool IsTransactionActive => _active;
        public override bool TransactionWasRolledBack => _rolledBack;
        public override bool TransactionWasCommitted => _committed;
        public override void Save(object obj) => SaveOrUpdate(obj);
        public override void Update(object obj) => SaveOrUpdate(obj);
        public override void SaveOrUpdate(object obj)
        {
            var item = (Item)obj;
            if (item.Id == 0) { item.Id = Store.Count == 0 ? 1 : Store.Max(i => i.Id) + 1; }
            if (!Store.Contains(item)) { Store.Add(item); }
        }
        public override void Delete(object obj) => Store.Remove((Item)obj);
        public override T Get<T>(object id) => Store.Where(i => i.Id == (long)id).Cast<T>().FirstOrDefault();
        public override void Reconnect() { }
        public override bool LocksDB => false;
        protected override bool RequestDbLock() => false;
        protected override void ReleaseDbLock() { }
        protected override void DisposeManagedResources() { }
        protected override void DisposeUnmanagedResources() { }
    }

    public class InMemoryEntityService : EntityServiceBase
    {
        public override void Init() { }
        public override string GetConnectionString() => "memory";
        public override void ReconnectToDataBase() { }
        public override void ConnectToDataBase(IDictionary<string, string> properties) { }
        public override IEnumerable<Type> GetKnownEntityTypes() => new[] { typeof(Item) };
        public override bool TryGetKnownEntityTypeByFullName(string fullTypeName, out Type entityType)
        {
            entityType = fullTypeName == typeof(Item).FullName ? typeof(Item) : null;
            return entityType != null;
        }
        public override bool TryGetRelatedRevisionTypeByEntityFullName(string fullTypeName, out Type entityRevisionType) { entityRevisionType = null; return false; }
        public override EntityId GetEntityId(object entityOrWrapper) => GetEntityId(null, entityOrWrapper);
        public override EntityId GetEntityId(RiaSession riaSession, object entityOrWrapper)
        {
            EntityId id;
            if (!TryGetEntityId(riaSession, entityOrWrapper, out id)) { throw new ArgumentException("not an entity"); }
            return id;
        }
        public override bool TryGetEntityId(object entityOrWrapper, out EntityId entityId) => TryGetEntityId(null, entityOrWrapper, out entityId);
        public override bool TryGetEntityId(RiaSession riaSession, object entityOrWrapper, out EntityId entityId)
        {
            var item = entityOrWrapper as Item;
            entityId = item == null ? null : new EntityId(typeof(Item), item.Id.ToString(), item.Version);
            return entityId != null;
        }
        public override string GetEntityTypeId(RiaSession riaSession, object entityOrWrapper) => entityOrWrapper.GetType().FullName;
        public override long GetEntityVersion(object entityOrWrapper) => ((Item)entityOrWrapper).Version;
        public override T QueryEntity<T>(RiaSession session, EntityId entityId) => QueryEntity(session, entityId) as T;
        public override T QueryEntity<T>(RiaSession session, long id) => InMemorySession.Store.FirstOrDefault(i => i.Id == id) as T;
        public override T QueryEntity<T>(RiaSession session, long id, long contextRevisionPointId) => QueryEntity<T>(session, id);
        public override object QueryEntity(RiaSession session, EntityId entityId) => InMemorySession.Store.FirstOrDefault(i => i.Id.ToString() == entityId.Id);
        public override object ToMostInheritedEntityOrWrapperType(RiaSession session, object entityOrWrapper) => entityOrWrapper;
        public override object UnproxyEntity(RiaSession session, object entity) => entity;
        public override long CountEntityCollection(RiaSession session, IEnumerable collection) => collection.Cast<object>().LongCount();
        public override void AddModifiedEntities(RiaSession session, params EntityId[] entityIds) { }
        public override IEnumerable<EntityId> GetUpdatedEntityIds(RiaSession session) => new List<EntityId>();
        public override List<EntityId> GetModifiedEntityIds(RiaSession session, IList<EntityId> insertedEntities, IList<EntityId> updatedEntities, IList<EntityId> deletedEntities) => new List<EntityId>();
        public override IList ExecuteSqlQuery(RiaSession session, object query) => new ArrayList();
    }
}

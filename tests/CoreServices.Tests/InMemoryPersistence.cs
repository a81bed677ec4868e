// Test helpers: a persistence session and an entity service without a database (the real ones,
// part 304, need one). Entities are plain Tasks with a long Id and a Version.
namespace CoreServices.Tests
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class Task
    {
        public long Id { get; set; }
        public long Version { get; set; }
        public string Title { get; set; }
        public long? Count { get; set; }
        public double? Amount { get; set; }
        public bool? Done { get; set; }
        public DateTime? Due { get; set; }
    }

    public class NoPersistenceSession : SessionBase
    {
        private readonly Guid _id = Guid.NewGuid();

        public NoPersistenceSession(RiaSession riaSession, bool readOnly) { }

        public override Guid GetSessionId() => _id;
        public override Guid SessionId => _id;
        public override void BeginTransaction(IsolationLevel isolationLevel) { }
        public override void Commit() { }
        public override void Rollback() { }
        public override void CloseTransaction() { }
        public override void Flush() { }
        public override void Clear() { }
        public override bool IsTransactionActive => false;
        public override bool TransactionWasRolledBack => false;
        public override bool TransactionWasCommitted => false;
        public override void Save(object obj) { }
        public override void Update(object obj) { }
        public override void SaveOrUpdate(object obj) { }
        public override void Delete(object obj) { }
        public override T Get<T>(object id) => default(T);
        public override void Reconnect() { }
        public override bool LocksDB => false;
        protected override bool RequestDbLock() => false;
        protected override void ReleaseDbLock() { }
        protected override void DisposeManagedResources() { }
        protected override void DisposeUnmanagedResources() { }
    }

    public class InMemoryEntityService : EntityServiceBase
    {
        public static readonly List<Task> Store = new List<Task>();

        public override void Init() { }
        public override string GetConnectionString() => "memory";
        public override void ReconnectToDataBase() { }
        public override void ConnectToDataBase(IDictionary<string, string> properties) { }
        public override IEnumerable<Type> GetKnownEntityTypes() => new[] { typeof(Task) };
        public override bool TryGetKnownEntityTypeByFullName(string fullTypeName, out Type entityType)
        {
            entityType = fullTypeName == typeof(Task).FullName ? typeof(Task) : null;
            return entityType != null;
        }
        public override bool TryGetRelatedRevisionTypeByEntityFullName(string fullTypeName, out Type entityRevisionType) { entityRevisionType = null; return false; }
        public override EntityId GetEntityId(object entityOrWrapper) => GetEntityId(null, entityOrWrapper);
        public override EntityId GetEntityId(RiaSession riaSession, object entityOrWrapper)
        {
            EntityId id;
            return TryGetEntityId(riaSession, entityOrWrapper, out id) ? id : null;
        }
        public override bool TryGetEntityId(object entityOrWrapper, out EntityId entityId) => TryGetEntityId(null, entityOrWrapper, out entityId);
        public override bool TryGetEntityId(RiaSession riaSession, object entityOrWrapper, out EntityId entityId)
        {
            var task = entityOrWrapper as Task;
            entityId = task == null ? null : new EntityId(typeof(Task), task.Id.ToString(), task.Version);
            return entityId != null;
        }
        public override string GetEntityTypeId(RiaSession riaSession, object entityOrWrapper) => entityOrWrapper.GetType().FullName;
        public override long GetEntityVersion(object entityOrWrapper) => ((Task)entityOrWrapper).Version;
        public override T QueryEntity<T>(RiaSession session, EntityId entityId) => QueryEntity(session, entityId) as T;
        public override T QueryEntity<T>(RiaSession session, long id) => Store.FirstOrDefault(t => t.Id == id) as T;
        public override T QueryEntity<T>(RiaSession session, long id, long contextRevisionPointId) => QueryEntity<T>(session, id);
        public override object QueryEntity(RiaSession session, EntityId entityId) => entityId == null ? null : Store.FirstOrDefault(t => t.Id.ToString() == entityId.Id);
        public override object ToMostInheritedEntityOrWrapperType(RiaSession session, object entityOrWrapper) => entityOrWrapper;
        public override object UnproxyEntity(RiaSession session, object entity) => entity;
        public override long CountEntityCollection(RiaSession session, IEnumerable collection) => collection.Cast<object>().LongCount();
        public override void AddModifiedEntities(RiaSession session, params EntityId[] entityIds) { }
        public override IEnumerable<EntityId> GetUpdatedEntityIds(RiaSession session) => new List<EntityId>();
        public override List<EntityId> GetModifiedEntityIds(RiaSession session, IList<EntityId> insertedEntities, IList<EntityId> updatedEntities, IList<EntityId> deletedEntities) => new List<EntityId>();
        public override IList ExecuteSqlQuery(RiaSession session, object query) => new ArrayList();
    }
}

/*
 * Declares what a persistence implementation must supply: connection handling, entity and revision
 * type lookup by full name, entity ids and versions, queries, tracking of modified entities, and
 * raw queries. It also gives every implementation shared helpers that map between raw entities and
 * their generated wrapper types. All of these helpers look a wrapper type up by its full name in
 * the EntityWrapperInformation registry. When a name is not registered there, the Try helpers
 * return false and GetEntityWrapper hands back the object unchanged. A derived class reports a
 * finished connection through the protected event helper.
 */
namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;

    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The persistence layer's entity service behind <see cref="EntityService"/>: ids, versions,
    /// queries and the connection. One implementation is found among the application's assemblies
    /// and initialized by <see cref="EntityService"/>. The wrapper helpers here are shared by all
    /// implementations.
    /// </summary>
    public abstract class EntityServiceBase
    {
        public abstract void Init();

        public abstract string GetConnectionString();

        public abstract void ReconnectToDataBase();

        public abstract void ConnectToDataBase(IDictionary<string, string> properties);

        public abstract IEnumerable<Type> GetKnownEntityTypes();

        public abstract bool TryGetKnownEntityTypeByFullName(string fullTypeName, out Type entityType);

        public abstract bool TryGetRelatedRevisionTypeByEntityFullName(string fullTypeName, out Type entityRevisionType);

        public abstract EntityId GetEntityId(object entityOrWrapper);

        public abstract EntityId GetEntityId(RiaSession riaSession, object entityOrWrapper);

        public abstract bool TryGetEntityId(object entityOrWrapper, out EntityId entityId);

        public abstract bool TryGetEntityId(RiaSession riaSession, object entityOrWrapper, out EntityId entityId);

        public abstract string GetEntityTypeId(RiaSession riaSession, object entityOrWrapper);

        public abstract long GetEntityVersion(object entityOrWrapper);

        public abstract TEntityOrWrapperType QueryEntity<TEntityOrWrapperType>(RiaSession session, EntityId entityId) where TEntityOrWrapperType : class;

        public abstract TEntityOrWrapperType QueryEntity<TEntityOrWrapperType>(RiaSession session, long id) where TEntityOrWrapperType : class;

        public abstract TEntityOrWrapperType QueryEntity<TEntityOrWrapperType>(RiaSession session, long id, long contextRevisionPointId) where TEntityOrWrapperType : class;

        public abstract object QueryEntity(RiaSession session, EntityId entityId);

        public abstract object ToMostInheritedEntityOrWrapperType(RiaSession session, object entityOrWrapper);

        public abstract object UnproxyEntity(RiaSession session, object entity);

        public abstract long CountEntityCollection(RiaSession session, IEnumerable collection);

        public abstract void AddModifiedEntities(RiaSession session, params EntityId[] entityIds);

        public abstract IEnumerable<EntityId> GetUpdatedEntityIds(RiaSession session);

        /// <summary>
        /// Fills the three lists with the ids the session inserted, updated and deleted and
        /// returns them all.
        /// </summary>
        public abstract List<EntityId> GetModifiedEntityIds(RiaSession session, IList<EntityId> insertedEntities, IList<EntityId> updatedEntities, IList<EntityId> deletedEntities);

        public abstract IList ExecuteSqlQuery(RiaSession session, object query);

        /// <summary>
        /// Tells the listeners of <see cref="EntityService.ConnectedToDataBase"/> that the
        /// implementation is connected.
        /// </summary>
        protected void ThrowConnectedToDataBaseEvent()
        {
            // The event is declared on EntityService, so in C# only that class can raise it; this
            // instance is handed over as the argument.
            EntityService.RaiseConnectedToDataBase(this);
        }

        #region wrapper helpers

        public static bool TryGetEntityWrapperTypeInformation(string wrapperTypeFullName, out EntityWrapperInformation entityWrapperInformation)
        {
            return EntityWrapperInformation.TryGet(wrapperTypeFullName, out entityWrapperInformation);
        }

        protected static bool IsKnownEntityWrapperType(string typeFullName)
        {
            EntityWrapperInformation information;
            // Only whether the name is registered matters here; the looked-up information is
            // discarded.
            return EntityWrapperInformation.TryGet(typeFullName, out information);
        }

        /// <summary>
        /// For a wrapper (an object of a known wrapper type) the entity it wraps.
        /// </summary>
        protected static bool TryGetWrapperEntityInstance(object entityOrWrapper, string typeFullName, out object entityInstance)
        {
            entityInstance = null;
            var wrapper = entityOrWrapper as IDomainEntityWrapper;
            // Both checks must pass: the object has to expose GetInstance, and the name passed in
            // has to be a registered wrapper type. That name is not compared with the object's own
            // runtime type.
            if (wrapper == null || !IsKnownEntityWrapperType(typeFullName))
            {
                return false;
            }
            entityInstance = wrapper.GetInstance();
            return true;
        }

        /// <summary>
        /// For an entity that carries the subtype name of a known wrapper (its SubtypeName), that
        /// wrapper's type name.
        /// </summary>
        protected static bool TryGetWrapperTypeFromEntityInstance(object entity, out string wrapperTypeFullName)
        {
            wrapperTypeFullName = null;
            // Wrappers are rejected, because this reads the subtype name stored on a raw entity,
            // not on a wrapper.
            if (entity == null || entity is IDomainEntityWrapper)
            {
                return false;
            }
            // The property is found by reflection, so any entity class with a public instance
            // string SubtypeName property qualifies; for any other class this returns false.
            PropertyInfo subtypeNameProperty = entity.GetType().GetProperty("SubtypeName", BindingFlags.Public | BindingFlags.Instance);
            if (subtypeNameProperty == null || subtypeNameProperty.PropertyType != typeof(string))
            {
                return false;
            }
            var subtypeName = (string)subtypeNameProperty.GetValue(entity, null);
            // A subtype name that is not registered as a wrapper type yields false, and the out
            // value stays null.
            if (!IsKnownEntityWrapperType(subtypeName))
            {
                return false;
            }
            wrapperTypeFullName = subtypeName;
            return true;
        }

        /// <summary>
        /// The entity wrapped in the given wrapper type; a wrapper passed in is unwrapped first.
        /// </summary>
        protected static object GetEntityWrapper(RiaSession session, object entityOrWrapper, string wrapperTypeFullName)
        {
            EntityWrapperInformation information;
            // An unknown wrapper type name returns the object as given, wrapper or raw entity, so
            // a caller may pass a plain entity type name without harm.
            if (entityOrWrapper == null || !EntityWrapperInformation.TryGet(wrapperTypeFullName, out information))
            {
                return entityOrWrapper;
            }
            // An object that already is the requested wrapper type, or a subclass of it, is
            // returned as is, and no new wrapper is built.
            if (information.WrapperType.IsInstanceOfType(entityOrWrapper))
            {
                return entityOrWrapper;
            }
            // A wrapper of another type is unwrapped first, so the new wrapper always holds the
            // underlying entity rather than a wrapper. Example: asking for wrapper type B while
            // holding a wrapper A wraps A's instance in a new B.
            object entity = entityOrWrapper is IDomainEntityWrapper ? ((IDomainEntityWrapper)entityOrWrapper).GetInstance() : entityOrWrapper;
            // A wrapper type without a (RiaSession, entity) constructor cannot be built here, and
            // this path throws instead of falling back.
            if (information.ConstructorForExistingEntityWrapper == null)
            {
                throw new InvalidOperationException(string.Format("The wrapper type {0} has no constructor (RiaSession, {1}).", wrapperTypeFullName, information.EntityTypeFullName));
            }
            // Every call that reaches this line creates a new wrapper object; the argument order
            // follows that constructor's signature.
            return information.ConstructorForExistingEntityWrapper.Invoke(new[] { session, entity });
        }

        #endregion
    }
}

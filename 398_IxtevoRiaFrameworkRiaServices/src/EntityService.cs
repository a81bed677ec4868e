/*
 * Static gateway through which the server reaches entities: connection handling, ids and versions,
 * queries, modified-entity tracking and wrapper types. Most calls go straight to one
 * EntityServiceBase, created lazily under a lock from the first discovered implementation with a
 * public parameterless constructor and initialized before its first use. Wrapper lookups go to
 * EntityWrapperInformation instead, and wrapper extension methods are scanned once from
 * KnownTypes.ExportedTypes and cached. RaiseConnectedToDataBase, internal to the assembly, fires
 * ConnectedToDataBase with the implementation as sender.
 */
namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaViewData;

    using log4net;

    /// <summary>
    /// The entry to the entities for the whole server: ids, versions, queries and wrappers. It
    /// hands on to the one <see cref="EntityServiceBase"/> implementation found among the
    /// application's assemblies, which is created and initialized (connected) on first use.
    /// </summary>
    public static class EntityService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(EntityService));

        /// <summary>
        /// Guards the creation of _instance; every Instance read takes it, even after creation.
        /// </summary>
        private static readonly object _lock = new object();

        private static EntityServiceBase _instance;

        /// <summary>
        /// Lazy with default thread safety runs ReadWrapperExtensions once, on the first
        /// GetKnownEntityWrapperExtensions call, and every caller gets the same dictionary.
        /// </summary>
        private static readonly Lazy<Dictionary<string, List<MethodInfo>>> _wrapperExtensions =
            new Lazy<Dictionary<string, List<MethodInfo>>>(ReadWrapperExtensions);

        /// <summary>
        /// Raised each time the implementation has connected to the database.
        /// </summary>
        public static event EventHandler ConnectedToDataBase;

        /// <summary>
        /// Internal, so callers outside the assembly reach the implementation only through the
        /// static members below.
        /// </summary>
        internal static EntityServiceBase Instance
        {
            get
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        // The first type, in the order KnownTypes returns them, that has a public
                        // parameterless constructor is used; any further implementations are
                        // ignored.
                        var implementationType = KnownTypes.GetImplementations(typeof(EntityServiceBase))
                            .FirstOrDefault(t => t.GetConstructor(Type.EmptyTypes) != null);
                        if (implementationType == null)
                        {
                            throw new InvalidOperationException("No entity service implementation (EntityServiceBase) found.");
                        }
                        var instance = (EntityServiceBase)Activator.CreateInstance(implementationType);
                        // _instance is set before Init runs. The lock is reentrant, so if Init
                        // reaches EntityService again on the same thread it gets this instance
                        // rather than creating a second one. If Init throws, the exception reaches
                        // the caller, and later reads return the instance without running Init
                        // again.
                        _instance = instance;
                        _logger.InfoFormat("Entity service: {0}", implementationType.FullName);
                        instance.Init();
                    }
                    return _instance;
                }
            }
        }

        internal static void RaiseConnectedToDataBase(EntityServiceBase sender)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a call on null.
            var handler = ConnectedToDataBase;
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }

        #region connection

        public static string GetConnectionString()
        {
            // Like every forwarding member below, the first call creates and initializes the
            // implementation, so even this plain read can throw InvalidOperationException when no
            // implementation is found.
            return Instance.GetConnectionString();
        }

        public static void ReconnectToDataBase()
        {
            Instance.ReconnectToDataBase();
        }

        #endregion

        #region ids and versions

        public static EntityId GetEntityId(RiaSession session, object entityOrWrapper)
        {
            return Instance.GetEntityId(session, entityOrWrapper);
        }

        /// <summary>
        /// Without a session the access rights are taken from the session of the current thread.
        /// </summary>
        public static EntityId GetEntityId(object entityOrWrapper)
        {
            return Instance.GetEntityId(entityOrWrapper);
        }

        public static bool TryGetEntityId(RiaSession session, object entityOrWrapper, out EntityId entityId)
        {
            return Instance.TryGetEntityId(session, entityOrWrapper, out entityId);
        }

        public static long GetEntityVersion(object entityOrWrapper)
        {
            return Instance.GetEntityVersion(entityOrWrapper);
        }

        #endregion

        #region queries

        public static T QueryEntity<T>(RiaSession session, EntityId entityId) where T : class
        {
            return Instance.QueryEntity<T>(session, entityId);
        }

        public static T QueryEntity<T>(RiaSession session, long id) where T : class
        {
            return Instance.QueryEntity<T>(session, id);
        }

        public static T QueryEntity<T>(RiaSession session, long id, long contextRevisionPointId) where T : class
        {
            return Instance.QueryEntity<T>(session, id, contextRevisionPointId);
        }

        public static object QueryEntity(RiaSession session, EntityId entityId)
        {
            return Instance.QueryEntity(session, entityId);
        }

        public static T UnproxyEntity<T>(RiaSession session, object entity) where T : class
        {
            // A direct cast: an unproxied object of another type throws InvalidCastException
            // rather than giving null.
            return (T)Instance.UnproxyEntity(session, entity);
        }

        public static object UnproxyEntity(RiaSession session, object entity)
        {
            return Instance.UnproxyEntity(session, entity);
        }

        public static object ToMostInheritedEntityOrWrapperType(RiaSession session, object entityOrWrapper)
        {
            return Instance.ToMostInheritedEntityOrWrapperType(session, entityOrWrapper);
        }

        public static IList ExecuteSQLQuery(RiaSession session, object query)
        {
            return Instance.ExecuteSqlQuery(session, query);
        }

        #endregion

        #region modified entities

        public static void AddModifiedEntities(RiaSession session, params EntityId[] entityIds)
        {
            Instance.AddModifiedEntities(session, entityIds);
        }

        /// <summary>
        /// All ids the session inserted, updated or deleted.
        /// </summary>
        public static List<EntityId> GetModifiedEntityIds(RiaSession session)
        {
            // Three fresh lists are passed and not kept, so only the returned list reaches the
            // caller.
            return Instance.GetModifiedEntityIds(session, new List<EntityId>(), new List<EntityId>(), new List<EntityId>());
        }

        public static List<EntityId> GetModifiedEntityIds(RiaSession session, IList<EntityId> insertedEntities, IList<EntityId> updatedEntities, IList<EntityId> deletedEntities)
        {
            return Instance.GetModifiedEntityIds(session, insertedEntities, updatedEntities, deletedEntities);
        }

        #endregion

        #region wrappers

        /// <summary>
        /// The wrapper of the given subtype over an existing entity; null when the entity is null.
        /// </summary>
        public static IDomainEntityWrapper GetWrapperInstance(RiaSession session, string subTypeName, object instance)
        {
            EntityWrapperInformation information;
            // The subtype is checked first, so an unknown name throws even when the instance is
            // null.
            if (!EntityWrapperInformation.TryGet(subTypeName, out information))
            {
                throw new ArgumentException(string.Format("'{0}' is not a known entity wrapper type.", subTypeName), "subTypeName");
            }
            if (instance == null)
            {
                return null;
            }
            // An object that already is of the wrapper type is returned as it is, without a new
            // wrapper.
            if (information.WrapperType.IsInstanceOfType(instance))
            {
                return (IDomainEntityWrapper)instance;
            }
            // Any other wrapper is unwrapped through GetInstance first, so the constructor is
            // given the underlying object rather than the foreign wrapper.
            return (IDomainEntityWrapper)information.ConstructorForExistingEntityWrapper.Invoke(new[] { session, instance is IDomainEntityWrapper ? ((IDomainEntityWrapper)instance).GetInstance() : instance });
        }

        /// <summary>
        /// A new entity of the given subtype with its wrapper.
        /// </summary>
        public static IDomainEntityWrapper GetWrapperInstance(RiaSession session, string subTypeName)
        {
            EntityWrapperInformation information;
            // An unknown name and a type lacking the session-only constructor both give the same
            // ArgumentException.
            if (!EntityWrapperInformation.TryGet(subTypeName, out information) || information.ConstructorForNewEntityWrapper == null)
            {
                throw new ArgumentException(string.Format("'{0}' is not a known entity wrapper type with a constructor (RiaSession).", subTypeName), "subTypeName");
            }
            return (IDomainEntityWrapper)information.ConstructorForNewEntityWrapper.Invoke(new object[] { session });
        }

        public static IEnumerable<Type> GetKnownEntityWrapperTypes()
        {
            // ToList materializes the sequence, so the caller receives a list built at call time.
            return EntityWrapperInformation.All.Select(i => i.WrapperType).ToList();
        }

        public static IEnumerable<Type> GetKnownEntityTypes()
        {
            return Instance.GetKnownEntityTypes();
        }

        public static IEnumerable<Type> GetKnownEntityAndEntityWrapperTypes()
        {
            // Entity types come first, then wrapper types; duplicates are not removed.
            return GetKnownEntityTypes().Concat(GetKnownEntityWrapperTypes()).ToList();
        }

        /// <summary>
        /// The extension methods of each wrapper type (by its full name): the public static methods
        /// of the classes marked with <see cref="EntityWrapperExtensionAttribute"/> for it.
        /// </summary>
        public static IDictionary<string, List<MethodInfo>> GetKnownEntityWrapperExtensions()
        {
            return _wrapperExtensions.Value;
        }

        public static bool TryGetKnownEntityWrapperTypeByFullName(string fullTypeName, out Type wrapperType)
        {
            EntityWrapperInformation information;
            // On a miss the out value is null, and the result is true only when the type is
            // non-null.
            wrapperType = EntityWrapperInformation.TryGet(fullTypeName, out information) ? information.WrapperType : null;
            return wrapperType != null;
        }

        public static bool IsKnownWrapperType(string fullTypeName)
        {
            Type wrapperType;
            return TryGetKnownEntityWrapperTypeByFullName(fullTypeName, out wrapperType);
        }

        public static bool TryGetKnownEntityTypeByFullName(string fullTypeName, out Type entityType)
        {
            return Instance.TryGetKnownEntityTypeByFullName(fullTypeName, out entityType);
        }

        public static bool TryGetRelatedRevisionTypeByEntityFullName(string fullTypeName, out Type entityRevisionType)
        {
            return Instance.TryGetRelatedRevisionTypeByEntityFullName(fullTypeName, out entityRevisionType);
        }

        /// <summary>
        /// A wrapper type by its name, else an entity type.
        /// </summary>
        public static bool TryGetKnownEntityOrEntityWrapperTypeByFullName(string fullTypeName, out Type type)
        {
            // || stops at the first hit; on a wrapper miss the out value is null and is then
            // overwritten by the entity lookup.
            return TryGetKnownEntityWrapperTypeByFullName(fullTypeName, out type) || TryGetKnownEntityTypeByFullName(fullTypeName, out type);
        }

        /// <summary>
        /// The topmost base class of the type that is itself a known entity type (the type ids of
        /// entity ids name it); the type itself when none of its bases is known.
        /// </summary>
        public static Type GetTopMostSuperType(Type entityType)
        {
            // The known set is rebuilt on every call from GetKnownEntityTypes.
            var known = new HashSet<Type>(GetKnownEntityTypes());
            Type topMost = entityType;
            // The walk goes from the type up to object, and every known type overwrites topMost,
            // so the last one met is the highest. Example: with C : B : A and only A and C known,
            // the result for C is A. Interfaces are not considered.
            for (Type t = entityType; t != null && t != typeof(object); t = t.BaseType)
            {
                if (known.Contains(t))
                {
                    topMost = t;
                }
            }
            return topMost;
        }

        private static Dictionary<string, List<MethodInfo>> ReadWrapperExtensions()
        {
            var extensions = new Dictionary<string, List<MethodInfo>>();
            // Only classes are scanned, and inherit is false, so an attribute on a base class does
            // not make its subclasses extensions.
            foreach (var type in KnownTypes.ExportedTypes.Where(t => t.IsClass))
            {
                foreach (EntityWrapperExtensionAttribute attribute in type.GetCustomAttributes(typeof(EntityWrapperExtensionAttribute), false))
                {
                    if (attribute.WrapperType == null)
                    {
                        continue;
                    }
                    List<MethodInfo> methods;
                    // Keyed by the wrapper's full name; several extension classes for one wrapper
                    // append to the same list.
                    if (!extensions.TryGetValue(attribute.WrapperType.FullName, out methods))
                    {
                        methods = new List<MethodInfo>();
                        extensions.Add(attribute.WrapperType.FullName, methods);
                    }
                    // Only public static methods declared by the class itself are taken, in the
                    // order reflection returns them.
                    methods.AddRange(type.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.DeclaringType == type));
                }
            }
            return extensions;
        }

        #endregion
    }
}

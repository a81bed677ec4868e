using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServices.Properties;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Collection;
using NHibernate.Engine;
using NHibernate.Event;
using NHibernate.Proxy;
using log4net;
using Configuration = NHibernate.Cfg.Configuration;
using NHibernate.Metadata;

namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    /// <summary>
    /// NHibernate entity service
    /// </summary>
    public class NHibernateEntityService : EntityServiceBase
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(NHibernateEntityService));
        /// <summary>
        /// The _known entity types lock object
        /// </summary>
        private static readonly object _knownEntityTypesLockObject = new object();
        /// <summary>
        /// The _known entity types
        /// </summary>
        private static Dictionary<string, Type> _knownEntityTypes;
        /// <summary>
        /// The _known revision types by entity full name
        /// </summary>
        private static Dictionary<string, Type> _knownRevisionTypesByEntityFullName;
        /// <summary>
        /// The _database checks
        /// </summary>
        private static IEnumerable<TypeInfo> _databaseChecks;
        /// <summary>
        /// The session factory
        /// </summary>
        private static ISessionFactoryImplementor _sessionFactoryImplementor;
        /// <summary>
        /// The _lock event listener
        /// </summary>
        private static LockEventListener _lockEventListener;

        /// <summary>
        /// The _retry connect to database lock object
        /// </summary>
        private static readonly object _retryConnectToDatabaseLockObject = new object();
        /// <summary>
        /// The _retry connect to database timer
        /// </summary>
        private static System.Threading.Timer _retryConnectToDatabaseTimer;
        /// <summary>
        /// The _connect retries left
        /// </summary>
        private static int _connectRetriesLeft = 5;
        /// <summary>
        /// The _connect to database lock object
        /// </summary>
        private static readonly object _connectToDatabaseLockObject = new object();

        /// <summary>
        /// The _assembly with component infos
        /// </summary>
        private static List<AssemblyWithComponentInfo> _assemblyWithComponentInfos;

        /// <summary>
        /// Initializes the <see cref="NHibernateEntityService" /> class.
        /// </summary>
        static NHibernateEntityService()
        {
            // Errors are only logged so the type still loads; with no assemblies read,
            // ConnectToDataBase later throws "There are no entity types loaded."
            try
            {
                ReadAssemblyWithComponentInfos();
                SetEntityExtensionMethods();
            }
            catch (Exception e)
            {
                _logger.Error("Failed to setup NHibernateEntityService. No entities found.", e);
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Init()
        {
            lock (_connectToDatabaseLockObject)
            {
                // A connected factory makes Init a no-op; taking the connect lock keeps Init from
                // racing ReconnectToDataBase and the retry timer.
                if (_sessionFactoryImplementor == null)
                {
                    // If we couldn't connect: We need to start the timer. That will try to connect as soon as the DB is reachable.
                    if (!TryConnectToDataBase(null))
                    {
                        _logger.Info("Starting timer to retry to connect to database.");
                        // The timer fires first after two minutes and then every two minutes until
                        // RetryConnectToDatabase disposes it. Exchange replaces the reference
                        // without disposing any earlier timer.
                        Interlocked.Exchange(ref _retryConnectToDatabaseTimer, new System.Threading.Timer(RetryConnectToDatabase, this, TimeSpan.FromMinutes(2), TimeSpan.FromMinutes(2)));
                    }
                }
            }
        }

        /// <summary>
        /// Retries to connect to database.
        /// </summary>
        /// <param name="instance">The instance.</param>
        private static void RetryConnectToDatabase(object instance)
        {
            try
            {
                var nHibernateEntityService = instance as NHibernateEntityService;
                lock (_retryConnectToDatabaseLockObject)
                {
                    // The timer state is always the service instance from Init; any other state
                    // stops retrying instead of failing on every tick.
                    if (nHibernateEntityService == null)
                    {
                        DisposeRetryConnectToDatabaseTimer();
                        return;
                    }

                    // Disable the timer after _maxConnectRetries trials.
                    if (_connectRetriesLeft == 0)
                    {
                        DisposeRetryConnectToDatabaseTimer();
                        return;
                    }

                    // The decrement happens under _retryConnectToDatabaseLockObject, so concurrent
                    // timer ticks cannot push the counter below zero.
                    Interlocked.Decrement(ref _connectRetriesLeft);

                    // RetryConnectToDataBase might be triggered in parallel, even when the lock(_retryConnectToDatabaseLockObject)-statement prevents
                    // that the inner AND outer if-statements evaluate or execute "double".
                    lock (_connectToDatabaseLockObject)
                    {
                        // If the session factory is not available, try to connect.
                        if (SessionFactory != null || nHibernateEntityService.TryConnectToDataBase(null))
                        {
                            DisposeRetryConnectToDatabaseTimer();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Warn(e.Message, e);
            }
        }

        /// <summary>
        /// Disposes the retry connect to database timer.
        /// </summary>
        private static void DisposeRetryConnectToDatabaseTimer()
        {
            // The reference is captured before it is cleared so the timer is disposed exactly once
            // even if two ticks reach here.
            var retryConnectToDatabaseTimer = _retryConnectToDatabaseTimer;
            Interlocked.Exchange(ref _retryConnectToDatabaseTimer, null);

            if (retryConnectToDatabaseTimer != null)
            {
                retryConnectToDatabaseTimer.Dispose();
            }
        }

        /// <summary>
        /// Sets the entity extension methods.
        /// </summary>
        /// <exception cref="Exception">Could not create instance of the concrete type.</exception>
        private static void SetEntityExtensionMethods()
        {
            foreach (Ixtevo.RiaFramework.RiaAssemblyService.TypeInfo implementation in AssemblyReader.GetExportedNonAbstractClasses(new Type[] { typeof(IEntityExtension) }, AssemblySearchOption.ApplicationDirectory, AssemblySearchOption.ApplicationSubDirectories, AssemblySearchOption.ComponentsDirectories))
            {
                // The reader already filters by this interface; the check guards against a type
                // that still does not implement it.
                if (typeof(IEntityExtension).IsAssignableFrom(implementation.Type))
                {
                    try
                    {
                        // Only classes with a public parameterless constructor can register their
                        // extension delegates; others are traced and skipped, and one failing
                        // class does not stop the rest.
                        System.Reflection.ConstructorInfo ci = implementation.Type.GetConstructor(Type.EmptyTypes);
                        if (ci != null)
                        {
                            ((IEntityExtension)ci.Invoke(null)).SetExtensionDelegates();
                        }
                        else
                        {
                            // Default constructor not found. Create instance failed.
                            Trace.TraceError(string.Format("IEntityExtension implementation {0} not loaded. Default not found.", implementation.Type.FullName));
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(string.Format("IEntityExtension implementation {0} not loaded. {1}.", implementation.Type.FullName, ex.Message));
                    }
                }
            }
        }

        #region Entity type info


        /// <summary>
        /// Gets the known entity types.
        /// </summary>
        /// <value>
        /// The known entity types.
        /// </value>
        public static IEnumerable<Type> KnownEntityTypes
        {
            get
            {
                lock (_knownEntityTypesLockObject)
                {
                    // These maps stay null until the first successful connect, so calling this or
                    // the lookups below earlier throws NullReferenceException.
                    return _knownEntityTypes.Values;
                }
            }
        }

        /// <summary>
        /// Tries to find entity type by full type name. Note that only the top entity types in the type
        /// hierarchy are included in the dictionary.
        /// </summary>
        /// <param name="fullTypeName">Full type name of the entity type.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <returns>True if the entity type found. Otherwise false.</returns>
        public static bool TryFindKnownEntityTypeByFullName(string fullTypeName, out Type entityType)
        {
            lock (_knownEntityTypesLockObject)
            {
                return _knownEntityTypes.TryGetValue(fullTypeName, out entityType);
            }
        }

        /// <summary>
        /// Tries to find entity type by full type name. Note that only the top entity types in the type
        /// hierarchy are included in the dictionary.
        /// </summary>
        /// <param name="fullTypeName">Full type name of the entity type.</param>
        /// <param name="entityRevisionType">Type of the revision entity.</param>
        /// <returns>True if the entity type found. Otherwise false.</returns>
        public static bool TryFindRelatedRevisionTypeByEntityFullName(string fullTypeName, out Type entityRevisionType)
        {
            lock (_knownEntityTypesLockObject)
            {
                return _knownRevisionTypesByEntityFullName.TryGetValue(fullTypeName, out entityRevisionType);
            }
        }


        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <returns>The connection string.</returns>
        public override String GetConnectionString()
        {
            String connectionString = string.Empty;
            // Returns an empty string while disconnected; any failure opening a connection also
            // yields an empty string instead of an exception.
            if (_sessionFactoryImplementor == null || _sessionFactoryImplementor.ConnectionProvider == null)
            {
                return String.Empty;
            }

            try
            {
                if (_sessionFactoryImplementor != null)
                {
                    // Opens a provider connection just to read its connection string.
                    var connectionProvider = (NHibernate.Connection.ConnectionProvider)_sessionFactoryImplementor.Settings.ConnectionProvider;
                    var connection = connectionProvider.GetConnection();
                    try
                    {
                        connectionString = connection.ConnectionString;
                    }
                    finally
                    {
                        connectionProvider.CloseConnection(connection);
                    }
                }
            }
            catch {}

            return connectionString;
        }

        /// <summary>
        /// Gets the known entity types.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<System.Type> GetKnownEntityTypes()
        {
            return KnownEntityTypes;
        }

        /// <summary>
        /// Tries to get known entity type by full type name. Note that only the top entity types in the type
        /// hierarchy are included in the dictionary.
        /// </summary>
        /// <param name="fullTypeName">Full type name of the entity type.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <returns>True if the entity type found. Otherwise false.</returns>
        public override bool TryGetKnownEntityTypeByFullName(string fullTypeName, out System.Type entityType)
        {
            return TryFindKnownEntityTypeByFullName(fullTypeName, out entityType);
        }

        /// <summary>
        /// Tries to get known entity type by full type name. Note that only the top entity types in the type
        /// hierarchy are included in the dictionary.
        /// </summary>
        /// <param name="fullTypeName">Full type name of the entity type.</param>
        /// <param name="entityRevisionType">Type of the revision entity.</param>
        /// <returns>True if the entity type found. Otherwise false.</returns>
        public override bool TryGetRelatedRevisionTypeByEntityFullName(string fullTypeName, out Type entityRevisionType)
        {
            return TryFindRelatedRevisionTypeByEntityFullName(fullTypeName, out entityRevisionType);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the session factory.
        /// </summary>
        /// <value>
        /// The session factory.
        /// </value>
        internal static ISessionFactory SessionFactory
        {
            get
            {
                return _sessionFactoryImplementor;
            }
        }

        #endregion

        #region GetEntity* methods: return/find entityType, entityId etc from entity.

        /// <summary>
        /// Gets the type of the entity.
        /// </summary>
        /// <param name="entityOrWrapper">The entity or wrapper.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">The entity type is not known.</exception>
        static Type GetEntityType(object entityOrWrapper)
        {
            Type entityType;
            if (false == TryGetEntityType(entityOrWrapper, out entityType))
            {
                throw new ArgumentException("The entity type is not known.", "entityOrWrapper");
            }

            return entityType;
        }


        /// <summary>
        /// Tries to get the type of the entity.
        /// </summary>
        /// <param name="entityOrWrapper">The entity or wrapper.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        static bool TryGetEntityType(object entityOrWrapper, out Type type)
        {
            type = null;
            EntityWrapperInformation ewti;
            // A wrapper type is resolved through the entity type it wraps; any other object is
            // resolved through its real class behind a proxy.
            if (TryGetEntityWrapperTypeInformation(entityOrWrapper.GetType().FullName, out ewti))
            {
                // Entity wrapper type. Return entity type in that case.
                lock (_knownEntityTypesLockObject)
                {
                    _knownEntityTypes.TryGetValue(ewti.EntityTypeFullName, out type);
                }
            }
            else
            {
                type = NHibernateUtil.GetClass(entityOrWrapper);
                lock (_knownEntityTypesLockObject)
                {
                    Type knownEntityType;
                    _knownEntityTypes.TryGetValue(type.FullName, out knownEntityType);
                    // Only exact matches with a known top-level mapped type count, so a subclass
                    // with its own name but no entry yields false.
                    if (type != knownEntityType)
                    {
                        type = null;
                    }
                }
            }
            return type != null;
        }

        /// <summary>
        /// Gets the entity id.
        /// </summary>
        /// <param name="entityOrWrapper">The entity or wrapper.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">entityOrWrapper is not an entity or wrapper.</exception>
        [Obsolete("This method should not be used. Please use overload with RiaSession as parameter.")]
        public override EntityId GetEntityId(object entityOrWrapper)
        {
            EntityId entityId;
            if (false == TryGetEntityId(entityOrWrapper, out entityId))
            {
                throw new ArgumentException("entityOrWrapper is not an entity or wrapper.");
            }
            return entityId;
        }

        /// <summary>
        /// Gets the id from entity.
        /// </summary>
        /// <param name="riaSession">The ria session.</param>
        /// <param name="entityOrWrapper">The entity or wrapper.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">entityOrWrapper is not an entity or wrapper.</exception>
        public override EntityId GetEntityId(RiaSession riaSession, object entityOrWrapper)
        {
            EntityId entityId;
            if (false == TryGetEntityId(riaSession, entityOrWrapper, out entityId))
            {
                throw new ArgumentException("entityOrWrapper is not an entity or wrapper.");
            }
            return entityId;
        }

        /// <summary>
        /// Tries the get entity id.
        /// </summary>
        /// <param name="entityOrWrapper">The entity or wrapper.</param>
        /// <param name="entityId">The entity id.</param>
        /// <returns></returns>
        public override bool TryGetEntityId(object entityOrWrapper, out EntityId entityId)
        {
            return TryGetEntityId(null, entityOrWrapper, out entityId);
        }

        /// <summary>
        /// Tries the get entity id.
        /// </summary>
        /// <param name="riaSession">The ria session.</param>
        /// <param name="entityOrWrapper">The entity or wrapper.</param>
        /// <param name="entityId">The entity id.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">entityOrWrapper</exception>
        /// <exception cref="System.Exception">Not connected to database.</exception>
        public override bool TryGetEntityId(RiaSession riaSession, object entityOrWrapper, out EntityId entityId)
        {
            entityId = null;
            object entityInstance;
            Type entityType;
            string entityTypeFullName;
            string elementStereoType = null;

            // Verify state
            if (entityOrWrapper == null)
            {
                throw new ArgumentNullException("entityOrWrapper");
            }
            if (_sessionFactoryImplementor == null)
            {
                throw new Exception("Not connected to database.");
            }

            var entityOrWrapperType = entityOrWrapper.GetType();

            // Three cases: a wrapper (its own type name is kept), an entity with a registered
            // wrapper type (the wrapper name is used), or a plain entity (its own type name, or
            // empty when unknown).
            if (TryGetWrapperEntityInstance(entityOrWrapper, entityOrWrapperType.FullName, out entityInstance))
            {
                TryGetEntityType(entityInstance, out entityType);
                entityTypeFullName = entityOrWrapperType.FullName;
            }
            else
            {
                if (TryGetWrapperTypeFromEntityInstance(entityOrWrapper, out entityTypeFullName))
                {
                    TryGetEntityType(entityOrWrapper, out entityType);
                    entityInstance = entityOrWrapper;
                }
                else
                {
                    TryGetEntityType(entityOrWrapper, out entityType);
                    entityTypeFullName = entityType != null ? entityType.FullName : string.Empty;
                    entityInstance = entityOrWrapper;
                }
            }

            // The element used for stereotype and access rights comes from the wrapped instance
            // when a wrapper is passed.
            IElementEntity element = (entityOrWrapper as IDomainEntityWrapper) == null ? entityOrWrapper as IElementEntity : (entityOrWrapper as IDomainEntityWrapper).GetInstance() as IElementEntity;
            if (element != null)
            {
                elementStereoType = element.StereoTypeId;
            }

            if (entityType != null)
            {
                // Get proper typename
                if (riaSession != null)
                {
                    // Proxies are resolved only when a session is given; without one the metadata
                    // reads the identifier and version from the object as passed.
                    entityInstance = UnproxyEntity(riaSession, entityInstance);
                }
                // The id's type id is always the topmost mapped supertype, while the first
                // EntityId argument keeps the wrapper or concrete name.
                var entityTypeId = EntityService.GetTopMostSuperType(entityType).FullName;

                IClassMetadata cm = _sessionFactoryImplementor.GetClassMetadata(entityType);
                var id = cm.GetIdentifier(entityInstance).ToString();
                // The version must print as a long; an entity without a version property fails
                // here.
                var version = long.Parse(cm.GetVersion(entityInstance).ToString());
                var revision = entityInstance as IRevision;
                if (revision != null)
                {
                    string wrapperType = entityTypeFullName;
                    long revisionId = revision.OriginalId;
                    // A revision entity gets a RevisionEntityId carrying its revision point and
                    // original id instead of the stereotype.
                    entityId = new RevisionEntityId(wrapperType, entityTypeId, id, version, revision.ContextRevisionPointId, revisionId.ToString(), revision.DeletedRevisionStub);
                }
                else
                {
                    entityId = new EntityId(entityTypeFullName, entityTypeId, id, version, elementStereoType);
                }
            }

            if (entityId != null && element != null)
            {
                Stopwatch swContextMethods = new Stopwatch();
                swContextMethods.Start();
                if (riaSession == null)
                {
                    // With no session passed, the first session registered for the current thread
                    // is used, so access rights are filled in only when such a session exists.
                    var riaSessionId = RiaSession.GetSessionIdsByThreadId(Thread.CurrentThread.ManagedThreadId).FirstOrDefault();
                    if (riaSessionId != Guid.Empty)
                    {
                        RiaSession.TryGetRiaSession(riaSessionId, out riaSession);
                    }
                }

                if (riaSession != null)
                {
                    long contextId = 0;
                    ContextKind contextKind = default(ContextKind);
                    RiaContextService.TryGetContextId(element.ElementHierarchyId, out contextId, out contextKind);

                    entityId.ContextId = contextId;
                    entityId.ContextKind = contextKind;
                    riaSession.CountCreatedEntityIdsWithAccessKind++;

                    Stopwatch swAccessKind = new Stopwatch();
                    swAccessKind.Start();
                    // Version -1 is given Write access without a lookup; all other versions ask
                    // the access scope service for this context and type.
                    entityId.ElementAccessKind = (entityId.Version == -1) ? Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write : RiaAccessScopeService.GetElementAccessKind(riaSession, contextId, element, entityId.EntityTypeId);
                    swAccessKind.Stop();
                    // Timings build up on the session: time for the access-kind lookup alone, and
                    // below the total including context lookup.
                    riaSession.TicksToQueryAccessKindFromCache += swAccessKind.Elapsed.Ticks;
                }
                swContextMethods.Stop();
                if (riaSession != null)
                {
                    riaSession.TotalTicksToQueryAccessKind += swContextMethods.Elapsed.Ticks;
                }
            }

            return entityId != null;
        }

        /// <summary>
        /// Gets the entity type id.
        /// </summary>
        /// <param name="riaSession">The ria session.</param>
        /// <param name="entityOrWrapper">The entity or wrapper.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">entityOrWrapper</exception>
        /// <exception cref="System.Exception">Not connected to database.</exception>
        public override string GetEntityTypeId(RiaSession riaSession, object entityOrWrapper)
        {
            // Verify state
            if (entityOrWrapper == null)
            {
                throw new ArgumentNullException("entityOrWrapper");
            }
            if (_sessionFactoryImplementor == null)
            {
                throw new Exception("Not connected to database.");
            }
            object entityInstance;
            Type entityType;

            string entityTypeFullName;

            var theType = entityOrWrapper.GetType();

            if (TryGetWrapperEntityInstance(entityOrWrapper, theType.FullName, out entityInstance))
            {
                TryGetEntityType(entityInstance, out entityType);
                entityTypeFullName = theType.FullName;
            }
            else
            {
                if (TryGetWrapperTypeFromEntityInstance(entityOrWrapper, out entityTypeFullName))
                {
                    TryGetEntityType(entityOrWrapper, out entityType);
                    entityInstance = entityOrWrapper;
                }
                else
                {
                    TryGetEntityType(entityOrWrapper, out entityType);
                    entityTypeFullName = entityType != null ? entityType.FullName : string.Empty;
                    entityInstance = entityOrWrapper;
                }
            }

            return entityTypeFullName;
        }

        /// <summary>
        /// Returns the identifier as text, or null when disconnected, the type is not mapped, or
        /// the entity has no identifier yet.
        /// </summary>
        public static string GetIdFromEntity(Type entityType, object entity)
        {
            if (entityType == null || entity == null || _sessionFactoryImplementor == null)
            {
                return null;
            }

            IClassMetadata cm = _sessionFactoryImplementor.GetClassMetadata(entityType);
            if (cm == null)
            {
                return null;
            }

            object id = cm.GetIdentifier(entity);
            if (id == null )
            {

                return null;
            }
            return id.ToString();
        }

        /// <summary>
        /// Gets the entity version.
        /// </summary>
        /// <param name="entityOrWrapper">The entity or wrapper.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">entityOrWrapper</exception>
        /// <exception cref="System.Exception">Not connected to database.</exception>
        /// <exception cref="System.ArgumentNullException">entityWrapper instance</exception>
        public override long GetEntityVersion(object entityOrWrapper)
        {
            // Verify state
            if (entityOrWrapper == null)
            {
                throw new ArgumentNullException("entityOrWrapper");
            }
            if (_sessionFactoryImplementor == null)
            {
                throw new Exception("Not connected to database.");
            }

            object entityInstance;

            Type theType = entityOrWrapper.GetType();
            // The version is read from the wrapped entity, while the type is looked up from the
            // object as passed.
            if (IsKnownEntityWrapperType(theType.FullName))
            {
                // Uses an entity wrapper
                if (false == TryGetWrapperEntityInstance(entityOrWrapper, theType.FullName, out entityInstance))
                {
                    throw new ArgumentNullException("entityWrapper instance");
                }
            }
            else
            {
                // Uses the entity itself
                entityInstance = entityOrWrapper;
            }

            Type entityType = GetEntityType(entityOrWrapper);

            return long.Parse(_sessionFactoryImplementor.GetClassMetadata(entityType).GetVersion(entityInstance).ToString());
        }

        #endregion

        /// <summary>
        /// Queries the entity.
        /// </summary>
        /// <typeparam name="EntityType">The type of the entity type.</typeparam>
        /// <param name="session">The session.</param>
        /// <param name="entityId">The entity id.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">session</exception>
        /// <exception cref="System.InvalidCastException"></exception>
        /// <exception cref="System.Exception">_MESSAGE_|SelectedTargetElementIsNotValidForCreatingElements</exception>
        public override EntityType QueryEntity<EntityType>(RiaSession session, EntityId entityId)
        {
            try
            {
                if (session == null)
                {
                    throw new ArgumentNullException("session");
                }

                if (entityId == null)
                {
                    return default(EntityType);
                }

                object entity = QueryEntity(session, entityId);
                EntityWrapperInformation wrapperInformation;
                EntityWrapperInformation entityWrapperInformation;
                // Adjusts the result between wrapper and entity when the requested type and the
                // id's type disagree: a wrapper is unwrapped, and a bare entity is wrapped.
                var entityWrapperInformationForOriginal = TryGetEntityWrapperTypeInformation(typeof(EntityType).FullName, out wrapperInformation);
                var entityWrapperInformationForResult = TryGetEntityWrapperTypeInformation(entityId.EntityTypeId, out entityWrapperInformation);

                if (entityWrapperInformationForResult && !entityWrapperInformationForOriginal)
                {
                    // The entity[Id] returned a wrapper. A wrapper is not expected. Retrieve the wrapped entity instance first.
                    entity = entity == null ? null : entityWrapperInformation.InstanceProperty.GetValue(entity, null);
                }
                else if (!entityWrapperInformationForResult && entityWrapperInformationForOriginal)
                {
                    // An entity[Id] was returned. This API returns wrapper. Create the wrapper.
                    if (entity != null)
                    {
                        entity = wrapperInformation.ConstructorForExistingEntityWrapper.Invoke(new object[] { session, entity });
                    }
                }

                return (EntityType)entity;
            }
            catch (InvalidCastException)
            {
                throw new Exception("_MESSAGE_|" + nameof(Resources.SelectedTargetElementIsNotValidForCreatingElements));
            }
        }
        /// <summary>
        /// Queries the entity.
        /// </summary>
        /// <typeparam name="TEntityOrWrapperType">The type of the t entity or wrapper type.</typeparam>
        /// <param name="session">The session.</param>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public override TEntityOrWrapperType QueryEntity<TEntityOrWrapperType>(RiaSession session, long id)
        {
            return this.QueryEntity<TEntityOrWrapperType>(session, id, 0);
        }


        /// <summary>
        /// Queries the entity with a specific contextRevision.
        /// </summary>
        /// <typeparam name="TEntityOrWrapperType">The type of the t entity or wrapper type.</typeparam>
        /// <param name="session">The session.</param>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public override TEntityOrWrapperType QueryEntity<TEntityOrWrapperType>(RiaSession session, long id, long contextRevisionPointId)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // Ids of zero or below are treated as "no entity" and return default without touching
            // the database.
            if (id <= 0)
            {
                return default(TEntityOrWrapperType);
            }

            object returned = null;
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            NHibernateSession nhSession = session.PlatformSpecificSession as NHibernateSession;
            if (nhSession == null || nhSession.NHibernateISession == null)
            {
                throw new ArgumentException("session");
            }

            EntityWrapperInformation entityWrapperInformation;
            var queriedType = typeof(TEntityOrWrapperType).FullName;

            var wrapperFound = TryGetEntityWrapperTypeInformation(queriedType, out entityWrapperInformation);
            var entityType = wrapperFound ? entityWrapperInformation.EntityType : typeof(TEntityOrWrapperType);
            if (entityType == null)
            {
                throw new Exception(string.Format("Unknown entity type for queried type: {0}", queriedType));
            }
            returned = nhSession.NHibernateISession.Get(entityType, id);
            returned = nhSession.NHibernateISession.GetSessionImplementation().PersistenceContext.Unproxy(returned);

            // The overload without a revision point passes 0, so loaded revision entities always
            // get their revision point set; only a negative value leaves it untouched.
            if (contextRevisionPointId >= 0 && returned is IRevision)
            {
                ((IRevision)returned).ContextRevisionPointId = contextRevisionPointId;
            }

            if (wrapperFound && returned != null)
            {
                returned = GetEntityWrapper(session, returned, queriedType);
            }

            // A result of another type than requested is returned as null instead of throwing.
            var result = returned as TEntityOrWrapperType;
            return result;
        }

        /// <summary>
        /// Queries the entity.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="entityId">The entity id.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">
        /// session
        /// or
        /// NHibernateSession
        /// or
        /// NHibernateSession
        /// or
        /// NHibernateSession
        /// </exception>
        /// <exception cref="System.ArgumentException">Unknown entity type id:  + entityId.EntityTypeId</exception>
        /// <exception cref="System.ArgumentException">Invalid entityId. entityId.Id must be a parsable long value.;entityId</exception>
        public override object QueryEntity(RiaSession session, EntityId entityId)
        {
            object returned = null;
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            NHibernateSession nhSession = session.PlatformSpecificSession as NHibernateSession;
            if (nhSession == null || nhSession.NHibernateISession == null)
            {
                throw new ArgumentNullException("NHibernateSession");
            }

            if (entityId != null)
            {
                var isForWrapper = false;
                var entityTypeId = entityId.EntityTypeId;
                EntityWrapperInformation ewti;
                // A wrapper type id is mapped to its entity type for the load, and the result is
                // wrapped again further down.
                if (TryGetEntityWrapperTypeInformation(entityId.EntityTypeId, out ewti))
                {
                    entityTypeId = ewti.EntityTypeFullName;
                    isForWrapper = true;
                }

                Type entityType = null;
                lock (_knownEntityTypesLockObject)
                {
                    if (!_knownEntityTypes.TryGetValue(entityTypeId, out entityType))
                    {
                        throw new ArgumentException(string.Format("Unknown entity type id: {0}", entityId.EntityTypeId));
                    }
                }

                long id;
                // Ids are loaded as long keys, so an id that does not parse is rejected instead of
                // sent to NHibernate.
                if (!long.TryParse(entityId.Id, out id))
                {
                    throw new ArgumentException("Invalid entityId. entityId.Id must be a parsable long value.", "entityId");
                }

                returned = nhSession.NHibernateISession.Get(entityType, id);
                // Unproxying returns the real subclass instance, so wrapper lookup and IRevision
                // checks see the concrete type.
                returned = nhSession.NHibernateISession.GetSessionImplementation().PersistenceContext.Unproxy(returned);
                if (isForWrapper && returned != null)
                {
                    returned = GetEntityWrapper(session, returned, entityId.EntityTypeId);
                }

                if (entityId is RevisionEntityId && returned is IRevision)
                {
                    RevisionEntityId revEntityId = (RevisionEntityId)entityId;
                    ((IRevision)returned).ContextRevisionPointId = revEntityId.RevisionPointId;
                }
            }
            return returned;
        }

        /// <summary>
        /// Converts the entityOrWrapper to known wrapper type if possible. Otherwise, return type stays.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="entityOrWrapper">The entity or wrapper.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">session</exception>
        public override object ToMostInheritedEntityOrWrapperType(RiaSession session, object entityOrWrapper)
        {
            if (entityOrWrapper == null)
            {
                return null;
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // In the case of entity service, we allow objects that cannot be represented by wrappers, in which case
            // we simply see a return of the provided object that may be a tad more inherited.
            if (entityOrWrapper is IDomainEntityWrapper)
            {
                return entityOrWrapper;
            }


            object entityInstance;
            Type entityType;

            string mostInheritedEntityTypeFullName;

            var theType = entityOrWrapper.GetType();

            if (TryGetWrapperEntityInstance(entityOrWrapper, theType.FullName, out entityInstance))
            {
                TryGetEntityType(entityInstance, out entityType);
                mostInheritedEntityTypeFullName = theType.FullName;
            }
            else
            {
                if (TryGetWrapperTypeFromEntityInstance(entityOrWrapper, out mostInheritedEntityTypeFullName))
                {
                    TryGetEntityType(entityOrWrapper, out entityType);
                    entityInstance = entityOrWrapper;
                }
                else
                {
                    TryGetEntityType(entityOrWrapper, out entityType);
                    mostInheritedEntityTypeFullName = entityType != null ? entityType.FullName : string.Empty;
                    entityInstance = entityOrWrapper;
                }
            }

            EntityWrapperInformation ewti;
            if (TryGetEntityWrapperTypeInformation(mostInheritedEntityTypeFullName, out ewti))
            {
                //We have a wrapper
                return (GetEntityWrapper(session, entityOrWrapper, mostInheritedEntityTypeFullName));
            }

            return entityOrWrapper;
        }

        /// <summary>
        /// Unproxies the entity.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="entity">The entity.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">
        /// session
        /// or
        /// entity
        /// or
        /// NHibernateISession
        /// or
        /// NHibernateISession
        /// </exception>
        public override Object UnproxyEntity(RiaSession session, Object entity)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            // Non-proxies are returned even when the session has no NHibernate session; the
            // session check applies only to real proxies.
            if (false == (entity is INHibernateProxy))
            {
                return entity;
            }
            NHibernateSession nhSession = session.PlatformSpecificSession as NHibernateSession;
            if (nhSession == null || nhSession.NHibernateISession == null)
            {
                throw new ArgumentNullException("NHibernateISession");
            }

            return nhSession.NHibernateISession.GetSessionImplementation().PersistenceContext.Unproxy(entity);
        }

        /// <summary>
        /// Counts the entity collection.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="collection">The collection.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">
        /// session
        /// or
        /// NHibernateSession
        /// or
        /// NHibernateSession
        /// or
        /// collection
        /// </exception>
        public override Int64 CountEntityCollection(RiaSession session, IEnumerable collection)
        {
            Int64 rv = 0;

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            NHibernateSession nhSession = session.PlatformSpecificSession as NHibernateSession;
            if (nhSession == null || nhSession.NHibernateISession == null)
            {
                throw new ArgumentNullException("NHibernateSession");
            }
            if (collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // An uninitialized persistent collection is counted with a cached SQL count so it is
            // not loaded; a loaded one uses its Count, and any other sequence is enumerated in
            // full.
            if (collection is NHibernate.Collection.IPersistentCollection && !NHibernate.NHibernateUtil.IsInitialized(collection))
            {
                IQuery c = nhSession.NHibernateISession.CreateFilter(collection, "select count(*)");
                c.SetCacheable(true);
                rv = (long)c.List()[0];
            }
            else if (collection is ICollection)
            {
                rv = ((ICollection)collection).Count;
            }
            else
            {
                var enumerator = collection.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    rv++;
                }
            }

            return rv;
        }

        /// <summary>
        /// Adds the modified entities.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="entityIds">The entity ids.</param>
        /// <exception cref="System.ArgumentNullException">
        /// session
        /// or
        /// NHibernateSession
        /// or
        /// NHibernateSession
        /// </exception>
        public override void AddModifiedEntities(RiaSession session, params EntityId[] entityIds)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            NHibernateSession nhSession = session.PlatformSpecificSession as NHibernateSession;
            if (nhSession == null || nhSession.NHibernateISession == null)
            {
                throw new ArgumentNullException("NHibernateSession");
            }

            // Modified-entity tracking lives in the session interceptor; with another interceptor
            // these calls do nothing or return empty results.
            var listener = nhSession.NHibernateISession.GetSessionImplementation().Interceptor as EntityListenerInterceptor;
            if (listener != null)
            {
                listener.AddModifiedEntities(entityIds);
            }
        }

        /// <summary>
        /// Gets the updated entity ids.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">
        /// session
        /// or
        /// NHibernateSession
        /// or
        /// NHibernateSession
        /// </exception>
        public override IEnumerable<EntityId> GetUpdatedEntityIds(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            NHibernateSession nhSession = session.PlatformSpecificSession as NHibernateSession;
            if (nhSession == null || nhSession.NHibernateISession == null)
            {
                throw new ArgumentNullException("NHibernateSession");
            }

            if (nhSession.NHibernateISession.GetSessionImplementation().Interceptor is EntityListenerInterceptor)
            {
                return ((EntityListenerInterceptor)nhSession.NHibernateISession.GetSessionImplementation().Interceptor).GetUpdatedEntityIds();
            }
            else
            {
                return Enumerable.Empty<EntityId>();
            }
        }

        /// <summary>
        /// Gets the modified entity ids.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="insertedEntities">The inserted entities.</param>
        /// <param name="updatedEntities">The updated entities.</param>
        /// <param name="deletedEntities">The deleted entities.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">
        /// session
        /// or
        /// NHibernateSession
        /// or
        /// NHibernateSession
        /// </exception>
        public override List<EntityId> GetModifiedEntityIds(RiaSession session, IList<EntityId> insertedEntities, IList<EntityId> updatedEntities, IList<EntityId> deletedEntities)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            NHibernateSession nhSession = session.PlatformSpecificSession as NHibernateSession;
            if (nhSession == null || nhSession.NHibernateISession == null)
            {
                throw new ArgumentNullException("NHibernateSession");
            }

            List<EntityId> result = new List<EntityId>();
            if (nhSession.NHibernateISession.GetSessionImplementation().Interceptor is EntityListenerInterceptor)
            {
                IEnumerable<EntityId> deleted = null;
                IEnumerable<EntityId> inserted = null;
                IEnumerable<EntityId> updated = null;
                ((EntityListenerInterceptor)nhSession.NHibernateISession.GetSessionImplementation().Interceptor).GetModifiedEntityIds(out inserted, out updated, out deleted);

                // The result lists deleted, then inserted, then updated ids.
                result.AddRange(deleted);
                result.AddRange(inserted);
                result.AddRange(updated);

                // Each list passed in is cleared and refilled; a null list is skipped.
                if (deletedEntities != null)
                {
                    deletedEntities.Clear();
                    foreach (var item in deleted)
                    {
                        deletedEntities.Add(item);
                    }
                }

                if (insertedEntities != null)
                {
                    insertedEntities.Clear();
                    foreach (var item in inserted)
                    {
                        insertedEntities.Add(item);
                    }
                }

                if (updatedEntities != null)
                {
                    updatedEntities.Clear();
                    foreach (var item in updated)
                    {
                        updatedEntities.Add(item);
                    }
                }
            }
            else
            {
                insertedEntities = new List<EntityId>();
                updatedEntities = new List<EntityId>();
                deletedEntities = new List<EntityId>();
            }

            return result;
        }

        /// <summary>
        /// Tries to connect to database.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns></returns>
        private bool TryConnectToDataBase(IDictionary<string, string> properties)
        {
            // Try to connect, if we fail then we need to retry at a later stage
            try
            {
                _logger.Info("Connecting to database");
                // Failures are logged and reported as false so Init can start the retry timer
                // instead of throwing.
                ConnectToDataBase(properties);
            }
            catch (Exception ex)
            {
                _logger.Warn("Connecting to database failed.", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reconnects to data base.
        /// </summary>
        public override void ReconnectToDataBase()
        {
            lock (_connectToDatabaseLockObject)
            {
                // Reconnects only when no factory exists; a live connection is never replaced
                // here.
                if (_sessionFactoryImplementor == null)
                {
                    ConnectToDataBase(null);
                }
            }
        }

        /// <summary>
        /// Connects to data base.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <exception cref="Ixtevo.RiaFramework.RiaServiceInterface.DatabaseVersionConflictException">The database compatibility check failed.</exception>
        /// <exception cref="System.Exception">The database compatibility check failed.</exception>
        public override void ConnectToDataBase(IDictionary<string, string> properties)
        {
            lock (_connectToDatabaseLockObject)
            {
                try
                {
                    // The old lock listener and factory are dropped first so a reconnect always
                    // builds everything fresh; a failure before the new factory exists leaves both
                    // null.
                    Interlocked.Exchange(ref _lockEventListener, null);
                    if (_sessionFactoryImplementor != null)
                    {
                        _sessionFactoryImplementor.Close();
                        Interlocked.Exchange(ref _sessionFactoryImplementor, null);
                    }

                    Configuration cfg = new Configuration();
                    var dialect = cfg.GetProperty("dialect");
                    // The stock SQL Server 2008 dialect is swapped for MsSq2008FtsDialect by
                    // assembly-qualified name, so the configured dialect name alone never reaches
                    // NHibernate.
                    if (dialect == "NHibernate.Dialect.MsSql2008Dialect")
                    {
                        cfg.Properties.Remove("dialect");
                        var dialectType = typeof(Dialects.MsSq2008FtsDialect);
                        var sysDialectName = $"{dialectType.FullName}, {dialectType.Assembly.FullName}";
                        cfg.Properties.Add("dialect", sysDialectName);
                    }

                    // Caller properties are applied after the dialect swap, so a caller can still
                    // override the dialect.
                    if (properties != null)
                    {
                        foreach (var item in properties)
                        {
                            cfg.SetProperty(item.Key, item.Value);
                        }
                    }

                    // Defaults the command timeout to 300 seconds only when neither the
                    // configuration nor the caller set one.
                    if (!cfg.Properties.ContainsKey("command_timeout"))
                    {
                        cfg.Properties.Add("command_timeout", "300");
                    }

                    Interlocked.Exchange(ref _lockEventListener, new LockEventListener());
                    cfg.SetListener(ListenerType.Lock, _lockEventListener);
                    // Without mapped assemblies the factory would have no entities, so the connect
                    // fails early; this list is empty when the static constructor failed to read
                    // assemblies.
                    if (_assemblyWithComponentInfos.Count == 0)
                    {
                        throw new Exception("There are no entity types loaded.");
                    }
                    foreach (var complAssembly in _assemblyWithComponentInfos)
                    {
                        cfg.AddAssembly(complAssembly.Assembly);
                    }

                    // Published atomically so readers of SessionFactory see either null or a fully
                    // built factory.
                    Interlocked.Exchange(ref _sessionFactoryImplementor, (ISessionFactoryImplementor)cfg.BuildSessionFactory());

                    lock (_knownEntityTypesLockObject)
                    {
                        // Both maps are filled only once per process, on the first successful
                        // factory build. A later reconnect keeps the maps from the first build
                        // even if the mapped assemblies were to differ.
                        if (_knownEntityTypes == null && _knownRevisionTypesByEntityFullName == null)
                        {
                            _knownEntityTypes = new Dictionary<string, Type>();
                            _knownRevisionTypesByEntityFullName = new Dictionary<string, Type>();

                            foreach (IClassMetadata metaData in _sessionFactoryImplementor.GetAllClassMetadata().Values)
                            {
                                Type type = metaData.MappedClass;
                                // On a duplicate full name the first mapped class wins and the
                                // clash is only traced, so lookups by name silently return the
                                // earlier type.
                                if (!_knownEntityTypes.ContainsKey(type.FullName))
                                {
                                    _knownEntityTypes.Add(type.FullName, type);
                                }
                                else
                                {
                                    System.Diagnostics.Trace.TraceError("There is already an entity type named '{0}'. Each entity type must have a unique simple name.", type.FullName);
                                }
                                // Revision types are indexed by the entity type named in their
                                // attribute, not by their own name, so a lookup by an entity's
                                // full name yields its revision class.
                                RevisionedEntityTypeAttribute revAttr = RevisionedEntityTypeAttribute.GetFromType(type);
                                if (revAttr != null)
                                {
                                    if (!_knownRevisionTypesByEntityFullName.ContainsKey(revAttr.EntityType.FullName))
                                    {
                                        _knownRevisionTypesByEntityFullName.Add(revAttr.EntityType.FullName, type);
                                    }
                                    else
                                    {
                                        System.Diagnostics.Trace.TraceError("There is already an entity type named '{0}'. Each entity type must have a unique simple name.", revAttr.EntityType.FullName);
                                    }
                                }
                            }
                        }
                    }

                    string message;
                    // The compatibility check runs after the factory is built because it reads the
                    // connection string from the factory's connection provider.
                    if (!CheckDbCompatibility(out message))
                    {
                        // This exception type is caught separately below so it reaches the caller
                        // unwrapped; every other failure is rewrapped as a generic "Database
                        // connection failed" exception.
                        throw new DatabaseVersionConflictException(string.Format("Database connection failed. Database is not compatible with entities. {0}", message));
                    }
                    //Query to see if the MUA installer has locked the database.
                    var session = _sessionFactoryImplementor.OpenSession();
                    // Detects an installer lock by checking whether a global temp table named
                    // after the current database exists; dots in the database name become
                    // underscores, so database "Prod.Main" is looked up as
                    // ##mT_Productline_Prod_Main_DbLockTable. A non-null OBJECT_ID means the table
                    // exists and the connection is refused.
                    var exists = session.CreateSQLQuery("SELECT OBJECT_ID(:lockTableName)").SetString("lockTableName", $"tempdb..##mT_Productline_{session.Connection.Database.Replace('.', '_')}_DbLockTable").UniqueResult();

                    // When the lock table is absent the session opened above is left open; only
                    // the locked path closes it before throwing.
                    if (exists != null)
                    {
                        session.Close();
                        throw new Exception("DB is locked!");
                    }
                }
                catch (DatabaseVersionConflictException)
                {
                    // Any failure after the factory was built closes and clears it, so
                    // SessionFactory is never left non-null for a database that failed the checks.
                    if (_sessionFactoryImplementor != null)
                    {
                        _sessionFactoryImplementor.Close();
                        Interlocked.Exchange(ref _sessionFactoryImplementor, null);
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    if (_sessionFactoryImplementor != null)
                    {
                        _sessionFactoryImplementor.Close();
                        Interlocked.Exchange(ref _sessionFactoryImplementor, null);
                    }
                    throw new Exception(string.Format("Database connection failed: {0}", ex.Message), ex);
                }
                // Raised only after every check passed and outside the try, so listeners are never
                // told of a connection that is torn down afterwards.
                ThrowConnectedToDataBaseEvent();
            }
        }

        /// <summary>
        /// Checks the db compatibility.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        private bool CheckDbCompatibility(out string errorMessage)
        {
            errorMessage = string.Empty;

            String csString = GetConnectionString();

            // The check classes are found once, in the running executable, and reused on later
            // connects.
            if (_databaseChecks == null)
            {
                string moduleFilePath = Process.GetCurrentProcess().MainModule.FileName;

                _databaseChecks = AssemblyReader.GetExportedNonAbstractClasses(new Type[] { typeof(IDbCompatibilityCheck) }, moduleFilePath);
            }

            foreach (var item in _databaseChecks)
            {
                // Each check needs a public parameterless constructor; the first failing check
                // ends the loop and its message is returned.
                IDbCompatibilityCheck check = (IDbCompatibilityCheck)item.Type.GetConstructor(Type.EmptyTypes).Invoke(null);
                if (!check.IsCompatible(csString, out errorMessage))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the assembly with component infos.
        /// </summary>
        private static void ReadAssemblyWithComponentInfos()
        {
            _assemblyWithComponentInfos = new List<AssemblyWithComponentInfo>();
            // Only assemblies containing ILifecycle types are mapped; this list drives both the
            // mappings and the empty check in ConnectToDataBase.
            _assemblyWithComponentInfos.AddRange(AssemblyReader.GetAssemblies(new Type[] { typeof(ILifecycle) }, AssemblySearchOption.ApplicationDirectory, AssemblySearchOption.ApplicationSubDirectories, AssemblySearchOption.ComponentsDirectories));
        }

        /// <summary>
        /// Executes the SQL query.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="query">The query. Either as an SQL-query or an NHibernate.ISQLQuery</param>
        /// <returns>IList</returns>
        /// <exception cref="System.ArgumentNullException">
        /// NHibernateSession
        /// or
        /// NHibernateSession
        /// or
        /// query
        /// </exception>
        public override IList ExecuteSqlQuery(RiaSession session, object query)
        {
            NHibernateSession nhSession = session.PlatformSpecificSession as NHibernateSession;
            if (nhSession == null || nhSession.NHibernateISession == null)
            {
                throw new ArgumentNullException("NHibernateSession");
            }

            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            try
            {
                // A string is run as raw SQL in this session; a prepared ISQLQuery runs in
                // whatever session it was created in.
                if (query is string)
                {
                    return nhSession.NHibernateISession.CreateSQLQuery((string)query).List();
                }
                else if (query is NHibernate.ISQLQuery)
                {
                    return ((NHibernate.ISQLQuery)query).List();
                }
                else
                {
                    throw new Exception(string.Format("Unknown query type '{0}'", query.GetType().FullName));
                }
            }
            catch (Exception ex)
            {
                // The rethrown exception carries only the message, not the original as inner
                // exception.
                throw new Exception(string.Format("SQL Query failed: {0}", ex.Message));
            }
        }
    }
}

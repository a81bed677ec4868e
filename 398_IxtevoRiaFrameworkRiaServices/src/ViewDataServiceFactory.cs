namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    using log4net;

    /// <summary>
    /// Finds the view-data service of a view data type and runs it: every service (a class
    /// derived from the view-data service bases) is registered for the view data type its base
    /// class names, or the one its ViewDataService / AssociatedViewData / EntityViewData attribute
    /// names. A view data type without a service of its own is served by the service of its
    /// nearest base type. Depth: a view data is read at the depth given; the items of a collection
    /// one level below it; at depth 0 a view data carries its own values and the counts of its
    /// children where the service counts them.
    /// </summary>
    public static class ViewDataServiceFactory
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ViewDataServiceFactory));

        private static readonly Lazy<Dictionary<Type, EntityViewDataServiceBase>> _services =
            new Lazy<Dictionary<Type, EntityViewDataServiceBase>>(ReadServices);

        #region services

        /// <summary>
        /// The service of the view data type with this full name (an IEntityViewDataService).
        /// </summary>
        public static object GetViewDataService(RiaSession session, string viewDataTypeFullName)
        {
            return GetService(FindViewDataType(viewDataTypeFullName));
        }

        public static Type GetEntityTypeFromViewDataTypeId(RiaSession session, string viewDataTypeId)
        {
            return GetService(FindViewDataType(viewDataTypeId)).EntityType;
        }

        internal static EntityViewDataServiceBase GetService(Type viewDataType)
        {
            EntityViewDataServiceBase service;
            if (TryGetService(viewDataType, out service))
            {
                return service;
            }
            throw new InvalidOperationException(string.Format("No view-data service for {0}.", viewDataType == null ? "<null>" : viewDataType.FullName));
        }

        internal static bool TryGetService(Type viewDataType, out EntityViewDataServiceBase service)
        {
            service = null;
            for (Type t = viewDataType; t != null && typeof(ViewData).IsAssignableFrom(t); t = t.BaseType)
            {
                if (_services.Value.TryGetValue(t, out service))
                {
                    return true;
                }
            }
            return false;
        }

        private static Type FindViewDataType(string viewDataTypeFullName)
        {
            var type = _services.Value.Keys.FirstOrDefault(t => t.FullName == viewDataTypeFullName)
                       ?? KnownTypes.ExportedTypes.FirstOrDefault(t => t.FullName == viewDataTypeFullName && typeof(ViewData).IsAssignableFrom(t));
            if (type == null)
            {
                throw new ArgumentException(string.Format("Unknown view data type '{0}'.", viewDataTypeFullName), "viewDataTypeFullName");
            }
            return type;
        }

        /// <summary>
        /// The service that reads the entity into a view data of type T: T's own, else (for a
        /// general T such as ViewData) the service whose entity type is nearest to the entity's.
        /// </summary>
        private static EntityViewDataServiceBase GetServiceFor(Type viewDataType, object entity)
        {
            EntityViewDataServiceBase service;
            if (viewDataType != typeof(ViewData) && TryGetService(viewDataType, out service))
            {
                return service;
            }
            var candidates = _services.Value.Values
                .Where(s => viewDataType.IsAssignableFrom(s.ViewDataType) && s.EntityType != typeof(object) && entity != null && s.CanRead(entity))
                .OrderByDescending(s => Depth(s.EntityType))
                .ToList();
            if (candidates.Count == 0)
            {
                throw new InvalidOperationException(string.Format("No view-data service reads {0} into {1}.", entity == null ? "<null>" : entity.GetType().FullName, viewDataType.FullName));
            }
            return candidates[0];
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            for (var t = type; t != null; t = t.BaseType)
            {
                depth++;
            }
            return depth + type.GetInterfaces().Length;
        }

        private static Dictionary<Type, EntityViewDataServiceBase> ReadServices()
        {
            var services = new Dictionary<Type, EntityViewDataServiceBase>();
            foreach (var type in KnownTypes.GetImplementations(typeof(EntityViewDataServiceBase)).Where(t => t.GetConstructor(Type.EmptyTypes) != null))
            {
                EntityViewDataServiceBase service;
                try
                {
                    service = (EntityViewDataServiceBase)Activator.CreateInstance(type);
                }
                catch (Exception e)
                {
                    _logger.Error(string.Format("View-data service {0} not created.", type.FullName), e);
                    continue;
                }
                var viewDataType = DeclaredViewDataType(type) ?? service.ViewDataType;
                if (services.ContainsKey(viewDataType))
                {
                    _logger.WarnFormat("{0} and {1} both serve {2}; the first is used.", services[viewDataType].GetType().FullName, type.FullName, viewDataType.FullName);
                    continue;
                }
                services.Add(viewDataType, service);
            }
            return services;
        }

        private static Type DeclaredViewDataType(Type serviceType)
        {
            var viewDataService = (ViewDataServiceAttribute)Attribute.GetCustomAttribute(serviceType, typeof(ViewDataServiceAttribute), false);
            if (viewDataService != null && viewDataService.ViewDataType != null)
            {
                return viewDataService.ViewDataType;
            }
            var associated = (AssociatedViewDataAttribute)Attribute.GetCustomAttribute(serviceType, typeof(AssociatedViewDataAttribute), false);
            if (associated != null && associated.ViewDataType != null)
            {
                return associated.ViewDataType;
            }
            var entityViewData = (EntityViewDataAttribute)Attribute.GetCustomAttribute(serviceType, typeof(EntityViewDataAttribute), false);
            if (entityViewData != null && entityViewData.ViewDataType != null)
            {
                return entityViewData.ViewDataType;
            }
            return serviceType.GetCustomAttributes(typeof(ServiceAttribute), false).Cast<ServiceAttribute>()
                .Where(a => a.ServiceType != null && a.ServiceType.IsGenericType && a.ServiceType.GetGenericTypeDefinition() == typeof(IViewDataService<>))
                .Select(a => a.ServiceType.GetGenericArguments()[0])
                .FirstOrDefault();
        }

        #endregion

        #region query

        public static T QueryViewData<T>(RiaSession session, object sourceEntity) where T : ViewData
        {
            return QueryViewData<T>(session, sourceEntity, null, 1, null);
        }

        public static T QueryViewData<T>(RiaSession session, object sourceEntity, int depth) where T : ViewData
        {
            return QueryViewData<T>(session, sourceEntity, null, depth, null);
        }

        public static T QueryViewData<T>(RiaSession session, object sourceEntity, int depth, IEnumerable<Filter> filter) where T : ViewData
        {
            return QueryViewData<T>(session, sourceEntity, null, depth, filter);
        }

        /// <summary>
        /// The view data of the entity. Without an entity, T's service builds the view data from
        /// nothing (view data that is not read from one entity, such as a dialog's). A key-value
        /// pair (entity, view data type) is read into that view data type.
        /// </summary>
        public static T QueryViewData<T>(RiaSession session, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) where T : ViewData
        {
            if (sourceEntity == null)
            {
                return (T)GetService(typeof(T)).Query(session, typeof(T), null, null, entityType, depth, filter, null);
            }
            return (T)QueryItem(session, typeof(T), sourceEntity, null, entityType, depth, filter, null);
        }

        /// <summary>
        /// The same in the revision context of the view data that asks for it: at a baseline
        /// (isBaseLine, at the revision point revisionIdentifier) the entity is read as it stood
        /// then, from its revision at or before that point, in the context of that point and with
        /// revisionFilter (filter XML) in place of filter when given. No such revision gives no view
        /// data, nor does a deleted revision stub unless queryAllRevisions asks for all revisions.
        /// identifier names the entity when none is handed in.
        /// </summary>
        public static T QueryViewData<T>(RiaSession session, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter,
            bool queryAllRevisions, bool isBaseLine, IEnumerable<string> revisionFilter, long revisionIdentifier, EntityId identifier) where T : ViewData
        {
            object entity = sourceEntity ?? (identifier == null ? null : EntityService.QueryEntity(session, identifier));
            if (!isBaseLine || revisionIdentifier <= 0 || entity == null)
            {
                return QueryViewData<T>(session, entity, entityType, depth, filter);
            }
            object revision = GetServiceFor(typeof(T), entity).QueryRevision(session, entity, revisionIdentifier);
            var asRevision = revision as IRevision;
            if (revision == null || (asRevision != null && asRevision.DeletedRevisionStub && !queryAllRevisions))
            {
                return null;
            }
            if (asRevision != null)
            {
                asRevision.ContextRevisionPointId = revisionIdentifier;
            }
            return (T)QueryItem(session, typeof(T), revision, null, null, depth, revisionFilter != null ? RiaService.GetFilter(revisionFilter) : filter, null);
        }

        /// <summary>
        /// The view data of the entity, its child counts taken from grandChildCounts (counted by
        /// its parent's query).
        /// </summary>
        public static T QueryViewData<T>(RiaSession session, object sourceEntity, int depth, IEnumerable<Filter> filter, GrandChildCounts grandChildCounts) where T : ViewData
        {
            if (sourceEntity == null)
            {
                return QueryViewData<T>(session, null, null, depth, filter);
            }
            return (T)QueryItem(session, typeof(T), sourceEntity, null, null, depth, filter, grandChildCounts);
        }

        public static T QueryViewData<T>(RiaSession session, object sourceEntity, ViewDataResolveFlag resolveFlags) where T : ViewData
        {
            return QueryViewData<T>(session, sourceEntity, resolveFlags, null);
        }

        /// <summary>
        /// The view data read as far as the flags ask; with none, only the entity's identity.
        /// </summary>
        public static T QueryViewData<T>(RiaSession session, object sourceEntity, ViewDataResolveFlag resolveFlags, IEnumerable<Filter> filter) where T : ViewData
        {
            if (resolveFlags == ViewDataResolveFlag.ResolveNothing && sourceEntity != null)
            {
                var identity = Activator.CreateInstance<T>();
                identity.EntityId = EntityService.GetEntityId(session, sourceEntity);
                return identity;
            }
            int depth = (resolveFlags & ViewDataResolveFlag.ResolveRecursive) != 0 ? EntityLoadLevel.FullyLoaded
                : (resolveFlags & ViewDataResolveFlag.ResolveLocalCollections) != 0 ? 1 : 0;
            return QueryViewData<T>(session, sourceEntity, null, depth, filter);
        }

        /// <summary>
        /// The view data of the entity with its own collections (depth 1). For CreatedAndCommited
        /// the session is flushed first, so what the running operation created is read as well.
        /// </summary>
        public static T QueryViewData<T>(RiaSession session, object sourceEntity, ViewDataProvideKind provideKind, IEnumerable<Filter> filter) where T : ViewData
        {
            if (provideKind == ViewDataProvideKind.CreatedAndCommited)
            {
                session.Flush();
            }
            return QueryViewData<T>(session, sourceEntity, null, 1, filter);
        }

        /// <summary>
        /// The view data of the entity with its own collections (depth 1), read by its own service
        /// alone (None).
        /// </summary>
        public static T QueryViewData<T>(RiaSession session, object sourceEntity, ViewDataServices services) where T : ViewData
        {
            return QueryViewData<T>(session, sourceEntity);
        }

        /// <summary>
        /// The view data of the given type and entity, read again (e.g. for a refresh).
        /// </summary>
        public static ViewData QueryViewData(RiaSession session, ViewDataId viewDataId)
        {
            return QueryViewData(session, viewDataId, 1, null);
        }

        public static ViewData QueryViewData(RiaSession session, ViewDataId viewDataId, int depth)
        {
            return QueryViewData(session, viewDataId, depth, null);
        }

        public static ViewData QueryViewData(RiaSession session, ViewDataId viewDataId, int depth, IEnumerable<Filter> filter)
        {
            var viewDataType = FindViewDataType(viewDataId.ViewDataTypeId);
            var service = GetService(viewDataType);
            if (viewDataId.EntityId == null)
            {
                return service.Init(session, viewDataType, null, null, depth, filter);
            }
            object entity = EntityService.QueryEntity(session, viewDataId.EntityId);
            return entity == null ? null : service.Query(session, viewDataType, entity, null, null, depth, filter, null);
        }

        public static ViewData QueryViewData(RiaSession session, string viewDataTypeFullName, object sourceEntity)
        {
            return QueryViewData(session, viewDataTypeFullName, sourceEntity, 1, null, null);
        }

        public static ViewData QueryViewData(RiaSession session, string viewDataTypeFullName, object sourceEntity, int depth, IEnumerable<Filter> filter, GrandChildCounts grandChildCounts)
        {
            var viewDataType = FindViewDataType(viewDataTypeFullName);
            if (sourceEntity == null)
            {
                return GetService(viewDataType).Query(session, viewDataType, null, null, null, depth, filter, null);
            }
            return QueryItem(session, viewDataType, sourceEntity, null, null, depth, filter, grandChildCounts);
        }

        /// <summary>
        /// Fills the part of resultViewData that its base type TBase holds, with TBase's service.
        /// </summary>
        public static TBase QueryBaseViewData<TBase>(RiaSession session, TBase resultViewData, object sourceEntity, int depth, IEnumerable<Filter> filter) where TBase : ViewData
        {
            return QueryBaseViewData(session, resultViewData, sourceEntity, null, depth, filter, null);
        }

        public static TBase QueryBaseViewData<TBase>(RiaSession session, TBase resultViewData, object sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts) where TBase : ViewData
        {
            return QueryBaseViewData(session, resultViewData, sourceEntity, null, depth, filter, childCounts);
        }

        public static TBase QueryBaseViewData<TBase>(RiaSession session, TBase resultViewData, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) where TBase : ViewData
        {
            return QueryBaseViewData(session, resultViewData, sourceEntity, entityType, depth, filter, null);
        }

        public static TBase QueryBaseViewData<TBase>(RiaSession session, TBase resultViewData, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts) where TBase : ViewData
        {
            GetService(typeof(TBase)).QueryInto(session, resultViewData, sourceEntity, null, entityType, depth, filter, childCounts);
            return resultViewData;
        }

        public static ViewDataCollection<T> QueryViewDataCollection<T>(RiaSession session, IEnumerable sourceEntities) where T : ViewData
        {
            return QueryViewDataCollection<T>(session, sourceEntities, 1, null, null);
        }

        public static ViewDataCollection<T> QueryViewDataCollection<T>(RiaSession session, IEnumerable sourceEntities, int depth) where T : ViewData
        {
            return QueryViewDataCollection<T>(session, sourceEntities, depth, null, null);
        }

        public static ViewDataCollection<T> QueryViewDataCollection<T>(RiaSession session, IEnumerable sourceEntities, int depth, IEnumerable<Filter> filter) where T : ViewData
        {
            return QueryViewDataCollection<T>(session, sourceEntities, depth, filter, null);
        }

        /// <summary>
        /// The view data of each entity, one level below depth; each child gets its counts from
        /// grandChildCounts.
        /// </summary>
        public static ViewDataCollection<T> QueryViewDataCollection<T>(RiaSession session, IEnumerable sourceEntities, int depth, IEnumerable<Filter> filter, GrandChildCounts grandChildCounts) where T : ViewData
        {
            return new ViewDataCollection<T>(QueryItems<T>(session, sourceEntities, depth, filter, grandChildCounts));
        }

        /// <summary>
        /// The view data of each entity, each read as far as the flags ask.
        /// </summary>
        public static ViewDataCollection<T> QueryViewDataCollection<T>(RiaSession session, IEnumerable sourceEntities, ViewDataResolveFlag resolveFlags, IEnumerable<Filter> filter) where T : ViewData
        {
            return new ViewDataCollection<T>((sourceEntities ?? new object[0]).Cast<object>().Where(e => e != null)
                .Select(e => QueryViewData<T>(session, e, resolveFlags, filter)).Where(v => v != null).ToList());
        }

        public static List<T> QueryViewDataCollectionAsList<T>(RiaSession session, IEnumerable sourceEntities, int depth, IEnumerable<Filter> filter) where T : ViewData
        {
            return QueryItems<T>(session, sourceEntities, depth, filter, null);
        }

        /// <summary>
        /// Only the count when it is known, else the loaded items at depth 0.
        /// </summary>
        public static LazyViewDataCollection<T> QueryLazyViewDataCollection<T>(RiaSession session, long? count, IEnumerable sourceEntities) where T : ViewData
        {
            return count.HasValue ? new LazyViewDataCollection<T>(count.Value) : new LazyViewDataCollection<T>(QueryItems<T>(session, sourceEntities, 1, null, null));
        }

        public static LazyViewDataCollection<T> QueryLazyViewDataCollection<T>(RiaSession session, IEnumerable sourceEntities, int depth, IEnumerable<Filter> filter) where T : ViewData
        {
            return QueryLazyViewDataCollection<T>(session, sourceEntities, depth, filter, null, null);
        }

        public static LazyViewDataCollection<T> QueryLazyViewDataCollection<T>(RiaSession session, IEnumerable sourceEntities, int depth, IEnumerable<Filter> filter, GrandChildCounts grandChildCounts) where T : ViewData
        {
            return QueryLazyViewDataCollection<T>(session, sourceEntities, depth, filter, grandChildCounts, null);
        }

        /// <summary>
        /// The counts per view data type when they are known and nothing is left to load,
        /// else the loaded items.
        /// </summary>
        public static LazyViewDataCollection<T> QueryLazyViewDataCollection<T>(RiaSession session, IEnumerable sourceEntities, int depth, IEnumerable<Filter> filter, GrandChildCounts grandChildCounts, Dictionary<string, long> countPerViewDataType) where T : ViewData
        {
            var items = sourceEntities == null ? new List<object>() : sourceEntities.Cast<object>().ToList();
            if (countPerViewDataType != null && items.Count == 0)
            {
                return new LazyViewDataCollection<T>(countPerViewDataType);
            }
            return new LazyViewDataCollection<T>(QueryItems<T>(session, items, depth, filter, grandChildCounts));
        }

        /// <summary>
        /// The entities with these ids; an id whose entity is not found is left out.
        /// </summary>
        public static List<T> QueryEntityCollection<T>(RiaSession session, IEnumerable<EntityId> entityIds) where T : class
        {
            var result = new List<T>();
            foreach (var entityId in entityIds)
            {
                var entity = EntityService.QueryEntity<T>(session, entityId);
                if (entity != null)
                {
                    result.Add(entity);
                }
            }
            return result;
        }

        private static List<T> QueryItems<T>(RiaSession session, IEnumerable sourceEntities, int depth, IEnumerable<Filter> filter, GrandChildCounts grandChildCounts) where T : ViewData
        {
            var result = new List<T>();
            if (sourceEntities == null)
            {
                return result;
            }
            int childDepth = Math.Max(0, depth - 1);
            foreach (var item in sourceEntities)
            {
                var viewData = QueryItem(session, typeof(T), item, null, null, childDepth, filter, grandChildCounts) as T;
                if (viewData != null)
                {
                    result.Add(viewData);
                }
            }
            return result;
        }

        private static ViewData QueryItem(RiaSession session, Type viewDataType, object item, object parentEntity, Type entityType, int depth, IEnumerable<Filter> filter, GrandChildCounts grandChildCounts)
        {
            if (item == null)
            {
                return null;
            }
            if (item is KeyValuePair<object, Type>)
            {
                var pair = (KeyValuePair<object, Type>)item;
                viewDataType = pair.Value ?? viewDataType;
                item = pair.Key;
                if (item == null)
                {
                    return null;
                }
            }
            var service = GetServiceFor(viewDataType, item);
            ChildCounts childCounts = null;
            EntityId entityId;
            if (grandChildCounts != null && EntityService.TryGetEntityId(session, item, out entityId))
            {
                grandChildCounts.TryGetChildCount(entityId.Id, out childCounts);
            }
            var viewData = service.Query(session, viewDataType, item, parentEntity, entityType, depth, filter, childCounts);
            if (filter != null && viewData != null && viewData.Filter == null)
            {
                viewData.Filter = filter.Select(f => f.ToXml()).ToList();
            }
            return viewData;
        }

        #endregion

        #region init

        public static T InitViewData<T>(RiaSession session) where T : ViewData
        {
            return InitViewData<T>(session, null, null, 1, null);
        }

        public static T InitViewData<T>(RiaSession session, object parentEntity) where T : ViewData
        {
            return InitViewData<T>(session, parentEntity, null, 1, null);
        }

        public static T InitViewData<T>(RiaSession session, object parentEntity, int depth) where T : ViewData
        {
            return InitViewData<T>(session, parentEntity, null, depth, null);
        }

        public static T InitViewData<T>(RiaSession session, object parentEntity, int depth, IEnumerable<Filter> filter) where T : ViewData
        {
            return InitViewData<T>(session, parentEntity, null, depth, filter);
        }

        /// <summary>
        /// A new view data of type T for an entity to be created under parentEntity.
        /// </summary>
        public static T InitViewData<T>(RiaSession session, object parentEntity, Type entityType, int depth, IEnumerable<Filter> filter) where T : ViewData
        {
            return (T)GetService(typeof(T)).Init(session, typeof(T), parentEntity, entityType, depth, filter);
        }

        /// <summary>
        /// The same in the revision context of the view data that asks for it (see the QueryViewData
        /// of this form): identifier names the parent when none is handed in, and at a baseline
        /// revisionFilter (filter XML) takes the place of filter when given. A new view data has no
        /// entity and so no revision: queryAllRevisions has nothing to select here.
        /// </summary>
        public static T InitViewData<T>(RiaSession session, object parentEntity, Type entityType, int depth, IEnumerable<Filter> filter,
            bool queryAllRevisions, bool isBaseLine, IEnumerable<string> revisionFilter, long revisionIdentifier, EntityId identifier) where T : ViewData
        {
            object parent = parentEntity ?? (identifier == null ? null : EntityService.QueryEntity(session, identifier));
            bool atBaseLine = isBaseLine && revisionIdentifier > 0;
            return InitViewData<T>(session, parent, entityType, depth, atBaseLine && revisionFilter != null ? RiaService.GetFilter(revisionFilter) : filter);
        }

        public static ViewData InitViewData(RiaSession session, string viewDataTypeFullName, object parentEntity, int depth, IEnumerable<Filter> filter)
        {
            var viewDataType = FindViewDataType(viewDataTypeFullName);
            return GetService(viewDataType).Init(session, viewDataType, parentEntity, null, depth, filter);
        }

        #endregion

        #region write

        /// <summary>
        /// Creates the entity of a new view data under the entity its OwnerEntityId names and
        /// returns the new entity's id.
        /// </summary>
        public static EntityId InsertViewData(RiaSession session, ViewData viewData)
        {
            object parentEntity = viewData.OwnerEntityId == null ? null : EntityService.QueryEntity(session, viewData.OwnerEntityId);
            object entity = GetService(viewData.GetType()).Insert(session, viewData, parentEntity, null);
            session.SaveOrUpdate(entity);
            return EntityService.GetEntityId(session, entity);
        }

        /// <summary>
        /// Writes the view data back to its entity.
        /// </summary>
        public static void UpdateViewData(RiaSession session, ViewData viewData)
        {
            object entity = EntityService.QueryEntity(session, viewData.EntityId);
            if (entity == null)
            {
                throw new Ixtevo.RiaFramework.RiaServiceInterface.MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityDeleted, string.Format("{0} no longer exists.", viewData.EntityId));
            }
            UpdateViewData(session, entity, viewData);
        }

        public static void UpdateViewData(RiaSession session, object targetEntity, ViewData viewData)
        {
            GetService(viewData.GetType()).Update(session, targetEntity, viewData);
        }

        public static void DeleteViewData(RiaSession session, ViewDataId viewDataId)
        {
            object entity = EntityService.QueryEntity(session, viewDataId.EntityId);
            if (entity != null)
            {
                GetService(FindViewDataType(viewDataId.ViewDataTypeId)).Delete(session, entity);
            }
        }

        /// <summary>
        /// Makes the owned entities match the view data collection the client sent: a view data
        /// with the id of an owned entity updates it, one without creates an entity under the
        /// owner, and an owned entity no view data names is deleted unless the collection holds
        /// only a filtered part of them.
        /// </summary>
        public static void SaveOwnedEntityList<TEntity, TViewData>(RiaSession session, object ownerEntity, IEnumerable<TEntity> ownedEntities, ViewDataCollection<TViewData> viewDatas) where TViewData : ViewData
        {
            if (viewDatas == null || viewDatas.Items == null)
            {
                return;
            }
            var owned = (ownedEntities ?? Enumerable.Empty<TEntity>()).Where(e => e != null)
                .Select(e => new KeyValuePair<EntityId, TEntity>(EntityService.GetEntityId(session, e), e))
                .ToList();
            var kept = new HashSet<EntityId>(EntityId.VersionIndependentComparer);
            foreach (var viewData in viewDatas.Items.Where(v => v != null))
            {
                var existing = viewData.EntityId == null ? null
                    : owned.Where(o => o.Key.EqualsIgnoreVersion(viewData.EntityId)).Select(o => (KeyValuePair<EntityId, TEntity>?)o).FirstOrDefault();
                var service = GetService(viewData.GetType());
                if (existing.HasValue)
                {
                    service.Update(session, existing.Value.Value, viewData);
                    // An update may delete the entity (a step flagged deleted); saving it again
                    // would store it anew.
                    var wrapper = existing.Value.Value as AbstractDomainEntityWrapper;
                    if (wrapper == null || !wrapper.IsEntityDeleted)
                    {
                        session.SaveOrUpdate(existing.Value.Value);
                    }
                    kept.Add(existing.Value.Key);
                }
                else
                {
                    var entity = service.Insert(session, viewData, ownerEntity, null);
                    session.SaveOrUpdate(entity);
                }
            }
            if (viewDatas.IsFiltered || viewDatas.IsSubset)
            {
                return;
            }
            foreach (var removed in owned.Where(o => !kept.Contains(o.Key)).ToList())
            {
                EntityViewDataServiceBase service;
                if (TryGetService(typeof(TViewData), out service))
                {
                    service.Delete(session, removed.Value);
                }
                else
                {
                    session.Delete(removed.Value);
                }
            }
        }

        #endregion

        #region extensions

        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities<TParentViewData>(RiaSession session, string extensionPointName, object parentEntity, IEnumerable<Filter> filter) where TParentViewData : ViewData
        {
            return LoadExtendingEntities<TParentViewData>(session, extensionPointName, parentEntity, filter, null);
        }

        /// <summary>
        /// The entities the extension services add to the parent's extension point, each with its
        /// view data type. With counts (depth 0), the view data types already counted are left
        /// out: they are sent as counts.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities<TParentViewData>(RiaSession session, string extensionPointName, object parentEntity, IEnumerable<Filter> filter, ChildCounts childCounts) where TParentViewData : ViewData
        {
            var counted = childCounts == null ? null : childCounts.GetExtensionChildrenCounts(extensionPointName);
            var result = new List<KeyValuePair<object, Type>>();
            foreach (var serviceType in _services.Value.Values.Select(s => s.GetType()).Distinct())
            {
                MethodInfo method = serviceType.GetMethod("LoadExtendingEntities", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly, null,
                    new[] { typeof(RiaSession), typeof(Type), typeof(string), typeof(object), typeof(IEnumerable<Filter>) }, null);
                if (method == null)
                {
                    continue;
                }
                var entities = (IEnumerable<KeyValuePair<object, Type>>)method.Invoke(null, new object[] { session, typeof(TParentViewData), extensionPointName, parentEntity, filter });
                if (entities != null)
                {
                    result.AddRange(entities.Where(e => counted == null || e.Value == null || !counted.ContainsKey(e.Value.FullName)));
                }
            }
            return result;
        }

        /// <summary>
        /// The children (properties marked as child views) and extension children of a view data
        /// type, with their entity types, down the given number of levels.
        /// </summary>
        internal static ViewDataChildEntityInformation GetChildEntityInformation(Type viewDataType, int levels)
        {
            EntityViewDataServiceBase service;
            var information = new ViewDataChildEntityInformation(viewDataType, TryGetService(viewDataType, out service) ? service.EntityType : typeof(object));
            if (levels <= 0)
            {
                return information;
            }
            foreach (var property in viewDataType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!Attribute.IsDefined(property, typeof(ViewDataChildViewAttribute)))
                {
                    continue;
                }
                var childViewDataType = ChildViewDataType(property.PropertyType);
                if (childViewDataType != null)
                {
                    information.Children[property.Name] = GetChildEntityInformation(childViewDataType, levels - 1);
                }
            }
            foreach (var extension in _services.Value.Keys)
            {
                foreach (var attribute in ViewDataExtensionAttribute.GetFromType(extension).Where(a => a.ParentViewDataTypeId == viewDataType.FullName))
                {
                    List<ViewDataChildEntityInformation> extensionChildren;
                    if (!information.ExtensionChildren.TryGetValue(attribute.ExtensionPointName, out extensionChildren))
                    {
                        extensionChildren = new List<ViewDataChildEntityInformation>();
                        information.ExtensionChildren.Add(attribute.ExtensionPointName, extensionChildren);
                    }
                    extensionChildren.Add(GetChildEntityInformation(extension, levels - 1));
                }
            }
            return information;
        }

        private static Type ChildViewDataType(Type propertyType)
        {
            if (typeof(ViewData).IsAssignableFrom(propertyType))
            {
                return propertyType;
            }
            if (propertyType.IsGenericType)
            {
                var definition = propertyType.GetGenericTypeDefinition();
                if (definition == typeof(ViewDataCollection<>) || definition == typeof(LazyViewDataCollection<>))
                {
                    return propertyType.GetGenericArguments()[0];
                }
            }
            return null;
        }

        #endregion
    }
}

namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// What every view-data service offers <see cref="ViewDataServiceFactory"/>: read a view data
    /// from an entity (query), prepare a new one under a parent (init), write one back (update),
    /// create the entity of a new one (insert) and delete the entity. The generic bases below
    /// turn these into the CopyFrom/CopyTo methods the services override. The static helpers
    /// filter a role's children for the services.
    /// </summary>
    public abstract class EntityViewDataServiceBase : IEntityViewDataService, IViewDataService
    {
        public abstract Type ViewDataType { get; }

        public abstract Type EntityType { get; }

        internal abstract ViewData Query(RiaSession session, Type viewDataType, object sourceEntity, object parentEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts);

        internal abstract void QueryInto(RiaSession session, ViewData resultViewData, object sourceEntity, object parentEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts);

        internal abstract ViewData Init(RiaSession session, Type viewDataType, object parentEntity, Type entityType, int depth, IEnumerable<Filter> filter);

        internal abstract object Insert(RiaSession session, ViewData viewData, object parentEntity, object parentViewDataContextEntity);

        internal abstract void Update(RiaSession session, object targetEntity, ViewData viewData);

        internal abstract void Delete(RiaSession session, object entity);

        internal abstract bool CanRead(object entity);

        /// <summary>
        /// The revision of the entity at the revision point (its last one at or before it), for a
        /// service that reads revisions; null when the service reads none or the entity had none.
        /// </summary>
        internal virtual object QueryRevision(RiaSession session, object entity, long revisionPointId)
        {
            return null;
        }

        /// <summary>
        /// The items of a role that pass the filters for it (see <see cref="FilterService"/>).
        /// </summary>
        public static IEnumerable<object> GetItems(RiaSession session, IEnumerable items, string roleName, IEnumerable<Filter> filter)
        {
            return FilterService.GetItems(session, items, roleName, filter);
        }

        public static IEnumerable<T> GetItems<T>(RiaSession session, IEnumerable<T> items, string roleName, IEnumerable<Filter> filter)
        {
            return FilterService.GetItems(session, items, roleName, filter);
        }

        /// <summary>
        /// The same; with applyStaticFilter the items whose type a type filter forbids to the
        /// session (e.g. by the user's profile) are left out as well.
        /// </summary>
        public static IEnumerable<T> GetItems<T>(RiaSession session, IEnumerable<T> items, string roleName, IEnumerable<Filter> filter, bool applyStaticFilter)
        {
            var result = FilterService.GetItems(session, items, roleName, filter);
            return applyStaticFilter ? result.Where(item => item == null || !FilterService.IsTypeForbidden(session, item.GetType())).ToList() : result;
        }

        /// <summary>
        /// The entities (with their view data type) that this service's view data adds to an
        /// extension point of a parent. A service whose view data extends a parent declares its
        /// own static method of this name and signature; this one adds none.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            return Enumerable.Empty<KeyValuePair<object, Type>>();
        }
    }

    /// <summary>
    /// A view-data service for view data of type TViewData read from entities of type TEntity
    /// (an entity or wrapper type; object for view data that is not read from one entity).
    /// </summary>
    public abstract class EntityViewDataServiceBase<TViewData, TEntity> : EntityViewDataServiceBase, IViewDataService<TViewData>
        where TViewData : ViewData, new()
        where TEntity : class
    {
        private ViewDataChildEntityInformation _childInformation;

        public override Type ViewDataType
        {
            get { return typeof(TViewData); }
        }

        public override Type EntityType
        {
            get { return typeof(TEntity); }
        }

        #region overridables

        /// <summary>
        /// Copies the entity into the view data; sourceEntity is null when a new view data is
        /// prepared under parentEntity.
        /// </summary>
        protected virtual void CopyFromEntity(RiaSession session, TViewData resultViewData, object parentEntity, TEntity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

        /// <summary>
        /// The same with the counts of the entity's children, for a service that sends counts
        /// instead of children at depth 0; calls the variant without counts unless overridden.
        /// </summary>
        protected virtual void CopyFromEntity(RiaSession session, TViewData resultViewData, object parentEntity, TEntity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            this.CopyFromEntity(session, resultViewData, parentEntity, sourceEntity, entityType, depth, filter);
        }

        protected virtual void AfterCopyFromEntity(RiaSession session, TViewData resultViewData, object parentEntity, TEntity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

        protected virtual void CopyToEntity(RiaSession session, TEntity targetEntity, TViewData sourceViewData)
        {
        }

        protected virtual void AfterCopyToEntity(RiaSession session, TEntity targetEntity, TViewData sourceViewData)
        {
        }

        /// <summary>
        /// A new entity under the parent: a new wrapper for a wrapper type, else an entity made
        /// with its (RiaSession) or parameterless constructor.
        /// </summary>
        protected virtual TEntity CreateEntity(RiaSession session, object parentEntity)
        {
            Type type = typeof(TEntity);
            if (EntityWrapperInformation.IsKnownEntityWrapperInstanceType(type))
            {
                return (TEntity)EntityService.GetWrapperInstance(session, type.FullName);
            }
            if (!type.IsAbstract && !type.IsInterface)
            {
                ConstructorInfo withSession = type.GetConstructor(new[] { typeof(RiaSession) });
                if (withSession != null)
                {
                    return (TEntity)withSession.Invoke(new object[] { session });
                }
                if (type.GetConstructor(Type.EmptyTypes) != null)
                {
                    return (TEntity)Activator.CreateInstance(type);
                }
            }
            throw new NotSupportedException(string.Format("{0} cannot create entities of type {1}.", this.GetType().FullName, type.FullName));
        }

        protected virtual TEntity CreateEntity(RiaSession session, object parentEntity, TViewData sourceViewData)
        {
            return this.CreateEntity(session, parentEntity);
        }

        protected virtual TEntity CreateEntity(RiaSession session, object parentEntity, TViewData sourceViewData, object parentViewDataContextEntity)
        {
            return this.CreateEntity(session, parentEntity, sourceViewData);
        }

        /// <summary>
        /// The entity of the view data when it has one that still exists, else a new one.
        /// </summary>
        protected virtual TEntity GetOrCreateEntity(RiaSession session, object parentEntity, TViewData sourceViewData)
        {
            TEntity existing = sourceViewData != null && sourceViewData.EntityId != null ? EntityService.QueryEntity<TEntity>(session, sourceViewData.EntityId) : null;
            return existing ?? this.CreateEntity(session, parentEntity, sourceViewData);
        }

        protected virtual TEntity GetOrCreateEntity(RiaSession session, object parentEntity, TViewData sourceViewData, object parentViewDataContextEntity)
        {
            TEntity existing = sourceViewData != null && sourceViewData.EntityId != null ? EntityService.QueryEntity<TEntity>(session, sourceViewData.EntityId) : null;
            return existing ?? this.CreateEntity(session, parentEntity, sourceViewData, parentViewDataContextEntity);
        }

        /// <summary>
        /// Filters this service adds to the client's for the entity's children.
        /// </summary>
        protected virtual IEnumerable<Filter> AppendAdditionalFilter(RiaSession session, object parentEntity, TEntity sourceEntity, Type entityType, IEnumerable<Filter> alreadyExistingFilter)
        {
            return Enumerable.Empty<Filter>();
        }

        protected virtual void DeleteEntity(RiaSession session, object entity)
        {
            session.Delete(entity);
        }

        /// <summary>
        /// Whether a write is made even when the entity changed since the client read it.
        /// </summary>
        protected virtual bool IgnoreVersionConflicts
        {
            get { return false; }
        }

        /// <summary>
        /// Whether <see cref="GetGrandChildCounts"/> counts the grandchildren, so that children
        /// sent at depth 0 carry counts instead of their own children.
        /// </summary>
        protected virtual bool EnableCalculationOfGrandChildCountForLazyLoading
        {
            get { return false; }
        }

        /// <summary>
        /// For each child of the entity in a role of this view data, the number of its own
        /// children in the roles of the child's view data, counted on the entities.
        /// </summary>
        protected virtual GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataChildEntityInformation)
        {
            var grandChildCounts = new GrandChildCounts();
            object entity = EntityService.QueryEntity(session, entityId);
            if (entity == null)
            {
                return grandChildCounts;
            }
            foreach (var role in viewDataChildEntityInformation.Children)
            {
                var children = ReadRole(entity, role.Key);
                if (children == null)
                {
                    continue;
                }
                foreach (var child in children.Cast<object>().Where(c => c != null))
                {
                    EntityId childId;
                    if (!EntityService.TryGetEntityId(session, child, out childId))
                    {
                        continue;
                    }
                    var childCounts = new ChildCounts();
                    foreach (var grandChildRole in role.Value.Children.Keys)
                    {
                        var grandChildren = ReadRole(child, grandChildRole);
                        if (grandChildren != null)
                        {
                            childCounts.SetChildCountForRoleName(grandChildRole, EntityService.Instance.CountEntityCollection(session, grandChildren));
                        }
                    }
                    grandChildCounts.Add(childId.Id, childCounts);
                }
            }
            return grandChildCounts;
        }

        #endregion

        #region helpers for the services

        /// <summary>
        /// The counts of the grandchildren under the entity, when this service counts them;
        /// otherwise no counts, and the children load their own children.
        /// </summary>
        protected GrandChildCounts GetGrandChildCounts(RiaSession session, EntityId entityId)
        {
            if (!this.EnableCalculationOfGrandChildCountForLazyLoading || entityId == null)
            {
                return new GrandChildCounts();
            }
            if (_childInformation == null)
            {
                _childInformation = ViewDataServiceFactory.GetChildEntityInformation(typeof(TViewData), 2);
            }
            return this.CountGrandChildEntities(session, entityId, _childInformation);
        }

        protected EntityId GetEntityId(RiaSession session, object entityOrWrapper)
        {
            return EntityService.GetEntityId(session, entityOrWrapper);
        }

        #endregion

        #region EntityViewDataServiceBase

        internal override bool CanRead(object entity)
        {
            return entity is TEntity;
        }

        /// <summary>
        /// A view data of the type asked for when it derives from TViewData without a service of
        /// its own, else of TViewData.
        /// </summary>
        private static TViewData NewViewData(Type viewDataType)
        {
            return viewDataType != null && viewDataType != typeof(TViewData) && typeof(TViewData).IsAssignableFrom(viewDataType) && !viewDataType.IsAbstract
                ? (TViewData)Activator.CreateInstance(viewDataType)
                : new TViewData();
        }

        internal override ViewData Query(RiaSession session, Type viewDataType, object sourceEntity, object parentEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            var resultViewData = NewViewData(viewDataType);
            this.QueryInto(session, resultViewData, sourceEntity, parentEntity, entityType, depth, filter, childCounts);
            return resultViewData;
        }

        internal override void QueryInto(RiaSession session, ViewData viewData, object sourceEntity, object parentEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            var resultViewData = (TViewData)viewData;
            object entity = this.ToServedEntity(session, sourceEntity);
            EntityId entityId;
            if (entity != null && resultViewData.EntityId == null && EntityService.TryGetEntityId(session, entity, out entityId))
            {
                resultViewData.EntityId = entityId;
            }
            resultViewData.AreLazyChildrenLoaded = depth > 0;
            this.CopyFrom(session, resultViewData, parentEntity, entity, entityType ?? (entity != null ? entity.GetType() : typeof(TEntity)), depth, filter, childCounts ?? new ChildCounts());
        }

        /// <summary>
        /// Reads the entity into the view data with the filters of this service added.
        /// </summary>
        internal virtual void CopyFrom(RiaSession session, TViewData resultViewData, object parentEntity, object entity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            var typedEntity = (TEntity)entity;
            var effectiveFilter = this.WithAdditionalFilter(session, parentEntity, typedEntity, entityType, filter);
            this.CopyFromEntity(session, resultViewData, parentEntity, typedEntity, entityType, depth, effectiveFilter, childCounts);
            this.AfterCopyFromEntity(session, resultViewData, parentEntity, typedEntity, entityType, depth, effectiveFilter);
        }

        internal override ViewData Init(RiaSession session, Type viewDataType, object parentEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var resultViewData = NewViewData(viewDataType);
            if (parentEntity != null)
            {
                EntityId ownerId;
                if (EntityService.TryGetEntityId(session, parentEntity, out ownerId))
                {
                    resultViewData.OwnerEntityId = ownerId;
                }
            }
            resultViewData.AreLazyChildrenLoaded = depth > 0;
            var effectiveFilter = this.WithAdditionalFilter(session, parentEntity, null, entityType ?? typeof(TEntity), filter);
            this.CopyFromEntity(session, resultViewData, parentEntity, null, entityType ?? typeof(TEntity), depth, effectiveFilter, new ChildCounts());
            this.AfterCopyFromEntity(session, resultViewData, parentEntity, null, entityType ?? typeof(TEntity), depth, effectiveFilter);
            return resultViewData;
        }

        internal override object Insert(RiaSession session, ViewData viewData, object parentEntity, object parentViewDataContextEntity)
        {
            var sourceViewData = (TViewData)viewData;
            TEntity entity = this.CreateEntity(session, parentEntity, sourceViewData, parentViewDataContextEntity);
            this.CopyToEntity(session, entity, sourceViewData);
            this.AfterCopyToEntity(session, entity, sourceViewData);
            return entity;
        }

        /// <summary>
        /// A write on an entity that changed since the client read it is refused, unless the
        /// service ignores version conflicts.
        /// </summary>
        internal override void Update(RiaSession session, object targetEntity, ViewData viewData)
        {
            var sourceViewData = (TViewData)viewData;
            var entity = (TEntity)this.ToServedEntity(session, targetEntity);
            if (!this.IgnoreVersionConflicts && sourceViewData.EntityId != null && sourceViewData.EntityId.Version >= 0
                && EntityService.GetEntityId(session, entity).EqualsIgnoreVersion(sourceViewData.EntityId)
                && EntityService.GetEntityVersion(entity) != sourceViewData.EntityId.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, string.Format("{0} was changed by another user.", sourceViewData.EntityId));
            }
            this.CopyToEntity(session, entity, sourceViewData);
            this.AfterCopyToEntity(session, entity, sourceViewData);
        }

        internal override void Delete(RiaSession session, object entity)
        {
            this.DeleteEntity(session, entity);
        }

        #endregion

        internal IEnumerable<Filter> WithAdditionalFilter(RiaSession session, object parentEntity, TEntity entity, Type entityType, IEnumerable<Filter> filter)
        {
            var existing = (filter ?? Enumerable.Empty<Filter>()).ToList();
            var additional = this.AppendAdditionalFilter(session, parentEntity, entity, entityType, existing);
            return additional == null ? existing : existing.Concat(additional).ToList();
        }

        /// <summary>
        /// The entity in the form this service reads: a wrapper of the wrapper type it serves, or
        /// the entity inside a wrapper it was handed.
        /// </summary>
        internal object ToServedEntity(RiaSession session, object entity)
        {
            if (entity == null || entity is TEntity)
            {
                return entity;
            }
            if (EntityWrapperInformation.IsKnownEntityWrapperInstanceType(typeof(TEntity)))
            {
                return EntityService.GetWrapperInstance(session, typeof(TEntity).FullName, entity);
            }
            var wrapper = entity as IDomainEntityWrapper;
            if (wrapper != null && wrapper.GetInstance() is TEntity)
            {
                return wrapper.GetInstance();
            }
            return entity;
        }

        private static IEnumerable ReadRole(object entity, string roleName)
        {
            PropertyInfo property = entity.GetType().GetProperty(roleName, BindingFlags.Public | BindingFlags.Instance);
            if (property == null || !typeof(IEnumerable).IsAssignableFrom(property.PropertyType) || property.PropertyType == typeof(string))
            {
                return null;
            }
            return property.GetValue(entity, null) as IEnumerable;
        }
    }

    /// <summary>
    /// A view-data service for view data read from an entity or, in the history, from a revision
    /// of it: a TRevision is read through the CopyFromEntityRevision methods.
    /// </summary>
    public abstract class EntityAndRevisionViewDataServiceBase<TViewData, TEntity, TRevision> : EntityViewDataServiceBase<TViewData, TEntity>
        where TViewData : ViewData, new()
        where TEntity : class
        where TRevision : class
    {
        protected virtual void CopyFromEntityRevision(RiaSession session, TViewData resultViewData, object parentEntity, TRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
        }

        protected virtual void CopyFromEntityRevision(RiaSession session, TViewData resultViewData, object parentEntity, TRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            this.CopyFromEntityRevision(session, resultViewData, parentEntity, sourceEntity, depth, filter);
        }

        protected virtual void AfterCopyFromEntityRevision(RiaSession session, TViewData resultViewData, object parentEntity, TRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
        }

        /// <summary>
        /// The entity's revision at the revision point (its last one at or before it), null when it
        /// had none; a service whose view data is shown at baselines reads it here.
        /// </summary>
        protected virtual TRevision QueryEntityRevision(RiaSession session, TEntity entity, long revisionPointId)
        {
            return null;
        }

        internal override bool CanRead(object entity)
        {
            return entity is TEntity || entity is TRevision;
        }

        internal override object QueryRevision(RiaSession session, object entity, long revisionPointId)
        {
            if (entity is TRevision && !(entity is TEntity))
            {
                return entity;
            }
            var served = this.ToServedEntity(session, entity) as TEntity;
            return served == null ? null : this.QueryEntityRevision(session, served, revisionPointId);
        }

        internal override void CopyFrom(RiaSession session, TViewData resultViewData, object parentEntity, object entity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            var revision = entity as TRevision;
            if (revision == null || entity is TEntity)
            {
                base.CopyFrom(session, resultViewData, parentEntity, entity, entityType, depth, filter, childCounts);
                return;
            }
            var effectiveFilter = (filter ?? Enumerable.Empty<Filter>()).ToList();
            this.CopyFromEntityRevision(session, resultViewData, parentEntity, revision, depth, effectiveFilter, childCounts);
            this.AfterCopyFromEntityRevision(session, resultViewData, parentEntity, revision, depth, effectiveFilter);
        }
    }

    /// <summary>
    /// A view-data service for view data read only from revisions.
    /// </summary>
    public abstract class RevisionViewDataServiceBase<TViewData, TRevision> : EntityViewDataServiceBase<TViewData, TRevision>
        where TViewData : ViewData, new()
        where TRevision : class
    {
        protected virtual void CopyFromEntityRevision(RiaSession session, TViewData resultViewData, object parentEntity, TRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
        }

        protected virtual void CopyFromEntityRevision(RiaSession session, TViewData resultViewData, object parentEntity, TRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            this.CopyFromEntityRevision(session, resultViewData, parentEntity, sourceEntity, depth, filter);
        }

        internal override void CopyFrom(RiaSession session, TViewData resultViewData, object parentEntity, object entity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            this.CopyFromEntityRevision(session, resultViewData, parentEntity, (TRevision)entity, depth, (filter ?? Enumerable.Empty<Filter>()).ToList(), childCounts);
        }
    }
}

/*
 * Holds the client-side state of one node in a tree of view models and moves it to and from
 * ViewData transfer objects. Init moves a model from UnInitialized to OutOfSync.
 * InternalCopyFromViewData writes incoming data under the write lock and marks the model
 * Synchronized, while GetViewData reads it back under the read lock. Children come from the
 * overridable GetChildren and are added or removed by reflection over collection fields. The
 * parent is held weakly, and filters and the auto-refresh setting fall back to models higher up.
 * Property changes are dispatched through the view service and set a dirty flag that climbs to the
 * parents, and refresh requests are built per DataServiceKind and handed to ViewModelService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public partial class ViewModel : INotifyPropertyChanged, INotifyPropertyChanging
    {
        #region Static Members

        /// <summary>
        /// Last instance id handed out, shared by all view models; it starts at 0, so the first id
        /// returned by GetNextViewModelInstanceId is 1.
        /// </summary>
        private static long _currentViewModelInstanceId;
        /// <summary>
        /// Per-type answers of HasLazyLoadedChildren, so the reflection scan runs once per runtime
        /// type; every read and write of the static dictionary goes through this locker because it
        /// is shared across threads.
        /// </summary>
        private static readonly object _hasLazyLoadedChildrenCacheLocker = new object();
        private static readonly Dictionary<Type, bool> _hasLazyLoadedChildrenCache = new Dictionary<Type, bool>();
        /// <summary>
        /// Lock wait in milliseconds used by the parameterless TryEnter methods; after 20000 ms the
        /// callers in this class give up and throw TimeoutException.
        /// </summary>
        private const int DEFAULT_LOCK_TIMEOUT = 20000;
        /// <summary>
        /// One lock per instance guards the copy to and from view data. Under NoRecursion, a thread
        /// that already holds it and enters again gets a LockRecursionException instead of a nested
        /// lock, so GetViewData must not be called while the same thread holds the write lock.
        /// </summary>
        private readonly ReaderWriterLockSlim _readerWriterLockSlim = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        /// <summary>
        /// Used for the IsDirtyFunction.
        /// Because the DataViewSinces PropertyChanged Event don't known the real reason of the PropertyChange that call the Dirty Function, we have to categoies which properties should be ignored.
        /// Hopefully we don't have the MVC-Dependancy than never, because for this I need to be aware of the current Mode.
        /// </summary>
        private static readonly string[] _ignoredPropertiesForSettingDirtyFlag =
        {
            "IsValid", 
            "IsSelected", 
            "IsSelectedThreeState", 
            "IsExpanded", 
            "IsRefreshing", 
            "IsChanging", 
            "IsDirty",
            "IsReadOnly", 
            "SelfAndChildrenAreValid",
            "ViewModelState",
            "ViewModelWasSynchronizedAtLeastOnce" ,
            "AreLazyChildrenLoaded", 
            "Selected" ,
            "EntityId",
        };

        #endregion

        /// <summary>
        /// Drawn from the static counter in the constructor and never changed; it is copied into
        /// each ViewData made by GetViewData and sent in refresh requests.
        /// </summary>
        private readonly long _instanceId;
        private bool _isRefreshing;
        private bool _isChanging;
        private bool _areLazyChildrenLoaded;
        private EntityId _entityId;
        private EntityId _ownerEntityId;
        private ViewModelState _viewModelState;
        private bool _viewModelWasSynchronizedAtLeastOnce;
        /// <summary>
        /// Backs both IsMarked and IsMarkedThreeState. It starts as false, unlike _isSelected which
        /// starts as null, so a new model reads IsMarkedThreeState false and IsSelectedThreeState
        /// null.
        /// </summary>
        private bool? _isMarked = false;
        private bool? _isSelected;
        /// <summary>
        /// Weak, so a child does not keep its parent alive; once the parent is collected,
        /// ParentViewModel returns null and this model counts as top-most.
        /// </summary>
        private WeakReference _parentViewModel;
        /// <summary>
        /// Filters set on this model only; the Filter property falls back to the top-most model's
        /// list when this one is empty.
        /// </summary>
        private readonly IList<Filter> _filter = new List<Filter>();
        private bool _isDirty;

        /// <summary>
        /// Fixed per runtime type by the constructor; used for ViewDataId, for
        /// HasLazyLoadedChildren and, through ViewDataId, in refresh requests.
        /// </summary>
        private readonly Type _viewDataType;

        /// <summary>
        /// Resolves the view data type from the ViewModel attribute of the runtime type. The plain
        /// ViewModel class falls back to ViewData, and any derived type without the attribute
        /// cannot be constructed. The instance id is drawn last, so a constructor that throws does
        /// not use up an id.
        /// </summary>
        public ViewModel()
        {
            var viewModelAttribute = ViewModelAttribute.GetFromType(GetType());

            if (viewModelAttribute != null)
                _viewDataType = viewModelAttribute.ViewDataType;
            else if (GetType() == typeof(ViewModel))
                _viewDataType = typeof (ViewData);
            else
                throw new InvalidOperationException("The ViewModel has no ViewModel attribute assigned.");

            _instanceId = GetNextViewModelInstanceId();
        }

        private Type ViewDataType
        {
            get { return _viewDataType; }
        }

        /// <summary>
        /// Is set if the refresh process is running.
        /// </summary>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            private set
            {
                _isRefreshing = value;
                FirePropertyChanged("IsRefreshing");
            }
        }

        /// <summary>
        /// Is set if the data of the viewmodel is changing (like adding or removing childviews.).
        /// </summary>
        public bool IsChanging
        {
            get { return _isChanging; }
            private set
            {
                _isChanging = value;
                FirePropertyChanged("IsChanging");
            }
        }

        /// <summary>
        /// Determines if the refresh services will load the children of the ViewModel with the Ria Refresh service or not.
        /// </summary>
        public bool HasLazyLoadedChildren
        {
            get
            {
                bool result;
                // The cache is filled lazily under the lock. The first read for a type scans its
                // view data type and stores the answer, and later reads from any instance of the
                // same type return the stored value. Because ViewDataType depends only on the
                // runtime type, keying by type gives the same answer as a per-instance scan.
                lock (_hasLazyLoadedChildrenCacheLocker)
                {
                    if (!_hasLazyLoadedChildrenCache.TryGetValue(GetType(), out result))
                    {
                        // True when any instance field or property of the view data type, public
                        // or not, is a constructed LazyViewDataCollection<T>. A List<T> or a
                        // subclass of LazyViewDataCollection<T> does not count, because the
                        // generic definition is compared exactly.
                        result = (ViewDataType != null &&
                                  (ViewDataType
                                       .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                                  BindingFlags.FlattenHierarchy |
                                                  BindingFlags.GetField)
                                       .Any(fieldInfo => IsLazyViewDataCollection(fieldInfo.FieldType)) ||
                                   ViewDataType.GetProperties(BindingFlags.Instance | BindingFlags.Public |
                                                              BindingFlags.NonPublic |
                                                              BindingFlags.FlattenHierarchy |
                                                              BindingFlags.GetProperty)
                                       .Any(propertyInfo => IsLazyViewDataCollection(propertyInfo.PropertyType))));

                        _hasLazyLoadedChildrenCache.Add(GetType(), result);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Non-generic types return false before GetGenericTypeDefinition is called, which would
        /// throw for them.
        /// </summary>
        private static bool IsLazyViewDataCollection(Type type)
        {
            return type.IsGenericType &&
                   type.GetGenericTypeDefinition() == typeof(LazyViewDataCollection<>);
        }

        /// <summary>
        /// Query that supplied the data. It is set by Init and by InternalCopyFromViewData, and
        /// GetRefreshQueryRequest requires it for the query and tree query services.
        /// </summary>
        public EntityId QueryId
        {
            get;
            internal set;
        }

        /// <summary>
        /// Copied in from view data and sent back both in GetViewData and in query data service
        /// requests.
        /// </summary>
        public EntityId DynamicQueryContextEntityId
        {
            get;
            internal set;
        }

        /// <summary>
        /// Chooses which request GetRefreshQueryRequest builds. Init changes it only when a value
        /// is given, while InternalCopyFromViewData always overwrites it.
        /// </summary>
        public DataServiceKind DataServiceKind { get; set; }

        /// <summary>
        /// Determines if the children of the ViewModel are all loaded with the Ria Refresh service or not.
        /// </summary>
        public bool AreLazyChildrenLoaded
        {
            get { return _areLazyChildrenLoaded; }
            private set
            {
                // Only actual changes raise the event. InternalCopyFromViewData ORs the incoming
                // flag with the current one, so a copy never clears it.
                if (_areLazyChildrenLoaded != value)
                {
                    _areLazyChildrenLoaded = value;
                    FirePropertyChanged("AreLazyChildrenLoaded");
                }
            }
        }

        /// <summary>
        /// Returns the ViewDataId (TypeName and EntityId) of the ViewData.
        /// </summary>
        public ViewDataId ViewDataId
        {
            get
            {
                if (_viewModelState == ViewModelState.UnInitialized)
                    throw new InvalidOperationException("Invalid state. The ViewModel is uninitialized.");

                // Without an EntityId the id carries only the view data type; for example, a model
                // set up by InitNew() yields a type-only id. The state check above makes this
                // throw before Init.
                return EntityId != null
                        ? new ViewDataId(ViewDataType, EntityId)
                        : new ViewDataId(ViewDataType);
            }
        }

        public EntityId EntityId
        {
            get
            {
                // Reading before Init throws. Init assigns the id through the private setter,
                // which makes no state check, before it leaves UnInitialized. Id, Version and
                // ToString read the field instead and work in any state.
                if (_viewModelState == ViewModelState.UnInitialized)
                    throw new InvalidOperationException("Invalid state. The ViewModel is uninitialized.");
                return _entityId;
            }
            private set
            {
                var oldEntityId = _entityId;
                _entityId = value;
                // The field is always replaced, but the event fires only when the identity
                // changes: from null to a value, or to a value that differs by more than its
                // version. Replacing version 3 of an entity with version 4 updates the field
                // silently.
                if ((oldEntityId == null && value != null)
                    || (oldEntityId != null && !oldEntityId.EqualsIgnoreVersion(value)))
                    FirePropertyChanged("EntityId");
            }
        }

        public EntityId OwnerEntityId
        {
            get
            {
                if (_viewModelState == ViewModelState.UnInitialized)
                    throw new InvalidOperationException("Invalid state. The ViewModel is uninitialized.");
                return _ownerEntityId;
            }
            protected set
            {
                var oldOwnerEntityId = _ownerEntityId;
                _ownerEntityId = value;
                // Same rule as EntityId. Init and InternalCopyFromViewData write _ownerEntityId
                // directly, so they never raise this event; only derived setters do.
                if ((oldOwnerEntityId == null && value != null)
                    || (oldOwnerEntityId != null && !oldOwnerEntityId.EqualsIgnoreVersion(value)))
                    FirePropertyChanged("OwnerEntityId");
            }
        }

        public string Id
        {
            // Reads the field rather than EntityId, so it returns null instead of throwing when
            // the model is uninitialized or has no id.
            get { return _entityId != null ? _entityId.Id : default(string); }
        }

        public long Version
        {
            // Likewise 0 when there is no id, whatever the state.
            get { return _entityId != null ? _entityId.Version : default(long); }
        }


        public ViewModelState ViewModelState
        {
            get { return _viewModelState; }
            private set
            {
                // Setting the same value raises nothing. Reaching Synchronized latches
                // _viewModelWasSynchronizedAtLeastOnce, which nothing in this class resets, not
                // even Init with forceInit or deletion.
                if (_viewModelState != value)
                {
                    _viewModelState = value;
                    if (value == ViewModelState.Synchronized)
                        _viewModelWasSynchronizedAtLeastOnce = true;
                    FirePropertyChanged("ViewModelState");
                }
            }
        }

        public bool ViewModelWasSynchronizedAtLeastOnce
        {
            get { return _viewModelWasSynchronizedAtLeastOnce; }
        }

        /// <summary>
        /// An override that returns true makes InternalSetDeleted do nothing, so such a model never
        /// reaches Deleted through it.
        /// </summary>
        public virtual bool IsUnremoveableFromFactory
        {
            get { return false; }
        }

        public ReaderWriterLockSlim Lock
        {
            get { return _readerWriterLockSlim; }
        }

        /// <summary>
        /// Override point listing the direct children; the base has none. Entries may be null, and
        /// GetAllChildren and InternalAllChildren filter them out.
        /// </summary>
        protected virtual List<ViewModel> GetChildren()
        {
            return new List<ViewModel>();
        }

        public IEnumerable<ViewModel> GetAllChildren()
        {
            return GetChildren().Where(vm => vm != null);
        }

        /// <summary>
        /// Children whose changes are observed; the base returns the full child list.
        /// </summary>
        protected virtual List<ViewModel> GetObservedChildren()
        {
            return GetChildren();
        }

        /// <summary>
        /// Unlike GetAllChildren, this passes through any nulls returned by the override.
        /// </summary>
        public IEnumerable<ViewModel> GetAllObservedChildren()
        {
            return GetObservedChildren();
        }

        /// <summary>
        /// Recursive version of GetAllChildren.
        /// </summary>
        /// <param name="recursive"></param>
        /// <returns></returns>
        public IEnumerable<ViewModel> GetAllChildren(bool recursive)
        {
            var result = new List<ViewModel>();
            // Depth-first, with each child before its descendants. For A with children B and C,
            // where B has child D, A.GetAllChildren(true) returns B, D, C; with false it returns
            // only the non-null direct children.
            foreach (var child in InternalAllChildren)
            {
                result.Add(child);
                if (recursive)
                    result.AddRange(child.GetAllChildren(true));
            }
            return result;
        }

        /// <summary>
        /// All InitNew and Init overloads funnel into the six-argument Init. Those without a
        /// forceInit argument pass false and throw if the model is already initialized.
        /// </summary>
        public void InitNew()
        {
            Init(null, null, null);
        }

        /// <summary>
        /// Initializes this viewmodel with new data.
        /// </summary>
        /// <param name="ownerEntityId"></param>
        public void InitNew(EntityId ownerEntityId)
        {
            Init(null, ownerEntityId, null);
        }

        public void InitNew(EntityId ownerEntityId, bool forceInit)
        {
            Init(null, ownerEntityId, null, forceInit);
        }

        public void InitNew(EntityId ownerEntityId, ViewModel parentViewModel)
        {
            Init(null, ownerEntityId, parentViewModel);
        }

        public void InitNew(EntityId ownerEntityId, ViewModel parent, bool forceInit = false)
        {
            Init(null, ownerEntityId, parent, forceInit);
        }

        public void Init()
        {
            Init(null, null, null);
        }

        public void Init(EntityId entityId)
        {
            Init(entityId, null, null);
        }

        /// <summary>
        /// Initializes the ViewModel with data from other entity.
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="ownerEntityId"></param>
        public void Init(EntityId entityId, EntityId ownerEntityId)
        {
            Init(entityId, ownerEntityId, null);
        }

        public void Init(EntityId entityId, EntityId ownerEntityId, DataServiceKind dataServiceKind, EntityId queryId)
        {
            Init(entityId, ownerEntityId, null, dataServiceKind, queryId);
        }

        public void Init(EntityId entityId, EntityId ownerEntityId, ViewModel parentViewModel)
        {
            Init(entityId, ownerEntityId, parentViewModel, false);
        }

        /// <summary>
        /// Initializes the ViewModel with data from an other ViewModel.
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="ownerEntityId"></param>
        /// <param name="parentViewModel"></param>
        /// <param name="dataServiceKind"></param>
        /// <param name="queryId"></param>
        public void Init(EntityId entityId, EntityId ownerEntityId, ViewModel parentViewModel, DataServiceKind dataServiceKind, EntityId queryId)
        {
            Init(entityId, ownerEntityId, parentViewModel, dataServiceKind, queryId, false);
        }

        public void Init(EntityId entityId, EntityId ownerEntityId, ViewModel parentViewModel, bool forceInit)
        {
            Init(entityId, ownerEntityId, parentViewModel, null, null, forceInit);
        }

        public void Init(EntityId entityId, EntityId ownerEntityId, ViewModel parentViewModel, DataServiceKind? dataServiceKind, EntityId queryId, bool forceInit)
        {
            // Unless forceInit is set, only an uninitialized model may be initialized, so a second
            // Init on a live model throws. With forceInit, a model in any state, Deleted included,
            // is reset to OutOfSync.
            if (!forceInit && _viewModelState != ViewModelState.UnInitialized)
                throw new InvalidOperationException(string.Format("Invalid state. Current state is {0}, expected was {1}.", _viewModelState,
                                                                   ViewModelState.UnInitialized));

            // The EntityId setter may raise an EntityId change; the owner is written straight to
            // the field and raises nothing.
            EntityId = entityId;
            _ownerEntityId = ownerEntityId;
            // Replaces any earlier parent, and passing null detaches the model, which makes it
            // top-most.
            _parentViewModel = parentViewModel != null ? new WeakReference(parentViewModel) : null;

            // A null kind keeps the current DataServiceKind, while QueryId below is always
            // overwritten, even with null.
            if (dataServiceKind != null)
                DataServiceKind = (DataServiceKind)dataServiceKind;

            QueryId = queryId;

            // Set last. The state change unlocks the EntityId, OwnerEntityId and ViewDataId
            // getters and raises a ViewModelState change to listeners.
            ViewModelState = ViewModelState.OutOfSync;
        }

        /// <summary>
        /// Creates a new view model of the given type, owned by ownerViewModel (by default this one).
        /// </summary>
        public TViewModel InitViewModel<TViewModel>(ViewModel ownerViewModel = null) where TViewModel : ViewModel, new()
        {
            // The new model is owned by ownerViewModel, or by this model when none is passed;
            // ViewModelService does the creation.
            return ViewModelService.InitViewModel<TViewModel>(ownerViewModel ?? this);
        }

        /// <summary>
        /// Creates a new view model of the given type owned by this one, initialized depth levels deep.
        /// </summary>
        public TViewModel InitViewModel<TViewModel>(int depth) where TViewModel : ViewModel, new()
        {
            return ViewModelService.InitViewModel<TViewModel>(this, depth);
        }

        /// <summary>
        /// Changes only the weak parent link; it does not add this model to, or remove it from, any
        /// child collection of either parent.
        /// </summary>
        public void SetParentViewModel(ViewModel parent)
        {
            _parentViewModel = parent != null ? new WeakReference(parent) : null;
        }

        /// <summary>
        /// Children added under the property name "AdditionalChildren", beside the typed collections.
        /// </summary>
        public List<ViewModel> AdditionalChildren { get; } = new List<ViewModel>();

        protected virtual void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The name AdditionalChildren goes to the list of that name. Any other non-empty name
            // throws, and only a null or empty name falls through to the reflection search.
            if (propertyName == nameof(AdditionalChildren))
            {
                AdditionalChildren.Add(childViewModel);
                return;
            }
            if(!string.IsNullOrEmpty(propertyName))
                throw new ArgumentException(string.Format("Unknown property name '{0}'.", propertyName), "propertyName");

            bool hasPropertyName = false;
            var choosenFieldInfo = default(FieldInfo);

            // The collection type is built from the child's exact runtime type, so a child of type
            // B derived from A is not placed into a ViewModelCollection<A> field.
            var specificViewModelCollectionType = typeof(ViewModelCollection<>).MakeGenericType(childViewModel.GetType());
            foreach (var fieldInfo in GetViewModelCollectionFields(specificViewModelCollectionType))
            {
                // Exactly one matching field is allowed: a second match throws, and no match at
                // all returns without adding anything.
                if(hasPropertyName)
                    throw new ArgumentException("No definite property found to Add Item to Collection.", "propertyName");

                hasPropertyName = true;
                choosenFieldInfo = fieldInfo;
            }

            if(choosenFieldInfo == null)
                return;

            // The Add overload is looked up by the child's type and called on the field's current
            // value; a null field leaves the child unadded without error.
            var specificMethodAdd = specificViewModelCollectionType.GetMethod("Add", new[] { childViewModel.GetType() });
            var viewModelCollection = choosenFieldInfo.GetValue(this);
            if (specificMethodAdd != null && viewModelCollection != null)
                specificMethodAdd.Invoke(viewModelCollection, new object[] { childViewModel });
        }

        protected bool RemoveChild(ViewModel childViewModel)
        {
            // Tries the collections typed for the child's exact runtime type first, then any
            // ViewModelCollection<ViewModel> fields. It stops at the first Remove that reports
            // success, and false means no searched collection held the child.
            var specificViewModelCollectionType = typeof(ViewModelCollection<>).MakeGenericType(childViewModel.GetType());
            foreach (var fieldInfo in GetViewModelCollectionFields(specificViewModelCollectionType))
            {
                var specificMethodRemove = specificViewModelCollectionType.GetMethod("Remove", new[] { childViewModel.GetType() });
                var viewModelCollection = fieldInfo.GetValue(this);
                if (specificMethodRemove != null && viewModelCollection != null)
                {
                    var result = (bool)specificMethodRemove.Invoke(viewModelCollection, new object[] { childViewModel });
                    if (result)
                        return true;
                }
            }

            var viewModelCollectionType = typeof(ViewModelCollection<ViewModel>);
            foreach (var fieldInfo in GetViewModelCollectionFields(viewModelCollectionType))
            {
                var viewModelCollection = fieldInfo.GetValue(this);
                var methodRemove = viewModelCollectionType.GetMethod("Remove", new[] { childViewModel.GetType() });
                if (methodRemove != null && viewModelCollection != null)
                {
                    var result = (bool)methodRemove.Invoke(viewModelCollection, new object[] { childViewModel });
                    if (result)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Non-public instance fields of the runtime type whose type is the given collection type
        /// or derives from it; public fields are never searched.
        /// </summary>
        private IEnumerable<FieldInfo> GetViewModelCollectionFields(Type viewModelCollectionType)
        {
            return GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField).Where(fI => viewModelCollectionType.IsAssignableFrom(fI.FieldType));
        }

        /// <summary>
        /// Formats from fields rather than properties, so it never hits the uninitialized-state
        /// checks.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, EntityId={1}, OwnerEntityId={2}, InstanceId={3}",
                                  GetType().FullName, _entityId, _ownerEntityId, _instanceId);
        }

        protected virtual IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An iterator, so EntityId is read when the sequence is enumerated, not when the
            // method is called; enumerating on an uninitialized model throws at that point.
            if (EntityId != null)
                yield return EntityId;
        }

        public IEnumerable<EntityId> ObservedEntityIds
        {
            get
            {
                return GetObservedEntityIds();
            }
        }

        protected internal virtual IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield break;
        }

        public virtual IEnumerable<EntityId> DevianceCommandContextEntityIds
        {
            get
            {
                // Exceptions raised by the call are logged through ErrorProvider, and an empty
                // sequence is returned instead.
                try
                {
                    return GetDevianceCommandContextEntityIds();
                }
                catch (Exception ex)
                {
                    ErrorProvider.Instance.LogError(ex.Message, ex);
                    return Enumerable.Empty<EntityId>();
                }
            }
        }

        /// <summary>
        /// Override to observe ids beyond the own EntityId; GetObservedEntitiesFromList adds them
        /// to its candidates.
        /// </summary>
        protected internal virtual IEnumerable<EntityId> GetAdditionalObservedEntityIds()
        {
            yield break;
        }

        /// <summary>
        /// Returns the EntityIds of the current viewmodel, and optional entityIds from the overwritten method GetAdditionalObservedEntityIds and
        /// DevianceCommandContextEntityIds. In addition it checks if they are in the list of a given entityId collection and return them if so.
        /// </summary>
        /// <param name="entityIds"></param>
        /// <returns></returns>
        public IEnumerable<EntityId> GetObservedEntitiesFromList(IEnumerable<EntityId> entityIds)
        {
            // Candidates come from three sources: the own observed ids, the additional ids and the
            // deviance context ids. Only the last source is guarded, so an error there is logged
            // and skipped while the other ids still count.
            var idsToCheck = GetObservedEntityIds().ToList();
            idsToCheck.AddRange(GetAdditionalObservedEntityIds());
            try
            {
                idsToCheck.AddRange(GetDevianceCommandContextEntityIds());
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }

            // Distinct removes candidates that are equal under EntityId's own equality, and the
            // filter then matches versions loosely. An observed version 3 of an entity is returned
            // when the list holds its version 4, and entityIds is enumerated once per candidate.
            return idsToCheck.Distinct().Where(e => entityIds.Contains(e, EntityId.VersionIndependentComparer));
        }

        public void InternalCopyFromViewData(ViewData viewData)
        {
            // Everything below runs under the write lock, so GetViewData on another thread waits
            // for the copy to finish. If the lock is not obtained within the default timeout,
            // TimeoutException is thrown before anything changes.
            if (!TryEnterWriteLock())
                throw new TimeoutException("Try setting WriteLock for ViewModel timed out.");
            try
            {
                // A model that was Synchronized drops to OutOfSync for the duration of the copy,
                // so listeners see its data as pending.
                if (_viewModelState == ViewModelState.Synchronized)
                    InternalSetOutOfSync();

                // Lazy children once loaded stay loaded: false OR true gives true, and true OR
                // false keeps true.
                AreLazyChildrenLoaded = _areLazyChildrenLoaded || viewData.AreLazyChildrenLoaded;

                // Identity and query context are taken wholesale from the view data; the owner
                // goes straight to the field and raises no event.
                EntityId = viewData.EntityId;
                _ownerEntityId = viewData.OwnerEntityId;

                DataServiceKind = viewData.DataServiceKind;
                QueryId = viewData.QueryId;
                DynamicQueryContextEntityId = viewData.DynamicQueryContextEntityId;

                // IsChanging makes FirePropertyChanged and AssignDataProperty skip the dirty flag
                // while the derived copy assigns properties. Both flags are reset in the finally
                // block, even when the copy throws.
                IsRefreshing = true;
                IsChanging = true;
                // Filters are replaced rather than merged, and strings that Filter.TryGetFilter
                // cannot parse are dropped without error.
                ClearFilter();
                if (viewData.Filter != null)
                {
                    Filter f = null;
                    foreach (var fString in viewData.Filter)
                        if (RiaFilter.Filter.TryGetFilter(fString, out f))
                            AddFilter(f);
                }
                try
                {
                    CopyFromViewData(viewData);
                    // The copy leaves the model clean. IsDirty is reset after CopyFromViewData and
                    // before AfterCopyFromViewData, so changes made in the after-hook also do not
                    // mark it dirty, because IsChanging is still true.
                    IsDirty = false;
                    AfterCopyFromViewData(viewData);
                }
                finally
                {
                    IsRefreshing = false;
                    IsChanging = false;
                }

                // The state stays OutOfSync while an asynchronous refresh of this model is still
                // running; only a copy outside such a refresh marks it Synchronized.
                if (!ViewModelService.IsAsyncRefreshInProgress(this))
                    ViewModelState = ViewModelState.Synchronized;
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// For RiaCoding Use Only.
        /// </summary>
        /// <returns></returns>
        internal ViewData InternalGetViewData()
        {
            // Produces a snapshot of type ViewData itself, and throws if the state is neither
            // Synchronized nor OutOfSync.
            return GetViewData<ViewData>();
        }

        /// <summary>
        /// For RiaCoding Use Only.
        /// </summary>
        internal IEnumerable<ViewModel> InternalAllChildren
        {
            // Null entries from the override are dropped. Each enumeration calls GetChildren
            // again, so the result reflects the child list at that moment.
            get { return GetChildren().Where(v => v != null); }
        }

        internal IEnumerable<ViewModel> InternalAllObservedChildren
        {
            get { return GetObservedChildren().Where(v => v != null); }
        }

        /// <summary>
        /// For RiaCoding Use Only.
        /// </summary>
        /// <param name="childViewModel"></param>
        /// <param name="propertyName"></param>
        internal void InternalAddChild(ViewModel childViewModel, string propertyName)
        {
            // The lock is taken before IsChanging is set, so a timeout throws before any flag
            // changes. The finally block clears IsChanging and releases the lock even when
            // AddChild throws, for example on an unknown property name.
            if (!TryEnterWriteLock())
                throw new TimeoutException("Try setting WriteLock for ViewModel timed out.");

            IsChanging = true;
            try
            {
                AddChild(childViewModel, propertyName);
            }
            finally
            {
                IsChanging = false;
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Moves a child from its place in the collection that holds it to the front.
        /// </summary>
        internal void InternalMoveChildToFront(ViewModel childViewModel)
        {
            foreach (var fieldInfo in GetViewModelCollectionFields(typeof(ViewModelCollection<>).MakeGenericType(childViewModel.GetType())))
            {
                // Only a child found at an index above 0 is moved: index 0 is already the front,
                // and -1 means this collection does not hold the child, so the loop goes on. A
                // child at index 3 is moved by Move(3, 0), and the search stops at the first
                // collection that moved it.
                if (fieldInfo.GetValue(this) is System.Collections.IList collection && collection.IndexOf(childViewModel) > 0)
                {
                    // The collection's runtime type must have a single public method named Move
                    // taking the old and the new index, because it is found by name and invoked
                    // with those two values.
                    collection.GetType().GetMethod("Move").Invoke(collection, new object[] { collection.IndexOf(childViewModel), 0 });
                    return;
                }
            }
        }

        /// <summary>
        /// For RiaCoding Use Only.
        /// </summary>
        /// <param name="childViewModel"></param>
        internal void InternalRemoveChild(ViewModel childViewModel)
        {
            if (!TryEnterWriteLock())
                throw new TimeoutException("Try setting WriteLock for ViewModel timed out.");
            IsChanging = true;
            try
            {
                RemoveChild(childViewModel);
            }
            finally
            {
                IsChanging = false;
                ExitWriteLock();
            }
        }

        /// <summary>
        /// For RiaCoding Use Only.
        /// </summary>
        internal void InternalSetOutOfSync()
        {
            // A Deleted or UnInitialized model also becomes OutOfSync here; the check only skips
            // the setter when nothing would change.
            if (_viewModelState != ViewModelState.OutOfSync)
                ViewModelState = ViewModelState.OutOfSync;
        }

        /// <summary>
        /// Sets the state of the ViewModel to Deleted.
        /// </summary>
        protected void SetDeleted()
        {
            InternalSetDeleted();
        }

        public event EventHandler Deleted;

        /// <summary>
        /// For RiaCoding Use Only.
        /// </summary>
        internal void InternalSetDeleted()
        {
            // A model that is already Deleted, or whose IsUnremoveableFromFactory is true, is left
            // alone and raises nothing, so Deleted fires at most once per transition.
            if (_viewModelState == ViewModelState.Deleted || IsUnremoveableFromFactory)
                return;

            ViewModelState = ViewModelState.Deleted;

            // Deleted is raised synchronously on the calling thread, while the ViewModelState
            // notification above goes through the view service dispatcher.
            if(Deleted != null)
                Deleted(this, new EventArgs());
        }

        /// <summary>
        /// Derived types fill their own properties from viewData here. The base version throws, so
        /// every type whose data is copied in through InternalCopyFromViewData must override it.
        /// </summary>
        protected virtual void CopyFromViewData(ViewData viewData)
        {
            throw new Exception();
        }

        /// <summary>
        /// Counterpart called by GetViewData under the read lock after the common fields are set;
        /// the base adds nothing.
        /// </summary>
        protected virtual void CopyToViewData(ViewData viewData)
        {
        }

        public virtual Dictionary<string, IViewModelCommand> Commands
        {
            // Fetched from CommandService on every read, and nothing is cached here.
            get { return CommandService.GetViewModelCommands(this); }
        }

        public virtual IEnumerable<IViewModelCommand> GenericCommands
        {
            get { return CommandService.GetGenericViewModelCommands(this); }
        }

        public TViewData GetViewData<TViewData>() where TViewData : ViewData
        {
            // Only Synchronized or OutOfSync models can produce view data; UnInitialized and
            // Deleted models throw.
            if (_viewModelState != ViewModelState.Synchronized && _viewModelState != ViewModelState.OutOfSync)
                throw new InvalidOperationException(
                    string.Format("Invalid state. Current state is {0}, expected was {1} or {2}.", _viewModelState,
                                  ViewModelState.Synchronized, ViewModelState.OutOfSync));

            var viewData = CreateViewData<TViewData>();

            // When CreateViewData yields null, the result is null and the lock is never taken.
            if (viewData == null)
                return default(TViewData);

            // The read lock lets several readers copy at once but waits for
            // InternalCopyFromViewData; a timeout throws before any field is copied.
            if (!TryEnterReadLock())
                throw new TimeoutException("Try setting ReadLock for ViewModel timed out.");
            try
            {
                // Common fields are set before CopyToViewData, so the override can read or
                // overwrite them.
                viewData.InstanceId = InstanceId;

                viewData.AreLazyChildrenLoaded = AreLazyChildrenLoaded;

                viewData.EntityId = _entityId;
                viewData.OwnerEntityId = _ownerEntityId;
                viewData.DataServiceKind = DataServiceKind;
                viewData.QueryId = QueryId;
                viewData.DynamicQueryContextEntityId = DynamicQueryContextEntityId;

                CopyToViewData(viewData);
            }
            finally
            {
                ExitReadLock();
            }

            return viewData;
        }

        /// <summary>
        /// Marks the specified Childviewmodel as selected.
        /// This function is used to restore a selection after an refresh.
        /// </summary>
        /// <param name="entityIdToSelect"></param>
        public void SelectChildViewModel(EntityId entityIdToSelect)
        {
           SelectChildViewModels(new List<EntityId>{ entityIdToSelect });
        }

        /// <summary>
        /// Marks the specified Childviewmodels as selected.
        /// This function is used to restore a selection after an refresh.
        /// </summary>
        public void SelectChildViewModels(IEnumerable<EntityId> entityIdsToSelect)
        {
            foreach (var child in GetAllChildren())
            {
                // Every child is set, not only the matches. Children whose EntityId matches any
                // requested id, ignoring version, become selected and all others are deselected.
                // The walk descends into each child, and reading a child's EntityId throws if that
                // child is uninitialized.
                child.IsSelected = entityIdsToSelect.Any(sel => sel.EqualsIgnoreVersion(child.EntityId));
                child.SelectChildViewModels(entityIdsToSelect);
            }
        }

        public static long GetNextViewModelInstanceId()
        {
            // Atomic, so concurrent constructors get distinct ids 1, 2, 3 and so on.
            return Interlocked.Increment(ref _currentViewModelInstanceId);
        }

        public static long PeekNextViewModelInstanceId()
        {
            // Only reports the next value without reserving it, so a concurrent
            // GetNextViewModelInstanceId may take that value first.
            return Interlocked.Read(ref _currentViewModelInstanceId) + 1;
        }

        public long InstanceId
        {
            get { return _instanceId; }
        }

        public bool IsMarked
        {
            // A null state reads as false. Both properties share the field and raise both names,
            // so bindings to either stay in step; setting false over a null state counts as a
            // change.
            get { return _isMarked.GetValueOrDefault(); }
            set
            {
                if (_isMarked != value)
                {
                    _isMarked = value;
                    FirePropertyChanged("IsMarked");
                    FirePropertyChanged("IsMarkedThreeState");
                }
            }
        }

        public bool? IsMarkedThreeState
        {
            get { return _isMarked; }
            set
            {
                if (_isMarked != value)
                {
                    _isMarked = value;
                    FirePropertyChanged("IsMarked");
                    FirePropertyChanged("IsMarkedThreeState");
                }
            }
        }

        public bool IsSelected
        {
            // Mirrors the IsMarked pair, but on a new model IsSelected reads false while
            // IsSelectedThreeState reads null.
            get { return _isSelected.GetValueOrDefault(); }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    FirePropertyChanged("IsSelected");
                    FirePropertyChanged("IsSelectedThreeState");
                }
            }
        }

        public bool? IsSelectedThreeState
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    FirePropertyChanged("IsSelected");
                    FirePropertyChanged("IsSelectedThreeState");
                }
            }
        }

        /// <summary>
        /// IMPORTANT: This properties should only be used in very special cases when the modified viewdata does not lead to a refresh I.e. the version does not change anyway.
        /// One example is the dynamically deleted subview of the Supply Demand Orga Dataview.
        /// </summary>
        public bool ForceUpdate { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Raised by a setter before it stores a new value of the named property.
        /// </summary>
        protected void OnPropertyChanging(string propertyName)
        {
            // No dirty-flag handling and no dispatch: handlers run synchronously on the calling
            // thread, unlike PropertyChanged.
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        protected virtual string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
        {
            // Names returned here are skipped for the dirty flag just like the built-in list,
            // compared ignoring case. The getter is called on each notification that reaches the
            // ignore check.
            get { return new string[]{}; }
        }

        protected virtual bool DisableFirePropertyChanged
        {
            // When true, FirePropertyChanged neither raises PropertyChanged nor sets the dirty
            // flag, though AssignDataProperty can still set IsDirty.
            get { return false; }
        }

        /// <summary>
        /// Debug hook of a setter, called with the old value before the property changes.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        protected void DeepDebugNotifyPropertyChanging(object oldValue, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Calls to this method, together with their argument evaluation, are removed unless
            // DEBUG is defined where the call is compiled.
            System.Diagnostics.Debug.WriteLine(string.Format("{0}.{1} changing from '{2}'", GetType().Name, propertyName, oldValue));
        }

        /// <summary>
        /// Setter hook of a data property, called after the new value is stored: a changed value
        /// outside a refresh marks the view model dirty, whether or not anyone listens.
        /// </summary>
        protected void AssignDataProperty<T>(T value, T oldValue, string propertyName)
        {
            DeepDebugNotifyPropertyChanging(oldValue, propertyName);
            // Object.Equals decides whether the value changed. Assigning 5 over 5 leaves IsDirty
            // alone, while 6 over 5 sets it unless the model is changing or is a revision view
            // model. IsDirty is never cleared here.
            if (!IsChanging && !IsRevisionViewModel && !Equals(value, oldValue))
                IsDirty = true;
        }

        /// <summary>
        /// Setter hook of a transient property: its value is no data, so only the debug trace
        /// notes the assignment and the dirty flag is left as it is.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        protected void AssignTransientProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            System.Diagnostics.Debug.WriteLine(string.Format("{0}.{1} assigned", GetType().Name, propertyName));
        }

        protected void FirePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string changedPropertyName = null)
        {
            if (DisableFirePropertyChanged)
                return;

            // Defaults to the caller's member name and always asks for the dirty flag; the second
            // overload does the work.
            FirePropertyChanged(changedPropertyName, true);
        }

        protected void FirePropertyChanged(string changedPropertyName, bool setDirtyFlag)
        {
            if (DisableFirePropertyChanged)
                return;
            
            try
            {

                // With no PropertyChanged subscriber the method skips the dirty check entirely, so
                // FirePropertyChanged alone never marks an unobserved model dirty;
                // AssignDataProperty covers that case.
                if (PropertyChanged != null)
                {
                    if (setDirtyFlag && !IsRevisionViewModel)
                    {
                        // Only data changes count: the model must not be changing, the name must
                        // be present, and it must not be in either ignore list. Firing "Name"
                        // marks the model dirty, while "isselected" does not, since names are
                        // compared ignoring case.
                        if (   !IsChanging
                               && changedPropertyName != null
                               && !_ignoredPropertiesForSettingDirtyFlag.Any(propertyName => changedPropertyName.Equals(propertyName, StringComparison.CurrentCultureIgnoreCase))
                               && !AdditionalIgnoredPropertiesForSettingDirtyFlag.Any(propertyName => changedPropertyName.Equals(propertyName, StringComparison.CurrentCultureIgnoreCase)))
                            IsDirty = true;
                    }

                    if (PropertyChanged != null)
                    {
                        // The handler list is copied now and invoked later through the view
                        // service dispatcher, so subscribers added or removed in between do not
                        // affect this notification.
                        var localPropertyChanged = (PropertyChangedEventHandler)PropertyChanged.Clone();
                        ViewModelService.ViewService.Dispatch(
                            new Action(() => localPropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName))));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while deciding the dirty flag or handing the notification to the
                // dispatcher are logged and not rethrown, so the calling setter does not fail
                // because of them.
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
        }

        public bool IsReadLockHeld
        {
            get { return _readerWriterLockSlim.IsReadLockHeld; }
        }

        public bool IsUpgradeableReadLockHeld
        {
            get { return _readerWriterLockSlim.IsUpgradeableReadLockHeld; }
        }

        public bool IsWriteLockHeld
        {
            get { return _readerWriterLockSlim.IsWriteLockHeld; }
        }


        public bool TryEnterReadLock()
        {
            return TryEnterReadLock(DEFAULT_LOCK_TIMEOUT);
        }

        public bool TryEnterReadLock(TimeSpan timeout)
        {
            return _readerWriterLockSlim.TryEnterReadLock(timeout);
        }

        public bool TryEnterReadLock(int timeout)
        {
            return _readerWriterLockSlim.TryEnterReadLock(timeout);
        }

        public bool TryEnterUpgradeableReadLock()
        {
            return TryEnterUpgradeableReadLock(DEFAULT_LOCK_TIMEOUT);
        }

        public bool TryEnterUpgradeableReadLock(TimeSpan timeout)
        {
            return _readerWriterLockSlim.TryEnterUpgradeableReadLock(timeout);
        }

        public bool TryEnterUpgradeableReadLock(int timeout)
        {
            return _readerWriterLockSlim.TryEnterUpgradeableReadLock(timeout);
        }

        public bool TryEnterWriteLock()
        {
            return TryEnterWriteLock(DEFAULT_LOCK_TIMEOUT);
        }

        public bool TryEnterWriteLock(TimeSpan timeout)
        {
            return _readerWriterLockSlim.TryEnterWriteLock(timeout);
        }

        public bool TryEnterWriteLock(int timeout)
        {
            return _readerWriterLockSlim.TryEnterWriteLock(timeout);
        }

        public void ExitReadLock()
        {
            // Each Exit method first checks that the current thread holds that lock, so an
            // unmatched exit, such as after a failed TryEnter, does nothing instead of throwing.
            if (IsReadLockHeld)
                _readerWriterLockSlim.ExitReadLock();
        }

        public void ExitUpgradeableReadLock()
        {
            if (IsUpgradeableReadLockHeld)
                _readerWriterLockSlim.ExitUpgradeableReadLock();
        }

        public void ExitWriteLock()
        {
            if (IsWriteLockHeld)
                _readerWriterLockSlim.ExitWriteLock();
        }

        public bool ShowGenericEntityCommands
        {
            get
            {
                // The setting is a flags value tested bit by bit. Each Show property checks one
                // SupportedExtendedViewModelCommandKind bit, a type without a setting shows none,
                // and the Revision variants read the revision setting of the same type.
                var value = ViewModelCommandSettingsAttribute.GetSetting(GetType());
                return value != null && (value.Value & SupportedExtendedViewModelCommandKind.Generic) != 0;
            }
        }

        public bool ShowGenericEntityRevisionCommands
        {
            get
            {
                var value = ViewModelCommandSettingsAttribute.GetSettingForRevision(GetType());
                return value != null && (value.Value & SupportedExtendedViewModelCommandKind.Generic) != 0;
            }
        }

        public bool ShowDynamicCommands
        {
            get
            {
                var value = ViewModelCommandSettingsAttribute.GetSetting(GetType());
                return value != null && (value.Value & SupportedExtendedViewModelCommandKind.Dynamic) != 0;
            }
        }

        public bool ShowDynamicRevisionCommands
        {
            get
            {
                var value = ViewModelCommandSettingsAttribute.GetSettingForRevision(GetType());
                return value != null && (value.Value & SupportedExtendedViewModelCommandKind.Dynamic) != 0;
            }
        }

        public bool ShowGenericDynamicCommands
        {
            get
            {
                var value = ViewModelCommandSettingsAttribute.GetSetting(GetType());
                return value != null && (value.Value & SupportedExtendedViewModelCommandKind.GenericDynamic) != 0;
            }
        }

        public bool ShowGenericDynamicRevisionCommands
        {
            get
            {
                var value = ViewModelCommandSettingsAttribute.GetSettingForRevision(GetType());
                return value != null && (value.Value & SupportedExtendedViewModelCommandKind.GenericDynamic) != 0;
            }
        }

        /// <summary>
        /// Marks the ViewModel as dirty if dirty-tracking is used.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (_isDirty != value)
                {
                    _isDirty = value;
                    FirePropertyChanged("IsDirty");

                    // Only setting true climbs the tree: the parent's own setter passes it further
                    // up until the top or a revision view model is reached. Clearing the flag
                    // never clears parents, and the IsDirty notification is in the ignore list, so
                    // it does not loop.
                    if (ParentViewModel != null && value && !ParentViewModel.IsRevisionViewModel)
                        ParentViewModel.IsDirty = true;
                }
            }
        }

        public bool IsRevisionViewModel
        {
            // The state is tested first because reading EntityId of an uninitialized model throws;
            // Deleted models and models without an id never count as revisions.
            get { return ViewModelState != ViewModelState.UnInitialized &&
                ViewModelState != ViewModelState.Deleted &&
                EntityId != null &&
                EntityId.EntityIdKind == EntityIdKind.EntityRevision; }
        }

        public ViewModel ParentViewModel
        {
            // Null when no parent was set or when the weakly held parent has been collected.
            get { return _parentViewModel != null ? (ViewModel)_parentViewModel.Target : null; }
        }

        /// <summary>
        /// Returns the parent ViewModel if it is of the selected type, otherwise null.
        /// </summary>
        /// <typeparam name="TViewModel"></typeparam>
        /// <returns></returns>
        public TViewModel GetParentViewModel<TViewModel>() where TViewModel : ViewModel
        {
            // Starts the search at the parent, so this model is never returned, even when it has
            // the requested type.
            if (ParentViewModel == null)
                return default(TViewModel);
            else
                return ParentViewModel.GetThisOrParentViewModelOfType<TViewModel>();
        }

        public TViewModel GetThisOrParentViewModelOfType<TViewModel>() where TViewModel : ViewModel
        {
            // Walks up from this model and returns the nearest one assignable to TViewModel, or
            // null once the top is passed.
            var thisAsTViewModel = this as TViewModel;
            if (thisAsTViewModel != null)
                return thisAsTViewModel;

            if (ParentViewModel != null)
                return ParentViewModel.GetThisOrParentViewModelOfType<TViewModel>();

            return default(TViewModel);
        }

        public IEnumerable<Filter> Filter
        {
            get
            {
                // Own filters win, and an empty list defers to the top-most model. A child with no
                // filters under a root holding F1 reports F1, and a top-most model with none
                // reports its own empty list.
                if (_filter.Any())
                    return _filter;
                var topMost = TopMostViewModel;
                if (this != topMost)
                    return topMost.Filter;
                return _filter;
            }
        }

        public bool IsTopMostViewModel
        {
            // A collected parent counts as no parent.
            get
            { return _parentViewModel == null || _parentViewModel.Target == null; }
        }

        public ViewModel TopMostViewModel
        {
            get
            {
                // Recurses through each live parent, and the chain ends at the first model whose
                // parent is unset or collected.
                if (_parentViewModel != null && _parentViewModel.Target != null)
                    return ((ViewModel)_parentViewModel.Target).TopMostViewModel;
                return this;
            }
        }

        public void AddFilter(Filter filter)
        {
            // Duplicates under the Filter type's equality are ignored, so adding the same filter
            // twice keeps one entry.
            if (_filter.Contains(filter))
                return;
            _filter.Add(filter);
        }

        public bool RemoveFilter(Filter filter)
        {
            return _filter.Remove(filter);
        }

        public void ClearFilter()
        {
            _filter.Clear();
        }

        public IEnumerable<ViewModel> GetSelectedChildren()
        {
            return GetSelectedChildren(false);
        }

        /// <summary>
        /// Recursive version of GetSelectedChildren
        /// </summary>
        /// <param name="recursive"></param>
        /// <returns></returns>
        public virtual IEnumerable<ViewModel> GetSelectedChildren(bool recursive)
        {
            var result = new List<ViewModel>();
            foreach (var child in InternalAllChildren)
            {
                if (child.IsSelected)
                    result.Add(child);
                // With recursive set, a selected descendant is found even below an unselected
                // child: for an unselected B holding a selected D, the result contains D.
                if (recursive)
                    result.AddRange(child.GetSelectedChildren(true));
            }

            return result;
        }

        /// <summary>
        /// Returns the ViewModel by type enum of the first child that has a matching EntityId, or null otherwise.
        /// </summary>
        public bool TryGetChildViewModel(EntityId entityId, out ViewModel childViewModel)
        {
            return TryGetChildViewModel(entityId, out childViewModel, false);
        }

        public bool TryGetChildViewModel(EntityId entityId, out ViewModel childViewModel, bool recursive)
        {
            // Version is ignored, and children without an id are skipped.
            return TryGetChildViewModel(vm => vm.EntityId != null && vm.EntityId.EqualsIgnoreVersion(entityId), out childViewModel, recursive);
        }

        public bool TryGetChildViewModel(Func<ViewModel, bool> predicate, out ViewModel childViewModel)
        {
            return TryGetChildViewModel(predicate, out childViewModel, false);
        }

        public bool TryGetChildViewModel(Func<ViewModel, bool> predicate, out ViewModel childViewModel, bool recursive)
        {
            var result = false;
            childViewModel = null;
            // A null predicate returns false with a null child. Otherwise all direct children are
            // tested before any grandchild, then each child's subtree is searched in order, and
            // the first hit wins.
            if (predicate != null)
            {
                var children = InternalAllChildren;
                childViewModel = children.FirstOrDefault(predicate);
                if (childViewModel != null)
                    result = true;
                else if (recursive)
                {
                    foreach (var child in children)
                    {
                        if (child.TryGetChildViewModel(predicate, out childViewModel, true))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a typed enumerable of child viewmodels that are of type TViewModel
        /// </summary>
        /// <typeparam name="TViewModel"></typeparam>
        /// <returns></returns>
        public IEnumerable<TViewModel> GetChildren<TViewModel>() where TViewModel : ViewModel
        {
            return InternalAllChildren.OfType<TViewModel>();
        }

        /// <summary>
        /// Returns an Enumerable of the child viewmodels that are instances of the type defined by the provided full type name.
        /// The full type name should contain namespace and type name. The ViewModel has to be declared otherwise this function returns an empty Enumerable.
        /// </summary>
        /// <remarks>
        /// E.g. full runtime type name "Ixtevo.RiaFramework.RiaViewData.ViewModels.ConfigurationUnitStatus".
        /// </remarks>
        /// <param name="viewModelFullTypeName"></param>
        /// <returns></returns>
        public IEnumerable<ViewModel> GetChildren(string viewModelFullTypeName)
        {
            Type viewModelType;
            // Resolves the name through the factory. An unknown name gives an empty sequence, and
            // a known one matches children of that type or of types derived from it.
            if (!ViewModelFactory.TryGetViewModelTypeByFullName(viewModelFullTypeName, out viewModelType))
                return Enumerable.Empty<ViewModel>();

            return InternalAllChildren.Where(vm => viewModelType.IsInstanceOfType(vm));
        }

        /// <summary>
        /// Returns true if the dynamic open view command can actually be executed, returns false otherwise.
        /// </summary>
        /// <param name="dynamicProceedToNextViewCmd"></param>
        /// <returns></returns>
        public virtual bool TryGetDynamicOpenViewCommand(out DynamicProceedToNextViewCmd dynamicProceedToNextViewCmd)
        {
            dynamicProceedToNextViewCmd = null;
            return false;
        }

        /// <summary>
        /// Returns true if the current active User Role has the permission to see the current EntityId, returns false otherwise.
        /// </summary>
        /// <returns></returns>
        public virtual bool HasAccessRightsToBeListed()
        {
            // No id, or an undefined access kind, imposes no restriction and the element is
            // listed; otherwise the List bit must be set.
            if (EntityId == null
                || EntityId.ElementAccessKind == AccessKind.NotDefined)
                return true;

            return (EntityId.ElementAccessKind & AccessKind.List) > 0;
        }


        /// <summary>
        /// Returns true if this elements data can be edited, otherwise false.
        /// </summary>
        public virtual bool HasWriteAccessKind
        {
            get { return HasAccessKind(AccessKind.Write); }
        }

        /// <summary>
        /// Returns true if this elements data can be edited, otherwise false.
        /// </summary>
        public virtual bool HasChangeStateAccessKind
        {
            get { return HasAccessKind(AccessKind.ChangeState); }
        }

        /// <summary>
        /// Returns true if this element can be deleted, otherwise false.
        /// </summary>
        public virtual bool HasDeleteAccessKind
        {
            get { return HasAccessKind(AccessKind.Delete); }
        }

        /// <summary>
        /// Returns true if this element can be created, otherwise false.
        /// </summary>
        public virtual bool HasCreateAccessKind
        {
            get { return HasAccessKind(AccessKind.Create); }
        }

        /// <summary>
        /// Return true if this element can be read, otherwise false.
        /// </summary>
        public virtual bool HasReadAccessKind
        {
            get { return HasAccessKind(AccessKind.Read); }
        }


        /// <summary>
        /// Determines if the AccessKind of the ElementAccessKind given in the parameter is set on this viewmodel or not.
        /// </summary>
        /// <param name="accessKindToCheck"></param>
        /// <returns></returns>
        public bool HasAccessKind(AccessKind accessKindToCheck)
        {
            // Uninitialized models, models without an id and ids with an undefined access kind
            // allow everything. Otherwise the bits are tested: with Read and Write set, checking
            // Delete gives 0 and false, while checking Write gives true.
            if (ViewModelState == ViewModelState.UnInitialized
                || EntityId == null
                || EntityId.ElementAccessKind == AccessKind.NotDefined)
                return true;

            return (EntityId.ElementAccessKind & accessKindToCheck) > 0;
        }

        public void Refresh()
        {
            // Uses ViewModelService's default for whether to execute asynchronously.
            Refresh(ViewModelService.ExecuteAsyncByDefault);
        }

        /// <summary>
        /// Refreshes the viewmodel and all childviewmodels that contains any data. Lazy-Loaded ViewModels are not refreshed.
        /// </summary>
        /// <param name="executeAsync"></param>
        public virtual void Refresh(bool executeAsync)
        {
            // ViewModelService refreshes this model together with its loaded children.
            ViewModelService.RefreshViewModelsWithAllLoadedChildren(new[] { this}, executeAsync);
        }

        /// <summary>
        /// Returns if this viewmodel is affected by one of the modified entityids of a message.
        /// </summary>
        /// <returns></returns>
        public virtual bool InsertViewModelIntoAutoRefreshQueue(IEnumerable<EntityId> modifiedEntityIds)
        {
            // When auto refresh is disabled, on this model or inherited from a parent, the model
            // is never queued.
            if (IsAutoRefreshDisabled)
                return false;

            // Queues only on a different state of an observed entity: an id must match ignoring
            // version yet differ under full equality. Observing version 3 and receiving version 4
            // gives true, while receiving version 3 again gives false.
            foreach (var id in GetObservedEntitiesFromList(modifiedEntityIds))
                if (modifiedEntityIds.Any(e => (e.EqualsIgnoreVersion(id) && !e.Equals(id))))
                    return true;

            return false;
        }

        public virtual bool IsViewDataToMergeOnRefresh(ViewData viewData)
        {
            // The base accepts every view data and every view model for merging.
            return true;
        }

        public virtual bool IsViewModelToMergeOnRefresh(ViewModel viewModel)
        {
            return true;
        }

        /// <summary>
        /// Returns if the ViewModel is a Reference ViewModel or not.
        /// </summary>
        public virtual bool IsReferenceViewModel
        {
            get { return false; }
        }

        /// <summary>
        /// Determines if this viewmodel has a setting to auto refresh loaded vms if one of the viewmodels observed EntityId gets affected by a changedmessage or if this is managed
        /// by its parent-view or by the ApplicationNavigationController.
        /// </summary>
        public virtual bool IsAutoRefreshDisabled
        {
            // Inherited down the parent chain: a top-most model defaults to false, and a value
            // higher up applies to each descendant that does not override this property.
            get { return ParentViewModel != null && ParentViewModel.IsAutoRefreshDisabled; }
        }

        /// <summary>
        /// Determines if this viewmodel has a setting to be refreshable by manual command or not.
        /// </summary>
        public virtual bool IsManualRefreshDisabled
        {
            get { return false; }
        }

        public virtual bool RefreshViewOnManualChildRefresh
        {
            get { return false; }
        }

        public virtual bool IgnoreEntityIdOnRefresh
        {
            get { return false; }
        }

        public virtual bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed)
        {
            // The out values are reset first. viewModelToBeRefreshed is always this model, and any
            // other service kind returns false with a null request.
            queryRequest = null;
            viewModelToBeRefreshed = this;
            if (DataServiceKind == DataServiceKind.ViewDataService)
            {
                // ViewDataId throws for an uninitialized model. Filters, whether local or
                // inherited from the top-most model, are sent as XML strings.
                queryRequest =
                        new ViewDataServiceRequest(ViewDataId, depth, InstanceId, Filter.Select(
                            f => f.ToXml()).ToList());
                // With refreshLoadedCompleteSubTree, the first sub-tree request built for this
                // model is attached so that loaded descendants are refreshed too.
                if(refreshLoadedCompleteSubTree)
                    queryRequest.SubTreeRequest = RiaViewModelService.GetSubTreeRequests(new[] {this}).FirstOrDefault();
            }
            else if (DataServiceKind == DataServiceKind.QueryDataService)
            {
                // Query and tree query requests need the query id; without one, no request is
                // built.
                if (QueryId == null)
                    return false;
                queryRequest = new QueryDataServiceRequest(ViewDataId, InstanceId, QueryId, DynamicQueryContextEntityId,
                    EntityId, depth) { Filter = Filter == null ? Enumerable.Empty<string>() : Filter.Select(f => f.ToXml()).ToList()};
                if (refreshLoadedCompleteSubTree)
                    queryRequest.SubTreeRequest = RiaViewModelService.GetSubTreeRequests(new[] { this }).FirstOrDefault();
            }
            else if(DataServiceKind == DataServiceKind.TreeQueryService)
            {
                if(QueryId == null)
                    return false;
                var treeQueryRequest = new TreeQueryDataServiceRequest(ViewDataId, depth, InstanceId, QueryId);
                // Types marked with IsRefreshContextDataAttribute send their current data along.
                // This takes the read lock and requires the state to be Synchronized or OutOfSync.
                if (GetType().IsDefined(typeof(IsRefreshContextDataAttribute)))
                    treeQueryRequest.ContextViewData = GetViewData<ViewData>();
                treeQueryRequest.Filter = Filter.Select(f => f.ToXml()).ToList();
                queryRequest = treeQueryRequest;
                if (refreshLoadedCompleteSubTree)
                    queryRequest.SubTreeRequest = RiaViewModelService.GetSubTreeRequests(new[] { this }).FirstOrDefault();
            }

            return queryRequest != null;
        }

        /// <summary>
        /// Is called from the viewdata-merging process after the viewdata has been merged to the viewmodel.
        /// </summary>
        /// <param name="viewData"></param>
        protected virtual void AfterCopyFromViewData(ViewData viewData)
        {
        }

        public virtual CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.All; }
        }


        public virtual bool ContextEntityIsOfType(string fullTypeName)
        {
            // Reading EntityId throws when the model is uninitialized. Without an id the
            // null-conditional yields null, which matches only a null type name.
            return EntityId?.EntityTypeId == fullTypeName;
        }

        /// <summary>
        /// The view model of a child view data, taken from the factory with this view model as its parent.
        /// </summary>
        protected TViewModelType GetOrCreate<TViewModelType>(ViewData viewData) where TViewModelType : ViewModel
        {
            // The factory receives this model as the parent of the model it returns.
            return ViewModelFactory.GetOrCreate<TViewModelType>(this, viewData);
        }
    }
}

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System.Linq;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    
    /// <summary>
    /// The class-level QueryAccessRestriction of NoAccess is repeated on most scalar properties
    /// below; GridPagingIsEnabled, GridPagingDefaultSize and the stereotype, collection and owner
    /// properties carry none.
    /// </summary>
    [SemanticEntityName("HierarchicalQuery")]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    [AllowedCopyMoveAction(CopyMoveAction.Move, false)]
    public class HierarchicalQuery : IElement
    {
        /// <summary>
        /// Backing fields for the scalar settings; in this class each is assigned only inside its
        /// property setter, so every change made through the class runs the update hooks.
        /// </summary>
        private string _entityOrWrapperTypeFullName;
        
        private bool _isRow;
        
        private string _whereConditions;
        
        private byte[] _icon;
        
        private string _contextMenuConfiguration;
        
        private ExecutionKind _executionKind;
        
        /// <summary>
        /// May hold an NHibernate proxy rather than the loaded stereotype; read it through
        /// ContextStereoType, which unwraps it.
        /// </summary>
        private IStereoType _contextStereoType;

        private static System.Func<HierarchicalQuery, NHibernate.ISession, string> _validationMethod;

        private static System.Action<NHibernate.ISession, HierarchicalQuery> _deletedMethod;

        private static System.Action<NHibernate.ISession, HierarchicalQuery, string> _updatedMethod;

        private static System.Action<NHibernate.ISession, HierarchicalQuery> _savedMethod;

        /// <summary>
        /// Nullable, so an unset colour stays distinct from every stored value, including zero.
        /// </summary>
        private System.Nullable<long> _color;

        private WorkloadUnit _workloadUnit;

        private TimeUnit _timeUnit;

        private bool _showMultiLineRTF;
        private string _derivedEntityOrWrapperTypeFullName;

        /// <summary>
        /// Like _contextStereoType, this may hold a lazy proxy that DerivedContextStereoType
        /// unwraps; OnDelete clears both references.
        /// </summary>
        private IStereoType _derivedContextStereoType;
        /// <summary>
        /// Both grid paging fields are nullable, so "not set" can be told apart from false and from
        /// a size of zero.
        /// </summary>
        private bool? _gridPagingIsEnabled;
        private long? _gridPagingDefaultSize;
        private bool _showRTFAsPlainText;

        /// <summary>
        /// Setting the same value again still calls InvokeUpdatedMethods; no setter in this class
        /// compares the old and new value before the hooks run.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string EntityOrWrapperTypeFullName
        {
            get
            {
                return _entityOrWrapperTypeFullName;
            }
            set
            {
                _entityOrWrapperTypeFullName = value;
                InvokeUpdatedMethods("EntityOrWrapperTypeFullName");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool IsRow
        {
            get
            {
                return _isRow;
            }
            set
            {
                _isRow = value;
                InvokeUpdatedMethods("IsRow");
            }
        }

        [LargeTextFormat("Undefined")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string WhereConditions
        {
            get
            {
                return _whereConditions;
            }
            set
            {
                _whereConditions = value;
                InvokeUpdatedMethods("WhereConditions");
            }
        }

        /// <summary>
        /// The setter stores the array reference itself, so changing the array's contents
        /// afterwards alters the stored icon without running the update hooks.
        /// </summary>
        [ByteArrayFormat("Icon")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual byte[] Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                InvokeUpdatedMethods("Icon");
            }
        }

        /// <summary>
        /// The setter does not parse or check the XML; any string, including null, is stored as
        /// given.
        /// </summary>
        [LargeTextFormat("XML")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string ContextMenuConfiguration
        {
            get
            {
                return _contextMenuConfiguration;
            }
            set
            {
                _contextMenuConfiguration = value;
                InvokeUpdatedMethods("ContextMenuConfiguration");
            }
        }

        /// <summary>
        /// Any enum value, including one outside the declared members, is stored as given.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual ExecutionKind ExecutionKind
        {
            get
            {
                return _executionKind;
            }
            set
            {
                _executionKind = value;
                InvokeUpdatedMethods("ExecutionKind");
            }
        }

        /// <summary>
        /// Returns the real stereotype object rather than an NHibernate proxy, so type tests and
        /// casts on the result see the concrete class; an uninitialized proxy is loaded first,
        /// which needs its session to still be open.
        /// </summary>
        public virtual IStereoType ContextStereoType
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _contextStereoType as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (IStereoType)initializer.GetImplementation();
                }
                else
                {
                    return _contextStereoType;
                }
            }
            // Unlike the scalar properties, assigning here does not call InvokeUpdatedMethods; the
            // comparison only skips a redundant field write.
            set
            {
                if (_contextStereoType != value)
                {
                    _contextStereoType = value;
                }
            }
        }
        
        /// <summary>
        /// Builds a fresh snapshot on every call: later changes to the underlying list are not
        /// reflected, and each call may load every uninitialized element, so a loop over it should
        /// read the property once and keep the result.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<HierarchicalQueryContextElement> ContextElements
        {
            get
            {
                System.Collections.Generic.IList<HierarchicalQueryContextElement> result = new System.Collections.Generic.List<HierarchicalQueryContextElement>();
                for (int i = 0; i < _contextElements.Count; i++)
                {
					HierarchicalQueryContextElement item = _contextElements[i];

                    // Each lazy proxy is replaced by its loaded implementation; items that are not
                    // proxies are added unchanged, and the original order is kept.
                    NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (HierarchicalQueryContextElement)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<HierarchicalQueryContextElement>(result);
            }
        }
        
        /// <summary>
        /// Same snapshot and proxy-unwrapping steps as ContextElements, applied to _queryJoins.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<HierarchicalQueryJoin> QueryJoins
        {
            get
            {
                System.Collections.Generic.IList<HierarchicalQueryJoin> result = new System.Collections.Generic.List<HierarchicalQueryJoin>();
                for (int i = 0; i < _queryJoins.Count; i++)
                {
					HierarchicalQueryJoin item = _queryJoins[i];

                    NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (HierarchicalQueryJoin)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<HierarchicalQueryJoin>(result);
            }
        }
        
        /// <summary>
        /// Same snapshot and proxy-unwrapping steps as ContextElements, applied to
        /// _queryProperties.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<HierarchicalQueryProperty> QueryProperties
        {
            get
            {
                System.Collections.Generic.IList<HierarchicalQueryProperty> result = new System.Collections.Generic.List<HierarchicalQueryProperty>();
                for (int i = 0; i < _queryProperties.Count; i++)
                {
					HierarchicalQueryProperty item = _queryProperties[i];

                    NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (HierarchicalQueryProperty)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<HierarchicalQueryProperty>(result);
            }
        }
        
        /// <summary>
        /// Same snapshot and proxy-unwrapping steps as ContextElements, applied to
        /// _queryNavigationInfos.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<HierarchicalQueryNavigationInfo> QueryNavigationInfos
        {
            get
            {
                System.Collections.Generic.IList<HierarchicalQueryNavigationInfo> result = new System.Collections.Generic.List<HierarchicalQueryNavigationInfo>();
                for (int i = 0; i < _queryNavigationInfos.Count; i++)
                {
					HierarchicalQueryNavigationInfo item = _queryNavigationInfos[i];

                    NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (HierarchicalQueryNavigationInfo)initializer.GetImplementation();
                    }
                    result.Add(item);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<HierarchicalQueryNavigationInfo>(result);
            }
        }

        /// <summary>
        /// The private setter swaps the whole delegate reference with Interlocked.Exchange; the Add
        /// and Remove methods below build the new multicast delegate from the current one and pass
        /// it here.
        /// </summary>
        public static System.Func<HierarchicalQuery, NHibernate.ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Delegate.Combine treats a null current value as empty, so the first registration simply
        /// stores validationMethod; registering the same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(System.Func<HierarchicalQuery, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (System.Func<HierarchicalQuery, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching occurrence from the invocation list; removing
        /// the only one leaves null, and removing one that was never added leaves the list
        /// unchanged.
        /// </summary>
        public static void RemoveValidationMethod(System.Func<HierarchicalQuery, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (System.Func<HierarchicalQuery, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Invoked from OnDelete before the stereotype references are cleared.
        /// </summary>
        public static System.Action<NHibernate.ISession, HierarchicalQuery> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(System.Action<NHibernate.ISession, HierarchicalQuery> deletedMethod)
        {
            DeletedMethod = (System.Action<NHibernate.ISession, HierarchicalQuery>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, HierarchicalQuery> deletedMethod)
        {
            DeletedMethod = (System.Action<NHibernate.ISession, HierarchicalQuery>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Invoked from InvokeUpdatedMethods with the changed property's name, before the base
        /// implementation runs.
        /// </summary>
        public static System.Action<NHibernate.ISession, HierarchicalQuery, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, HierarchicalQuery, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, HierarchicalQuery, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, HierarchicalQuery, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, HierarchicalQuery, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Invoked from OnSave after base.OnSave has completed.
        /// </summary>
        public static System.Action<NHibernate.ISession, HierarchicalQuery> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(System.Action<NHibernate.ISession, HierarchicalQuery> savedMethod)
        {
            SavedMethod = (System.Action<NHibernate.ISession, HierarchicalQuery>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, HierarchicalQuery> savedMethod)
        {
            SavedMethod = (System.Action<NHibernate.ISession, HierarchicalQuery>)System.Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Adds nothing to the base behaviour; no hook of this class runs on load.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// Base save logic runs first, then the saved hooks receive the current session and this
        /// entity.
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        /// <summary>
        /// No hook here; per-property changes are reported through InvokeUpdatedMethods as each
        /// setter runs.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Deleted hooks run first, while ContextStereoType and DerivedContextStereoType are still
        /// set, so handlers can still read them; both references are then cleared before
        /// base.OnDelete.
        /// </summary>
        protected override void OnDelete()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            ContextStereoType = null;
            DerivedContextStereoType = null;
            base.OnDelete();
        }

        /// <summary>
        /// Base validation runs first, so an exception there stops the registered validators from
        /// running.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            if (ValidationMethod != null)
            {
                string errorString = string.Empty;
                // Each delegate in the invocation list is called separately, because invoking a
                // multicast Func directly returns only the last delegate's result and the other
                // messages would be lost.
                foreach (System.Func<HierarchicalQuery, NHibernate.ISession, string> del in ValidationMethod.GetInvocationList().Cast<System.Func<HierarchicalQuery, NHibernate.ISession, string>>())
                {
                    string message = del(this, _session);
                    if (!string.IsNullOrEmpty(message))
                    {
                        // Messages are joined by newlines with no leading separator: validators
                        // returning "A", "" and "B" give "A" + NewLine + "B"; null and empty
                        // results are skipped.
                        errorString += (string.IsNullOrEmpty(errorString) ? "" : System.Environment.NewLine) + message;
                    }
                }
                if (!string.IsNullOrEmpty(errorString))
                {
                    // Thrown only when at least one validator returned a non-empty message, and
                    // only after every validator has run.
                    throw new NHibernate.Classic.ValidationFailure(errorString);
                }
            }
        }
        /// <summary>
        /// Filters OwnedElements down to HierarchicalQuery children; a null OwnedElements yields an
        /// empty collection rather than null, and the list is rebuilt on each call.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<HierarchicalQuery> SubQueries
        {
            get
            {
                System.Collections.Generic.IList<HierarchicalQuery> result = new System.Collections.Generic.List<HierarchicalQuery>();

                if (OwnedElements != null)
                {
                    foreach (IElement item in OwnedElements)
                    {
                        if (item is HierarchicalQuery instance && instance != null)
                        {
                            result.Add(instance);
                        }
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<HierarchicalQuery>(result);
            }
        }

        /// <summary>
        /// Returns null when there is no owner or when the owner is not a HierarchicalQuery.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual HierarchicalQuery ParentQuery
        {
            get
            {
                IElement owner = InternalGetOwner();
                // A proxied owner is reloaded through session.Get by its Id and then unproxied, so
                // the final as-cast is made against the concrete object instead of the proxy;
                // without a session the owner is cast as it is.
                if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    owner = _session.Get<HierarchicalQuery>(owner.Id);
                    if (owner != null)
                    {
                        owner = (HierarchicalQuery)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                return owner as HierarchicalQuery;
            }
            // Owner is assigned only when it differs from value; when Owner is null the assignment
            // happens even if value is null as well.
            set
            {
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        /// <summary>
        /// Same lookup as ParentQuery, but the owner is loaded as IPackage and null is returned
        /// when it is not one.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage ParentPackage
        {
            get
            {
                IElement owner = InternalGetOwner();
                if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    owner = _session.Get<IPackage>(owner.Id);
                    if (owner != null)
                    {
                        owner = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                return owner as IPackage;
            }
            set
            {
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        /// <summary>
        /// Same lookup as ParentQuery, but the owner is loaded as Pattern and null is returned when
        /// it is not one.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Pattern ParentPattern
        {
            get
            {
                IElement owner = InternalGetOwner();
                if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    owner = _session.Get<Pattern>(owner.Id);
                    if (owner != null)
                    {
                        owner = (Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                return owner as Pattern;
            }
            set
            {
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        /// <summary>
        /// Backing list for ContextElements; it is changed only through
        /// InternalAddItemToContextElements and InternalRemoveItemFromContextElements.
        /// </summary>
        private System.Collections.Generic.IList<HierarchicalQueryContextElement> _contextElements = new System.Collections.Generic.List<HierarchicalQueryContextElement>();

        /// <summary>
        /// Only sets the child's back-reference, and only when it does not already point here; this
        /// method does not touch _contextElements itself. A null item throws
        /// NullReferenceException.
        /// </summary>
        public virtual void AddItemToContextElements(HierarchicalQueryContextElement item)
        {
            if (item.HierarchicalQuery != this)
            {
                item.HierarchicalQuery = this;
            }
        }

        /// <summary>
        /// Appends without a duplicate check, so calling it twice for the same item lists that item
        /// twice.
        /// </summary>
        protected internal virtual void InternalAddItemToContextElements(HierarchicalQueryContextElement item)
        {
            _contextElements.Add(item);
        }

        /// <summary>
        /// Three cases: if this query is deleted nothing happens; if the item is deleted it is
        /// taken out of the list directly; otherwise, if the item points here, its back-reference
        /// is cleared. An item owned by another query is left alone.
        /// </summary>
        public virtual void RemoveItemFromContextElements(HierarchicalQueryContextElement item)
        {
            if (IsEntityDeleted)
            {
                return;
            }
            else if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromContextElements(item);
            }
            else if (item.HierarchicalQuery == this)
            {
                item.HierarchicalQuery = null;
            }
        }

        /// <summary>
        /// Does nothing while this query is deleted, so the list stays intact during its own
        /// deletion; List.Remove drops only the first matching entry.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromContextElements(HierarchicalQueryContextElement item)
        {
            if (!IsEntityDeleted)
            {
                _contextElements.Remove(item);
            }
        }
        /// <summary>
        /// Backing list for QueryJoins; the join's back-reference is ParentQuery rather than
        /// HierarchicalQuery, but adding and removing follow the ContextElements rules.
        /// </summary>
        private System.Collections.Generic.IList<HierarchicalQueryJoin> _queryJoins = new System.Collections.Generic.List<HierarchicalQueryJoin>();

        public virtual void AddItemToQueryJoins(HierarchicalQueryJoin item)
        {
            if (item.ParentQuery != this)
            {
                item.ParentQuery = this;
            }
        }

        protected internal virtual void InternalAddItemToQueryJoins(HierarchicalQueryJoin item)
        {
            _queryJoins.Add(item);
        }

        public virtual void RemoveItemFromQueryJoins(HierarchicalQueryJoin item)
        {
            if (IsEntityDeleted)
            {
                return;
            }
            else if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromQueryJoins(item);
            }
            else if (item.ParentQuery == this)
            {
                item.ParentQuery = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromQueryJoins(HierarchicalQueryJoin item)
        {
            if (!IsEntityDeleted)
            {
                _queryJoins.Remove(item);
            }
        }
        /// <summary>
        /// Backing list for QueryProperties, managed by the same add and remove rules as
        /// ContextElements.
        /// </summary>
        private System.Collections.Generic.IList<HierarchicalQueryProperty> _queryProperties = new System.Collections.Generic.List<HierarchicalQueryProperty>();

        public virtual void AddItemToQueryProperties(HierarchicalQueryProperty item)
        {
            if (item.HierarchicalQuery != this)
            {
                item.HierarchicalQuery = this;
            }
        }

        protected internal virtual void InternalAddItemToQueryProperties(HierarchicalQueryProperty item)
        {
            _queryProperties.Add(item);
        }

        public virtual void RemoveItemFromQueryProperties(HierarchicalQueryProperty item)
        {
            if (IsEntityDeleted)
            {
                return;
            }
            else if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromQueryProperties(item);
            }
            else if (item.HierarchicalQuery == this)
            {
                item.HierarchicalQuery = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromQueryProperties(HierarchicalQueryProperty item)
        {
            if (!IsEntityDeleted)
            {
                _queryProperties.Remove(item);
            }
        }
        /// <summary>
        /// Backing list for QueryNavigationInfos, managed by the same add and remove rules as
        /// ContextElements.
        /// </summary>
        private System.Collections.Generic.IList<HierarchicalQueryNavigationInfo> _queryNavigationInfos = new System.Collections.Generic.List<HierarchicalQueryNavigationInfo>();

        public virtual void AddItemToQueryNavigationInfos(HierarchicalQueryNavigationInfo item)
        {
            if (item.HierarchicalQuery != this)
            {
                item.HierarchicalQuery = this;
            }
        }

        protected internal virtual void InternalAddItemToQueryNavigationInfos(HierarchicalQueryNavigationInfo item)
        {
            _queryNavigationInfos.Add(item);
        }

        public virtual void RemoveItemFromQueryNavigationInfos(HierarchicalQueryNavigationInfo item)
        {
            if (IsEntityDeleted)
            {
                return;
            }
            else if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromQueryNavigationInfos(item);
            }
            else if (item.HierarchicalQuery == this)
            {
                item.HierarchicalQuery = null;
            }
        }

        protected internal virtual void InternalRemoveItemFromQueryNavigationInfos(HierarchicalQueryNavigationInfo item)
        {
            if (!IsEntityDeleted)
            {
                _queryNavigationInfos.Remove(item);
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Nullable<long> Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                InvokeUpdatedMethods("Color");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual WorkloadUnit WorkloadUnit
        {
            get
            {
                return _workloadUnit;
            }
            set
            {
                _workloadUnit = value;
                InvokeUpdatedMethods("WorkloadUnit");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual TimeUnit TimeUnit
        {
            get
            {
                return _timeUnit;
            }
            set
            {
                _timeUnit = value;
                InvokeUpdatedMethods("TimeUnit");
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool ShowMultiLineRTF
        {
            get
            {
                return _showMultiLineRTF;
            }
            set
            {
                _showMultiLineRTF = value;
                InvokeUpdatedMethods("ShowMultiLineRTF");
            }
        }

        /// <summary>
        /// Static update hooks run before the base implementation with the property name the setter
        /// passed in; a hook that throws stops the base call and leaves the new value already
        /// stored.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

        /// <summary>
        /// Filters Clients down to DocumentReference relationships; a null Clients gives an empty
        /// collection, and the list is rebuilt on each call.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentReference> DocumentReferences
        {
            get
            {
                System.Collections.Generic.IList<DocumentReference> result = new System.Collections.Generic.List<DocumentReference>();

                if (Clients != null)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        if (item is DocumentReference instance && instance != null)
                        {
                            result.Add(instance);
                        }
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentReference>(result);
            }
        }

        /// <summary>
        /// Same filtering over Clients, keeping only DocumentTemplateReference items.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<DocumentTemplateReference> DocumentTemplateReferences
        {
            get
            {
                System.Collections.Generic.IList<DocumentTemplateReference> result = new System.Collections.Generic.List<DocumentTemplateReference>();

                if (Clients != null)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        if (item is DocumentTemplateReference instance && instance != null)
                        {
                            result.Add(instance);
                        }
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<DocumentTemplateReference>(result);
            }
        }
        
        /// <summary>
        /// Same filtering over Clients, keeping only FormReference items.
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<FormReference> FormReferences
        {
            get
            {
                System.Collections.Generic.IList<FormReference> result = new System.Collections.Generic.List<FormReference>();
                if (Clients != null)
                {
                    foreach (IDependsRelationship item in Clients)
                    {
                        if (item is FormReference instance && instance != null)
                        {
                            result.Add(instance);
                        }
                    }
                }

                return new System.Collections.ObjectModel.ReadOnlyCollection<FormReference>(result);
            }
        }
        
				
		/// <summary>
		/// Same setter pattern as EntityOrWrapperTypeFullName: the value is stored and the update
		/// hooks run every time.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string DerivedEntityOrWrapperTypeFullName
		{
		  get
		  {
			return _derivedEntityOrWrapperTypeFullName;
		  }
		  set
		  {
			_derivedEntityOrWrapperTypeFullName = value;
			InvokeUpdatedMethods("DerivedEntityOrWrapperTypeFullName");
		  }
		}
		
        /// <summary>
        /// Same proxy unwrapping as ContextStereoType; the setter likewise runs no update hooks,
        /// and OnDelete sets this to null.
        /// </summary>
        public virtual IStereoType DerivedContextStereoType
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _derivedContextStereoType as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (IStereoType)initializer.GetImplementation();
                }
                else
                {
                    return _derivedContextStereoType;
                }
            }
            set
            {
                if (_derivedContextStereoType != value)
                {
                    _derivedContextStereoType = value;
                }
            }
        }



		/// <summary>
		/// Null is stored as null rather than turned into false, and the update hooks are told of
		/// every assignment.
		/// </summary>
		public virtual bool? GridPagingIsEnabled
		{
		  set
		  {
			_gridPagingIsEnabled = value;
			InvokeUpdatedMethods("GridPagingIsEnabled");
		  }
		  get
		  {
			return _gridPagingIsEnabled;
		  }
		}
		
		/// <summary>
		/// No range check is made: zero, negative values and null are stored as given and reported
		/// to the update hooks.
		/// </summary>
		public virtual long? GridPagingDefaultSize
		{
		  set
		  {
			_gridPagingDefaultSize = value;
			InvokeUpdatedMethods("GridPagingDefaultSize");
		  }
		  get
		  {
			return _gridPagingDefaultSize;
		  }
		}
		
        /// <summary>
        /// Stored independently of ShowMultiLineRTF; nothing in this class keeps the two flags
        /// consistent with each other.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool ShowRTFAsPlainText
        {
            get
            {
                return _showRTFAsPlainText;
            }
            set
            {
                _showRTFAsPlainText = value;
                InvokeUpdatedMethods("ShowRTFAsPlainText");
            }
        }
    }
}

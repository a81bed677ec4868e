/*
 * An NHibernate-mapped entity holding the settings of one property in a hierarchical query: name,
 * kind, sort index and order, date-time format, position, layout and read-only or hidden flags,
 * plus links to a join and to its owning query. The user-data setters report the changed
 * property's name to a static UpdatedMethod chain. The NHibernate ILifecycle callbacks store the
 * session, assign ids on save, and run validators and deleted handlers before detaching the entity
 * from its parent on delete. The static handler chains are shared by every instance and built with
 * the Add and Remove methods. Version encodes state: 0 transient, positive persistent, negative
 * deleted.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
    using System;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using NHibernate.Classic;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    
    
    /// <summary>
    /// The class-level NoAccess restriction is repeated on most members, while Cuid and Uuid are
    /// marked ReadOnly instead.
    /// </summary>
    [SemanticEntityNameAttribute("HierarchicalQueryProperty")]
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
    public class HierarchicalQueryProperty : ILifecycle, IValidatable {
        /// <summary>This field is only used by NHibernate.</summary>
        private long _id;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private long _version;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private int _semanticVersion;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private bool _stub;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private System.Guid _uuid;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private System.Guid _cuid;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private string _displayName;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private System.Guid _ouid;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private string _propertyName;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private QueryPropertyKind _propertyKind;

        /// <summary>This field is only used by NHibernate.</summary>
        private System.Nullable<long> _sortIndex;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private SortOrderKind _sortOrder;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private DateTimeFormat _dateTimeFormat;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private long _position;

        /// <summary>This field is only used by NHibernate.</summary>
        private string _calculatedPropertyFullTypeName;

        /// <summary>This field is only used by NHibernate.</summary>
        private Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryJoin _queryJoin;
        
        /// <summary>This field is only used by NHibernate.</summary>
        private Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery _hierarchicalQuery;
        
        /// <summary>
        /// Holds the session from the most recent lifecycle callback and stays null until one runs,
        /// so handlers invoked earlier receive a null session, and Remove refuses to run without
        /// it.
        /// </summary>
        protected NHibernate.ISession _session = null;
        
        /// <summary>
        /// A static multicast chain shared by all instances, where each validator returns a message
        /// and a null or empty string means it passes. Validate calls the entries one by one and
        /// joins what they return.
        /// </summary>
        private static System.Func<
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty, 
                    NHibernate.ISession, 
                    string> 
                _validationMethod = null;

        /// <summary>
        /// A static chain invoked from OnDelete after validation succeeds and before the entity is
        /// detached from its query and join.
        /// </summary>
        private static System.Action<
                    NHibernate.ISession, 
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty> 
                _deletedMethod = null;

        /// <summary>
        /// A static chain invoked by InvokeUpdatedMethods, which receives the session, the entity
        /// and the name of the property whose setter ran.
        /// </summary>
        private static System.Action<
                    NHibernate.ISession, 
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty,
                    string> 
                _updatedMethod = null;
        
        /// <summary>
        /// A static chain invoked at the end of OnSave, after Uuid and Cuid have been filled in.
        /// </summary>
        private static System.Action<
                    NHibernate.ISession,
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty>
             _savedMethod = null;

        private string _layoutSettings;

        private bool _isReadOnly;

        private bool _isHidden;

        /// <summary>
        /// Every field keeps its default, so a new instance has Version 0 and counts as transient,
        /// and its Uuid and Cuid stay empty until OnSave assigns them.
        /// </summary>
        public HierarchicalQueryProperty() {
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Unique id of the item.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">id</value>
        public virtual long Id {
            
            // The class never assigns _id, so Equals and GetHashCode depend on whatever value the
            // persistence layer writes into the field.
            get {
                return this._id; 
            }
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Current version number of the database row.
        /// </para>
        /// </summary>
        /// <value cat="ConcurrencyControl">Concerns concurrency control.</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version {
            
            // Read-only from outside. The sign of this value decides IsEntityTransient,
            // IsEntityPersistent and IsEntityDeleted, and ILifecycle.OnDelete temporarily sets it
            // to -1.
            get {
                return this._version; 
            }
        }

        /// <summary>
        /// Increments the semantic version without calling InvokeUpdatedMethods. In the default
        /// unchecked context, int.MaxValue wraps to int.MinValue.
        /// </summary>
        public virtual void Touch() { _semanticVersion++; }

        /// <summary>
        /// <para xml:lang="en">
        /// Version number identifying the semantic state of the object.
        /// </para>
        /// </summary>
        /// <value cat="ConcurrencyControl">Concerns concurrency control.</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion {
            
            get {
                return this._semanticVersion; 
            }
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Stub is true for items that have been loaded from disk and is false for all other items.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented2">Concerns memory and serialization management.</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub {
            get {
                return this._stub; 
            }
            
            // Unlike the user-data properties, this setter does not notify update subscribers.
            set {
                this._stub = value; 
            } 
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Globally unique id, used for audit tracking.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">id</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid {
            get {
                return this._cuid; 
            }
            
            // Returns early on an equal value and raises no update notification. OnSave copies
            // Uuid into this field when it is still Guid.Empty.
            set {
                if (this._cuid == value) {
                    return; 
                }
                
                this._cuid = value; 
            } 
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Name to be displayed for this property.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">user data</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string DisplayName {
            get {
                return this._displayName; 
            }
            
            set {
                this._displayName = value;

                // The notification runs after the field is written, so handlers read the new
                // value. It fires even when the assigned value equals the old one.
                this.InvokeUpdatedMethods("DisplayName");
            } 
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Unique id used to identify this entity for interchange purposes. This id should be used when creating relations 
        /// between entities in external interchanges.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">id</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Uuid {
            get {
                return this._uuid; 
            }
            
            // Raises no notification. An empty value is replaced by a new Guid in OnSave.
            set {
                this._uuid = value; 
            } 
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// The ouid is used for identifying an object when moving to other databases than the database it's created in.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">id</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Ouid {
            get {
                return this._ouid; 
            }
            
            set {
                this._ouid = value; 
            } 
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Name of the property, e.g. #RefNo.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">user data</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string PropertyName {
            
            get {
                return this._propertyName;
            }
            
            set {
                this._propertyName = value;

                // Like every user-data setter, this passes its own property name as a literal
                // string, so renaming the property does not change what subscribers receive.
                this.InvokeUpdatedMethods("PropertyName");
            } 
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Kind of this property.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">user data</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual QueryPropertyKind PropertyKind {
            
            get {
                return this._propertyKind;
            }
            
            set {
                this._propertyKind = value;

                this.InvokeUpdatedMethods("PropertyKind");
            } 
        }
         
        /// <summary>
        /// <para xml:lang="en">
        /// Index of the sort condition for this property.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">user data</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Nullable<long> SortIndex {
            
            get {
                return this._sortIndex;
            }
            
            set {
                // Null is stored and reported to subscribers like any other value, with no check
                // on the index.
                this._sortIndex = value;

                this.InvokeUpdatedMethods("SortIndex");
            } 
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Sort order for this property.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">user data</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual SortOrderKind SortOrder {
            
            get {
                return this._sortOrder;
            }
            
            set {
                this._sortOrder = value;

                this.InvokeUpdatedMethods("SortOrder");
            } 
        }
        
        /// <summary>
        /// This is the same write-then-notify pattern as the other user-data properties, but it has
        /// no XML summary.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual DateTimeFormat DateTimeFormat {
            
            get {
                return this._dateTimeFormat;
            }
            
            set {
                this._dateTimeFormat = value;

                this.InvokeUpdatedMethods("DateTimeFormat");
            } 
        }

        /// <summary>
        /// <para xml:lang="en">
        /// Determines the order in which the properties will be shown in the editor.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">user data</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Position {
            
            get {
                return this._position;
            }
            
            set {
                this._position = value;

                this.InvokeUpdatedMethods("Position");
            } 
        }
        
        /// <summary>
        /// Unlike the neighbouring user-data properties, this one has no
        /// QueryAccessRestrictionAttribute. Its setter still notifies subscribers with
        /// "CalculatedPropertyFullTypeName".
        /// </summary>
        public virtual string CalculatedPropertyFullTypeName {

            get {
                return this._calculatedPropertyFullTypeName;
            }

            set {
                this._calculatedPropertyFullTypeName = value;

                InvokeUpdatedMethods("CalculatedPropertyFullTypeName");
            }
        }
        
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryJoin QueryJoin {
            get {
                // If the field holds an NHibernate lazy proxy, the getter forces it to load and
                // returns the underlying implementation, so callers get the concrete object and
                // not the proxy. Initializing needs an open session, and NHibernate throws if the
                // proxy's session is closed.
                NHibernate.Proxy.INHibernateProxy proxy = this._queryJoin as NHibernate.Proxy.INHibernateProxy;
                
                if (proxy != null) {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    
                    if (initializer.IsUninitialized) { 
                        initializer.Initialize(); 
                    }
                    
                    return ((HierarchicalQueryJoin)(initializer.GetImplementation())); 
                }
                
                return this._queryJoin; 
            }
            
            // Only the field changes. There is no back-reference bookkeeping on the join and no
            // update notification, unlike the HierarchicalQuery setter.
            set {
                if (this._queryJoin != value) { 
                    this._queryJoin = value; 
                }
            } 
        }
        
        public virtual HierarchicalQuery HierarchicalQuery {
            get {
                // This is the same proxy unwrapping as QueryJoin, which makes sure the owning
                // query is loaded and returned as a real HierarchicalQuery.
                NHibernate.Proxy.INHibernateProxy proxy = this._hierarchicalQuery as NHibernate.Proxy.INHibernateProxy;
                
                if (proxy != null) {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    
                    if (initializer.IsUninitialized) { 
                        initializer.Initialize(); 
                    }
                    
                    return ((HierarchicalQuery)(initializer.GetImplementation())); 
                }
                
                return this._hierarchicalQuery; 
            }
            
            set {
                // Keeps both sides of the association in step. For example, when moving from query
                // A to query B, the setter first calls
                // A.InternalRemoveItemFromQueryProperties(this), then stores B, then calls
                // B.InternalAddItemToQueryProperties(this). Assigning null only removes the entity
                // from the old query.
                HierarchicalQuery current = this._hierarchicalQuery; 
                
                // The object casts force reference comparison, so HierarchicalQuery's own
                // operators are not used. The raw field is compared, which may still be an
                // unloaded proxy.
                if (current != (object)value) {
                    if (current != (object)null) { 
                        current.InternalRemoveItemFromQueryProperties(this); 
                    }
                    
                    this._hierarchicalQuery = value;
                    
                    if (value != (object)null) { 
                        value.InternalAddItemToQueryProperties(this); 
                    }
                }
            } 
        }
        
        /// <summary>
        /// The attribute silences the usual analyzer rule even though GetHashCode is overridden
        /// below and, like Equals, depends only on Id.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2218:OverrideGetHashCodeOnOverridingEquals")]
        public override bool Equals(object obj) {
            HierarchicalQueryProperty item = obj as HierarchicalQueryProperty;
            
            // A null argument or an object of another type is never equal.
            if ((object)item == null) {
                return false; 
            }
            
            // Two unsaved instances have no meaningful Id yet, so they are equal only when they
            // are the same object. In every other combination, including one transient and one
            // persistent, the Ids are compared.
            if (this.IsEntityTransient && item.IsEntityTransient) { 
                // Because the right operand is cast to object, the typed operator == does not
                // apply and plain reference equality is used, which avoids recursing back into
                // Equals.
                return this == (object)item; 
            }
            
            return (Id == item.Id);
        }
        
        public static bool operator == ( 
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty item1, 
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty item2) {
            // The left operand is cast to object for the null test, so this operator does not call
            // itself. A non-null left side delegates to Equals, and a null left side is equal only
            // to null.
            if ((object)item1 != null) { 
                return item1.Equals(item2);
            }
            
            return ((object)item2 == null);
        }
        
        public static bool operator != ( 
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty item1, 
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty item2) 
        { 
            return !(item1 == item2); 
        }
        
        /// <summary>
        /// Hashes the type-name prefix joined to the Id. For example, Id 42 hashes the string
        /// ending in "HierarchicalQueryProperty|42". All instances with the same Id, including
        /// unsaved ones that share Id 0, get the same hash.
        /// </summary>
        public override int GetHashCode() {
            return string.Concat(
                    "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty|", 
                    Id.ToString()).GetHashCode();
        }
        
        public virtual bool IsEntityTransient { 
            get {
                return (this.Version == 0);
            }
        }
        
        public virtual bool IsEntityPersistent {
            get {
                return (this.Version > 0);
            }
        }
        
        public virtual bool IsEntityDeleted {
            get {
                return (this.Version < 0);
            }
        }

        /// <summary>
        /// The session passed by NHibernate is stored before the virtual hook runs, so overrides
        /// and handlers can use _session.
        /// </summary>
        void ILifecycle.OnLoad(NHibernate.ISession s, object id) {
            if (_session != s) { 
                this._session = s; 
            }
            
            this.OnLoad(); 
        }
        
        /// <summary>
        /// Never vetoes the save. An exception thrown from OnSave, including from a saved handler,
        /// propagates to the caller.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s) {
            if (_session != s) { 
                this._session = s; 
            }
            
            this.OnSave(); 
            
            return LifecycleVeto.NoVeto; 
        }
        
        /// <summary>
        /// Stores the session and runs the empty OnUpdate hook. No handler chain is invoked on
        /// update.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s) {
            if (_session != s) { 
                this._session = s; 
            }
            
            this.OnUpdate();
            
            return LifecycleVeto.NoVeto; 
        }
        
        LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s) {
            if (_session != s) { 
                this._session = s; 
            }
            
            // Marks the entity as deleted before OnDelete runs, so validators and deleted handlers
            // see IsEntityDeleted as true and Remove becomes a no-op. For example, if Version 3
            // becomes -1 and validation throws, the catch block restores 3 and rethrows.
            long previousVersion = this._version;
            this._version = -1;
            
            try {
                this.OnDelete();
            } catch {
                this._version = previousVersion;
                throw;
            }
            
            return LifecycleVeto.NoVeto; 
        }

        /// <summary>
        /// <para>Specifies a method to use when validating HierarchicalQueryProperty instances.</para>
        /// </summary>
        /// <value>
        /// <para>The validation method for instances of the HierarchicalQueryProperty type.</para>
        /// </value>
        public static System.Func<
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty, 
                    NHibernate.ISession, 
                    string> 
                ValidationMethod {
            
            get {
                return _validationMethod;
            }
            
            // The private setter publishes the new chain with an atomic exchange. Outside code can
            // change the chain only through the Add and Remove methods.
            private set {
                System.Threading.Interlocked.Exchange(
                        ref _validationMethod, 
                        value);
            } 
        }
        
        /// <summary>
        /// Delegate.Combine appends to the chain. A null argument leaves the chain unchanged, and
        /// adding the same handler twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(
                System.Func<
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty, 
                        NHibernate.ISession, 
                        string> 
                    validationMethod) {
            ValidationMethod = 
                    (System.Func<
                            Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty,
                            NHibernate.ISession,
                            string>)
                    System.Delegate.Combine(ValidationMethod, validationMethod); 
        }

        /// <summary>
        /// Delegate.Remove drops the last matching occurrence. Removing a handler that is not
        /// present changes nothing, and removing the only one leaves the chain null.
        /// </summary>
        public static void RemoveValidationMethod(
                System.Func<
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty,
                        NHibernate.ISession,
                        string> 
                    validationMethod) {
            ValidationMethod =
                    (System.Func<
                            Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty, 
                            NHibernate.ISession, 
                            string>)
                    System.Delegate.Remove(ValidationMethod, validationMethod); 
        }

        public static System.Action<
                    NHibernate.ISession, 
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty>
                DeletedMethod {
            get {
                return _deletedMethod;
            }
            
            private set {
                System.Threading.Interlocked.Exchange(
                        ref _deletedMethod,
                        value);
            }
        }

        /// <summary>
        /// Appends a deleted handler with the same Combine rules as AddValidationMethod.
        /// </summary>
        public static void AddDeletedMethod(
                System.Action<
                        NHibernate.ISession, 
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty> 
                    deletedMethod) {
            DeletedMethod = (System.Action<
                        NHibernate.ISession, 
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty>)
                    System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes a deleted handler with the same Remove rules as RemoveValidationMethod.
        /// </summary>
        public static void RemoveDeletedMethod(
                System.Action<
                        NHibernate.ISession, 
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty>
                    deletedMethod) {
            DeletedMethod = (System.Action<
                        NHibernate.ISession, 
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty>)
                    System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static System.Action<
                    NHibernate.ISession, 
                    Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty,
                    string>
                UpdatedMethod {
            get {
                return _updatedMethod;
            }
            
            private set {
                System.Threading.Interlocked.Exchange(
                        ref _updatedMethod,
                        value);
            }
        }

        /// <summary>
        /// Appends an update handler, which will run on every later setter call of every instance.
        /// </summary>
        public static void AddUpdatedMethod(
                System.Action<
                        NHibernate.ISession,
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty,
                        string> 
                    updatedMethod) {
            UpdatedMethod = (System.Action<
                        NHibernate.ISession, 
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty,
                        string>)
                    System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Removes an update handler with the same Remove rules.
        /// </summary>
        public static void RemoveUpdatedMethod(
                System.Action<
                        NHibernate.ISession, 
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty, 
                        string> 
                    updatedMethod) {
            UpdatedMethod = (System.Action<
                        NHibernate.ISession,
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty,
                        string>)
                    System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public static System.Action<
                        NHibernate.ISession, 
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty>
                SavedMethod 
        {
            get
            {
                return _savedMethod;
            }

            private set
            {
                System.Threading.Interlocked.Exchange(
                        ref _savedMethod,
                        value);
            }
        }

        /// <summary>
        /// Appends a save handler, which runs after Uuid and Cuid are assigned in OnSave.
        /// </summary>
        public static void AddSavedMethod(
                System.Action<
                        NHibernate.ISession,
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty>
                    savedMethod)
        {
            SavedMethod = (System.Action<
                        NHibernate.ISession,
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty>)
                    System.Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes a save handler with the same Remove rules.
        /// </summary>
        public static void RemoveSavedMethod(
                System.Action<
                        NHibernate.ISession,
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty>
                    savedMethod)
        {
            SavedMethod = (System.Action<
                        NHibernate.ISession,
                        Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty>)
                    System.Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// The explicit interface member forwards to the public virtual Validate, so overrides also
        /// apply when NHibernate validates the entity.
        /// </summary>
        void IValidatable.Validate() {
            this.Validate(); 
        }

        protected virtual void OnLoad() {
        }

        protected virtual void OnSave()
        {
            // Writing the fields directly fills in the ids without triggering update
            // notifications. A new entity ends up with Cuid equal to its freshly generated Uuid,
            // while an explicitly set Cuid is kept.
            if (this._uuid == System.Guid.Empty)
            {
                this._uuid = System.Guid.NewGuid();
            }

            if (this._cuid == System.Guid.Empty)
            {
                this._cuid = this._uuid;
            }

            // The saved handlers run last, so they observe the final Uuid and Cuid.
            if (SavedMethod != null)
            {
                SavedMethod(this._session, this);
            }
        }

        protected virtual void OnUpdate() {
        }

        protected virtual void OnDelete() {
            // Validation runs first. A ValidationFailure aborts the delete before any handler runs
            // or links are cleared, and ILifecycle.OnDelete then restores the version.
            this.Validate();

            if (DeletedMethod != null) {
                DeletedMethod(this._session, this);
            }

            // Going through the property setter also removes this entity from its query's
            // collection. QueryJoin is simply cleared.
            this.HierarchicalQuery = null;
            this.QueryJoin = null;
        }
        
        public virtual void Validate() {
            // Each entry of the invocation list is called separately, because calling the
            // multicast delegate directly would return only the last validator's message.
            if (ValidationMethod != null) {
                string message = string.Empty;
                
                foreach (System.Func<
                            Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryProperty, 
                            NHibernate.ISession, 
                            string> method in ValidationMethod.GetInvocationList()) 
                {
                    // Non-empty results are joined with a line break. For example, results "", "A"
                    // and "B" give "A", a newline, then "B". Null results count as empty when
                    // concatenated.
                    message = 
                            message + 
                            (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this, this._session);
                }
                
                // A non-empty combined message throws ValidationFailure, while no validators or
                // all-empty results let Validate return normally.
                if (!string.IsNullOrEmpty(message)) {
                    throw new ValidationFailure(message); 
                }
            }
        }

        public virtual void Remove() {
            // Only persistent entities are deleted. Transient or already deleted instances are
            // ignored, and the session's Delete call leads back into ILifecycle.OnDelete.
            if (this.IsEntityPersistent) {
                // A persistent instance that never went through a lifecycle callback has no
                // session, which makes this throw.
                if (_session == null) {
                    throw new System.Exception("_session is null.");
                }
                
                this._session.Delete(this);
            }
        }

        /// <summary>
        /// <para xml:lang="en">
        /// The layout of the object editor when opened. The layout settings differ depending on what
        /// client is used.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">user data</value>
        [LargeTextFormatAttribute("XML")]
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string LayoutSettings {
            
            get {
                return this._layoutSettings;
            }
            
            set {
                // The XML layout text is stored as given and then reported to subscribers like the
                // other user-data properties.
                this._layoutSettings = value;

                this.InvokeUpdatedMethods("LayoutSettings");
            } 
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Flags the property as read-only.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">user data</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool IsReadOnly {
            get {
                return this._isReadOnly; 
            }

            set {
                this._isReadOnly = value;

                this.InvokeUpdatedMethods("IsReadOnly");
            } 
        }

        /// <summary>
        /// <para xml:lang="en">
        /// Invokes the UpdatedMethod with previously registered subscribes delegates.
        /// </para>
        /// </summary>
        /// <param name="propertyName">The name of the property</param>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // With no subscribers nothing happens. Handlers get the current _session, which may be
            // null before any lifecycle callback.
            UpdatedMethod?.Invoke(this._session, this, propertyName);
        }
        
        /// <summary>
        /// <para xml:lang="en">
        /// Flags the property as hidden.
        /// </para>
        /// </summary>
        /// <value cat="Reimplemented">user data</value>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool IsHidden {
            get {
                return this._isHidden; 
            }
            
            set {
                // Write-then-notify again, passing "IsHidden" to every update subscriber.
                this._isHidden = value;
                this.InvokeUpdatedMethods("IsHidden");
            } 
        }
    }
}
#pragma warning restore 1591

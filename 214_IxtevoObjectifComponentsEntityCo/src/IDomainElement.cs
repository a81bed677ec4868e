/*
 * Models a persisted element that owns a list of property entities and exposes static hook lists
 * that run during its NHibernate lifecycle. The child side owns the link: setting a property's
 * DomainElement calls back into InternalAdd/InternalRemove here, which keep the private list in
 * step, while AddItem/RemoveItem only go through that setter. Reads of the list and of the parent
 * unwrap NHibernate proxies, so callers get real objects. Save, delete, update and validation each
 * call the base class first or last and then every delegate registered on the matching static
 * property, which all instances share.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections;
using NHibernate;
using NHibernate.Proxy;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("DomainElement")]
    public class IDomainElement : IElement
    {
        /// <summary>
        /// Written only through InternalAdd/InternalRemove, which the property side calls from its
        /// DomainElement setter; the public getter hands out a copy, never this list.
        /// </summary>
        private IList<IDomainElementProperty> _domainElementProperties = new List<IDomainElementProperty>();

        #region Methods
            #region DomainElementProperties
            public virtual ReadOnlyCollection<IDomainElementProperty> DomainElementProperties
            {
                // Builds a new list on each call, so the result is a snapshot: later adds or
                // removes do not show in it and cannot be made through it. Each entry that is an
                // NHibernate proxy is initialized if needed, which may load it from the database,
                // and replaced by its real implementation. An empty list gives an empty read-only
                // collection.
                get
                {
                    IList<IDomainElementProperty> domainElementPropertyList = new List<IDomainElementProperty>();
                    for (int i = 0; i < _domainElementProperties.Count; i++)
                    {
                        IDomainElementProperty toReturn = _domainElementProperties[i];
                        if (toReturn is INHibernateProxy)
                        {
                            ILazyInitializer hibernateLazyInitializer = ((INHibernateProxy)toReturn).HibernateLazyInitializer;
                            if (hibernateLazyInitializer.IsUninitialized)
                            {
                                hibernateLazyInitializer.Initialize();
                            }
                            toReturn = (IDomainElementProperty)hibernateLazyInitializer.GetImplementation();
                        }
                        domainElementPropertyList.Add(toReturn);
                    }
                    return new ReadOnlyCollection<IDomainElementProperty>(domainElementPropertyList);
                }
            }
            #endregion

            #region Parent
            [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner")]
            public virtual IElement Parent
            {
                // When the owner is a proxy and a session is attached, the owner is fetched again
                // by Id through the session and unwrapped. Without a session the proxy itself is
                // returned, and if Get finds no row the result is null.
                get
                {
                    IElement cachedOwner = InternalGetOwner();
                    if (cachedOwner is INHibernateProxy && this._session != null)
                    {
                        cachedOwner = _session.Get<IElement>(cachedOwner.Id);
                        if (cachedOwner != null)
                        {
                            cachedOwner = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(cachedOwner);
                        }
                    }
                    return cachedOwner;
                }
                set
                {
                    // Assigns only when the value differs. With a null Owner it always assigns, so
                    // setting null on a parentless element still writes Owner once.
                    if (Owner == null || !(Owner.Equals(value)))
                    {
                        Owner = value;
                    }
                }
            }
            #endregion

            #region TemplateName
            private string _templateName; // backing field

            [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
            public virtual string TemplateName
            {
                get
                {
                    return _templateName;
                }
                set
                {
                    _templateName = value;
                }
            }
            #endregion

            #region SubtypeName
            private string _subtypeName; // backing field

            [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
            public virtual string SubtypeName
            {
                get
                {
                    return _subtypeName;
                }
                set
                {
                    _subtypeName = value;
                }
            }
            #endregion
        #endregion

        #region NHibernate Lifecycle Methods

        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// The base save runs first, then every registered saved handler with the current session
        /// and this element.
        /// </summary>
        protected override void OnSave()
        {
          base.OnSave();
          if (SavedMethod != null) {
              SavedMethod(_session, this);
          }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnDelete()
        {
          // Deleted handlers run before the base delete, so they see the element before the base
          // class reacts to the deletion.
          if (DeletedMethod != null) {
              DeletedMethod(_session, this);
          }
            base.OnDelete();
        }
        #endregion

        #region NHibernate Validation Methods

        /// <summary>
        /// Base validation runs first and may throw on its own; then each registered validator is
        /// called one by one.
        /// </summary>
        public override void Validate()
        {
            base.Validate();

            if (ValidationMethod != null) {
                string validationFailures = string.Empty;
                // GetInvocationList is needed because invoking a multicast Func directly returns
                // only the last delegate's string. A newline is added only once the text is
                // non-empty: results "", "X", "Y" give "X", a newline, then "Y". All-empty results
                // give an empty text and no exception.
                foreach (System.Func<IDomainElement, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<System.Func<IDomainElement, NHibernate.ISession, string>>()) {
                                       validationFailures +=  (string.IsNullOrEmpty(validationFailures)? "" : System.Environment.NewLine) + item(this, _session);
                        }

                 if(!string.IsNullOrEmpty(validationFailures)) {
                  throw new NHibernate.Classic.ValidationFailure(validationFailures);
               }
            }
        }
        #endregion

        /// <summary>
        /// Does not touch the list directly. Setting item.DomainElement runs the property's setter,
        /// which removes the item from any former parent and then calls
        /// InternalAddItemToDomainElementProperties here. An item already pointing at this element
        /// is left alone.
        /// </summary>
        public virtual void AddItemToDomainElementProperties(IDomainElementProperty item)
        {
            if (item.DomainElement != this) {
                item.DomainElement = this;
            }
        }

        /// <summary>
        /// Three cases apply. If this element is deleted, nothing happens. If the item is deleted,
        /// it is only dropped from the list and keeps its DomainElement reference. Otherwise, when
        /// the item belongs here, clearing its DomainElement lets the item's setter call
        /// InternalRemove. An item that belongs to another element is ignored.
        /// </summary>
        public virtual void RemoveItemFromDomainElementProperties(IDomainElementProperty item)
        {
            if (this.IsEntityDeleted) {
                return;
            } else if (item.IsEntityDeleted) {
                InternalRemoveItemFromDomainElementProperties(item);
            } else if (item.DomainElement == this) {
                item.DomainElement = null;
            }
        }

        #region NHibernate Lifecycle Gofer Methods

        /// <summary>
        /// Static, so a validator added here applies to every instance. Null means no validators,
        /// which Validate checks for.
        /// </summary>
        private static System.Func<IDomainElement, NHibernate.ISession, string> _validationMethod;
        public static System.Func<IDomainElement, NHibernate.ISession, string> ValidationMethod {
            get {
            return _validationMethod;
            }
            private set {
             System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Delegate.Combine appends to the invocation list, so adding the same delegate twice makes
        /// it run twice.
        /// </summary>
        public static void AddValidationMethod(System.Func<IDomainElement, NHibernate.ISession, string> validationMethod)
        {
           ValidationMethod = (System.Func<IDomainElement, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove takes out the last matching entry and leaves the list unchanged if none
        /// matches. It yields null once the last entry is gone, which the null checks at each call
        /// site rely on.
        /// </summary>
        public static void RemoveValidationMethod(System.Func<IDomainElement, NHibernate.ISession, string> validationMethod)
        {
           ValidationMethod = (System.Func<IDomainElement, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        private System.Action _additionalDeletedMethod;
        public virtual System.Action AdditionalDeletedMethod {
            get {
                return _additionalDeletedMethod;
            }
            set {
                System.Threading.Interlocked.Exchange(ref _additionalDeletedMethod, value);
             }
        }



        /// <summary>
        /// Handlers run from OnDelete before base.OnDelete. Add and Remove follow the same
        /// Combine/Remove rules as the validators.
        /// </summary>
        private static System.Action<NHibernate.ISession, IDomainElement> _deletedMethod;
        public static System.Action<NHibernate.ISession, IDomainElement> DeletedMethod {
            get {
                return _deletedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
             }
        }

        public static void AddDeletedMethod(System.Action<NHibernate.ISession, IDomainElement> deletedMethod)
        {
           DeletedMethod = (System.Action<NHibernate.ISession, IDomainElement>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, IDomainElement> deletedMethod)
        {
           DeletedMethod = (System.Action<NHibernate.ISession, IDomainElement>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Handlers receive the session, this element and the name of the changed property.
        /// InvokeUpdatedMethods calls them before the base class's own handlers.
        /// </summary>
        private static System.Action<NHibernate.ISession, IDomainElement, string> _updatedMethod;
        public static System.Action<NHibernate.ISession, IDomainElement, string> UpdatedMethod {
            get {
                return _updatedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
             }
        }

        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, IDomainElement, string> updatedMethod)
        {
           UpdatedMethod = (System.Action<NHibernate.ISession, IDomainElement, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, IDomainElement, string> updatedMethod)
        {
           UpdatedMethod = (System.Action<NHibernate.ISession, IDomainElement, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Handlers run from OnSave after base.OnSave.
        /// </summary>
        private static System.Action<NHibernate.ISession, IDomainElement> _savedMethod;
        public static System.Action<NHibernate.ISession, IDomainElement> SavedMethod {
            get {
                return _savedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
             }
        }

        public static void AddSavedMethod(System.Action<NHibernate.ISession, IDomainElement> savedMethod)
        {
           SavedMethod = (System.Action<NHibernate.ISession, IDomainElement>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, IDomainElement> savedMethod)
        {
           SavedMethod = (System.Action<NHibernate.ISession, IDomainElement>)System.Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion

        /// <summary>
        /// No duplicate check is made here. The property's DomainElement setter calls this only
        /// after its parent actually changes.
        /// </summary>
        protected internal virtual void InternalAddItemToDomainElementProperties(IDomainElementProperty item)
        {
            _domainElementProperties.Add(item);
        }

        /// <summary>
        /// Once this element is deleted its list is left as it is, so children detaching during a
        /// parent delete do not change the collection.
        /// </summary>
        protected internal virtual void InternalRemoveItemFromDomainElementProperties(IDomainElementProperty item)
        {
            if (!this.IsEntityDeleted)
            {
                _domainElementProperties.Remove(item);
            }
        }

        /// <summary>
        /// Unwraps the owner the same way Parent does, but the session lookup is typed as T.
        /// Returns default(T) when the owner is null, is not found, or is not a T. For example,
        /// with T a class the owner does not derive from, the result is null even though an owner
        /// exists.
        /// </summary>
        public virtual T GetParentAs<T>()
        {
            IElement owner = InternalGetOwner();
            object objectToReturn = owner;
            if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                objectToReturn = _session.Get<T>(owner.Id);
                if (objectToReturn != null)
                {
                    objectToReturn = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(objectToReturn);
                }
            }
            if (objectToReturn is T)
            {
                return (T)objectToReturn;
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// After the base update handling, the session, SubtypeName and this element are passed to
        /// DomainEntityWrapperService.EntityLifecycleUpdated.
        /// </summary>
        public override void OnEntityUpdate()
        {
            base.OnEntityUpdate();
            Ixtevo.RiaFramework.RiaServicesNHibernate.DomainEntityWrapperService.EntityLifecycleUpdated(_session, SubtypeName, this);
        }

        /// <summary>
        /// This class's updated handlers run first, then the base class's for the same property
        /// name.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}

using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Classic;
using System;
using System.Linq;
using System.Windows;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Holds a rank for exactly one element and keeps the element's back-reference in step when the
    /// link changes.
    /// </summary>
    [SemanticEntityName("ElementRank")]
    public class ElementRank : ILifecycle, IValidatable
    {
        #region Fields 
        /// <summary>
        /// Has no setter; only the persistence layer fills it.
        /// </summary>
        private long _id = default(long);
        /// <summary>
        /// 0 means transient, above 0 means persistent, and below 0 means deleted (OnDelete sets it
        /// to -1).
        /// </summary>
        private long _version = default(long);
        /// <summary>
        /// Raised only through Touch.
        /// </summary>
        private int _semanticVersion = default(int);
        /// <summary>
        /// An empty value is replaced by a new Guid on the first save.
        /// </summary>
        private System.Guid _uuid = default(System.Guid);
        private bool _stub = default(bool);
        /// <summary>
        /// An empty value is filled from Uuid on save, so a new entity starts with Cuid equal to
        /// Uuid.
        /// </summary>
        private System.Guid _cuid = default(System.Guid);
        private System.Guid _ouid = default(System.Guid);
        /// <summary>
        /// May hold an NHibernate proxy. Element and GetElementAs unwrap it.
        /// </summary>
        private Ixtevo.Objectif.Components.EntityComponent.Entities.IElement _element = default(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement);
        /// <summary>
        /// Set from each lifecycle callback. It stays null for an entity the session has never
        /// handled.
        /// </summary>
        protected NHibernate.ISession _session;
        #endregion

        #region Constructor
        #endregion

        #region Properties
        public virtual long Id
        {
            get { return _id; }
        }
        
        #region Version
        /// <summary>
        /// Version for optimistic locking
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }
        #endregion
        
        #region SemanticVersion
        /// <summary>
        /// Increase the local semantic version by 1
        /// </summary>
		public virtual void Touch()
		{
			// Only raises the counter. It triggers no update notification.
			this._semanticVersion++;
		}

        /// <summary>
                /// Version related to exchange requests
                /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }
        #endregion

        #region Stub
        /// <summary>
        /// whether the current entity exists only in stub form
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get {
                return _stub; 
            }
            set {
               _stub = value; 
            }
        }
        #endregion

        #region Uuid
        /// <summary>
        /// Universally unique Identifier
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Uuid
        {
            get { 
                return _uuid; 
            }
            set { 
               _uuid = value; 
            }
        }
        #endregion

        #region Cuid
        /// <summary>
        /// Creation Identifier, on each Entity creation this id is generated and never changed
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid
        {
            // An equal value returns early, so a set with the same Guid does nothing.
            get { 
                return _cuid; 
            }
            set
            {
                if (_cuid == value)
                {
                    return;
                }
                _cuid = value; 
            }
        }
        #endregion

        #region Ouid
        /// <summary>
        /// Origin Identifier
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Ouid
        {
            get { 
                return _ouid; 
            }
            set { 
               _ouid = value; 
            }
        }
        #endregion

        #region Element
        /// <summary>
        /// Element the rank is for
        /// </summary>	
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IElement Element
        {
            get
            {
                // A proxied element is initialised and unwrapped so callers always get the
                // concrete entity.
                NHibernate.Proxy.INHibernateProxy startItem = _element as NHibernate.Proxy.INHibernateProxy;
                if (startItem != null)
                {
                    NHibernate.Proxy.ILazyInitializer proxyDestination = startItem.HibernateLazyInitializer;
                    // Initialising loads from the database and needs the proxy's session to be
                    // open.
                    if (proxyDestination.IsUninitialized)
                    {
                        proxyDestination.Initialize();
                    }

                    return 
                    (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) 
                    proxyDestination.GetImplementation();
                }

                return _element;
            }
            set
            {
                // Once deleted, the link is frozen and sets are ignored.
                if (IsEntityDeleted)
                {
                    return;
                }

                // Reference comparison. Re-setting the same element does nothing and avoids a
                // clear-and-reattach cycle.
                if (_element != value)
                {
                    if (_element != null)
                    {
                        // The old element drops its back-reference first, so it never points at a
                        // rank that no longer points back.
                        _element.SetElementRank(null);
                    }

                    _element = value;

                    if (value != null)
                    {
                        // The new element gets this rank as its back-reference after the field is
                        // updated.
                        value.SetElementRank(this);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Methods
        #region EqualsAndCompare

        public override bool Equals(object obj)
        {
            ElementRank other = obj as ElementRank;

            if (other == null)
            {
                return false;
            }
            // Two unsaved ranks both have Id 0, so they are equal only if they are the same
            // instance.
            if (IsEntityTransient && other.IsEntityTransient)
            {
                return object.ReferenceEquals(this, other);
            }
            else
            {
                // Once either side is saved, equality is decided by Id alone.
                return Id == other.Id;
            }
        }

        /// <summary>
        /// The cast to object avoids calling this operator again inside the null checks.
        /// </summary>
        public static bool operator ==(ElementRank item1, ElementRank item2)
        {
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }
            else
            {
                // Two nulls are equal.
                return (object)item2 == null;
            }
        }

        public static bool operator !=(ElementRank item1, ElementRank item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Based on Id, so the hash of a transient instance changes when it is saved. Example:
            // Id 0 hashes the text ending in "|0", and after save it hashes the text ending in "|"
            // plus the new Id.
            return (typeof(ElementRank).FullName + "|" + this.Id.ToString()).GetHashCode();
        }

        #endregion

        #region EntityStates
        /// <summary>
        /// Is the Entity transient
        /// </summary>
            public virtual bool IsEntityTransient
            {
                // A version of 0 marks an entity that has never been saved.
                get { return Version == 0; }
            }

        /// <summary>
        /// Is the Entity persistent
        /// </summary>
            public virtual bool IsEntityPersistent
            {
                get { return Version > 0; }
            }

        /// <summary>
        /// Is the Entity deleted
        /// </summary>
            public virtual bool IsEntityDeleted
            {
                get { return Version < 0; }
            }
        #endregion EntityStates
		#region Validation

		private static Func<ElementRank, NHibernate.ISession, string> _validationMethod;
        /// <summary>
        /// Delegate which will be called during validation.
        /// </summary>
        public static Func<ElementRank, NHibernate.ISession, string> ValidationMethod
        {
            get => _validationMethod;

            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Add a new delegate to <see cref="ValidationMethod"/>.
        /// </summary>
        /// <param name="validationMethod">Delegate to add to the list of <see cref="ValidationMethod"/>.</param>
        public static void AddValidationMethod(Func<ElementRank, NHibernate.ISession, string> validationMethod)
        {
             ValidationMethod = Delegate.Combine(ValidationMethod, validationMethod) as Func<ElementRank, NHibernate.ISession, string>;
        }

        /// <summary>
        /// Removes a delegate from <see cref="ValidationMethod"/>.
        /// </summary>
        /// <param name="validationMethod">Delegate to remove from the list of <see cref="ValidationMethod"/> if it is inside.</param>
        public static void RemoveValidationMethod(Func<ElementRank, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = Delegate.Remove(ValidationMethod, validationMethod) as Func<ElementRank, NHibernate.ISession, string>;
        }
		#endregion
		#region Lifecycle events
		private static Action<NHibernate.ISession, ElementRank> _deletedMethod;
		/// <summary>
		/// This event fires whenever an instance of this class gets removed from the database.
		/// </summary>
		public static Action<NHibernate.ISession, ElementRank> DeletedMethod
		{
			get => _deletedMethod;

			private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
		}

		/// <summary>
		/// Add a new delegate to <see cref="DeletedMethod"/>.
		/// </summary>
		/// <param name="deletedMethod">Delegate to add to the list of <see cref="DeletedMethod"/>.</param>
		public static void AddDeletedMethod(Action<NHibernate.ISession, ElementRank> deletedMethod)
		{
			 DeletedMethod = Delegate.Combine(DeletedMethod, deletedMethod) as Action<NHibernate.ISession, ElementRank>;
		}

		/// <summary>
		/// Removes a delegate from <see cref="DeletedMethod"/>.
		/// </summary>
		/// <param name="deletedMethod">Delegate to remove from the list of <see cref="DeletedMethod"/> if it is inside.</param>
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, ElementRank> deletedMethod)
		{
			DeletedMethod = Delegate.Remove(DeletedMethod, deletedMethod) as Action<NHibernate.ISession, ElementRank>;
		}
 
		private static Action<NHibernate.ISession, ElementRank, string> _updatedMethod;
       /// <summary>
		/// This event fires whenever a property of an instance of this class gets changed.
		/// </summary>
		public static Action<NHibernate.ISession, ElementRank, string> UpdatedMethod
		{
			get => _updatedMethod;

			private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
		}

		/// <summary>
		/// Add a new delegate to <see cref="UpdatedMethod"/>.
		/// </summary>
		/// <param name="updatedMethod">Delegate to add to the list of <see cref="UpdatedMethod"/>.</param>
		public static void AddUpdatedMethod(Action<NHibernate.ISession, ElementRank, string> updatedMethod)
		{
			UpdatedMethod = Delegate.Combine(UpdatedMethod, updatedMethod) as Action<NHibernate.ISession, ElementRank, string>;
		}

		/// <summary>
		/// Removes a delegate from <see cref="UpdatedMethod"/>.
		/// </summary>
		/// <param name="updatedMethod">Delegate to remove from the list of <see cref="UpdatedMethod"/> if it is inside.</param>
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ElementRank, string> updatedMethod)
		{
			UpdatedMethod = Delegate.Remove(UpdatedMethod, updatedMethod) as Action<NHibernate.ISession, ElementRank, string>;
		}

		private static Action<NHibernate.ISession, ElementRank> _savedMethod;
       /// <summary>
		/// This event fires whenever an instance of this class gets saved to the database.
		/// </summary>
		public static Action<NHibernate.ISession, ElementRank> SavedMethod
		{
			get => _savedMethod;

			private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
		}

		/// <summary>
		/// Add a new delegate to <see cref="SavedMethod"/>.
		/// </summary>
		/// <param name="savedMethod">Delegate to add to the list of <see cref="SavedMethod"/>.</param>
		public static void AddSavedMethod(Action<NHibernate.ISession, ElementRank> savedMethod)
		{
			 SavedMethod = Delegate.Combine(SavedMethod, savedMethod) as Action<NHibernate.ISession, ElementRank>;
		}

		/// <summary>
		/// Removes a delegate from <see cref="SavedMethod"/>.
		/// </summary>
		/// <param name="savedMethod">Delegate to remove from the list of <see cref="SavedMethod"/> if it is inside.</param>
		public static void RemoveSavedMethod(Action<NHibernate.ISession, ElementRank> savedMethod)
		{
			SavedMethod = Delegate.Remove(SavedMethod, savedMethod) as Action<NHibernate.ISession, ElementRank>;
		}

		#endregion

        #region ILifecycle Members
        #region OnLoad
        /// <summary>
        /// This method gets called when a instance of this class gets loaded from the database.
        /// </summary>
        void ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            // The session is kept so that handlers and Remove can use it later.
            if (this._session != s)
            {
                this._session = s;
            }
            this.OnLoad();
		}
		#endregion
        #region OnSave
        /// <summary>
        /// This method gets called when a instance of this class gets done.
        /// </summary>
         LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (this._session != s)
            {
                this._session = s;
            }
            this.OnSave(); 
            // Never vetoes; a failure has to come as an exception from OnSave.
            return LifecycleVeto.NoVeto;
        }
        #endregion
        #region OnUpdate
        /// <summary>
       /// This method gets called when a instance of this class gets updated.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (this._session != s)
            {
                this._session = s;
            }
            this.OnUpdate(); 
            return LifecycleVeto.NoVeto;
        }
        #endregion
        #region OnDelete
        /// <summary>
        /// This method gets called when a instance of this class gets deleted.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (this._session != s)
            {
                this._session = s;
            }
		    // Set before OnDelete so IsEntityDeleted is already true there. This blocks Element
		    // sets while the link is torn down.
		    long tempVersion = this._version;
		    this._version = -1; 
            try
            {
                this.OnDelete();
            }
            catch
            {
                // A refused delete leaves the rank with its previous version.
                this._version = tempVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }
		#endregion
		#endregion

		#region IValidatable Members
		#region Validate
        /// <summary>
        /// Use this method to check the classes validation rules
        /// </summary>
        /// <exception cref="ValidationFailure">If validation fails.</exception>
        void IValidatable.Validate()
        {
			// Routes to the public virtual Validate so overrides take effect.
			this.Validate();
        }

        #endregion
        #endregion
        #endregion

        #region ProtectedMethods
        #region OnLoad
        /// <summary>
        /// This method gets called when a instance of this class gets loaded from the database.
        /// </summary>
        protected virtual void OnLoad()
        {
		}
		#endregion
        #region OnSave
        /// <summary>
        /// This method gets called when a instance of this class gets done.
        /// </summary>
        protected virtual void OnSave()
        {
			// Ids are assigned on the first save only, and never overwrite an existing value.
			if (_uuid == Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }

            if (_cuid == Guid.Empty)
            {
                // Cuid copies Uuid, so both hold the same Guid after the first save.
                _cuid = _uuid;
            }
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }
        #endregion
        #region OnUpdate
        /// <summary>
        /// This method gets called when a instance of this class gets updated.
        /// </summary>
        protected virtual void OnUpdate()
        {
 		}
        #endregion
        #region OnDelete
        /// <summary>
        /// This method gets called when a instance of this class gets deleted.
        /// </summary>
        protected virtual void OnDelete()
        {
            // A delete is refused with ValidationFailure if the registered rules fail. The
            // handlers and the unlink below then do not run.
            this.Validate();
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            // A deleted element is not touched. A live one loses its back-reference to this rank.
            if (_element != null && !_element.IsEntityDeleted)
            {
                _element.SetElementRank(null);
            }
            // Cleared directly because the Element setter ignores sets once the version is -1.
            _element = null;
		}
		#endregion
		#endregion

        #region ValidationMethods
        #region Validate
        /// <summary>
        /// Use this method to check the classes validation rules
        /// </summary>
        /// <exception cref="ValidationFailure">If validation fails.</exception>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string resultMessage = string.Empty;
                // Each delegate is called on its own so all messages are collected.
                foreach (Func<ElementRank, NHibernate.ISession, string> tempValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<ElementRank, NHibernate.ISession, string>>())
                {
                    resultMessage += (string.IsNullOrEmpty(resultMessage) ? "" : Environment.NewLine) + tempValidationMethod(this, _session);
                }

                // Throws only if some delegate returned text. If every delegate returns null or
                // empty, the rank passes.
                if (!string.IsNullOrEmpty(resultMessage))
                {
                    throw new ValidationFailure(resultMessage);
                }
            }
        }

        #endregion
        #region Remove
        /// <summary>
        /// Use this method to remove this instance from database
        /// <exception cref="Exception">If there is no accessable session.</exception>
        /// </summary>
        public virtual void Remove()
        {
            // A transient or already deleted rank is left alone and no error is raised.
            if (IsEntityPersistent) 
            {
                if (_session == null)
                {
                    throw new Exception("_session is null.");
                }
                // Delete goes through NHibernate, which calls ILifecycle.OnDelete and so the
                // validation and unlink above.
                _session.Delete(this);
			}
	    }
        #endregion
        #endregion

        #region Navigation
        #region Element

        public virtual T GetElementAs<T>()
        {
            object startItem = _element;

            // A proxy is resolved through the session so the type test sees the concrete entity.
            if (_element is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                // Returns null if no entity of type T has this Id.
                startItem = _session.Get<T>(_element.Id);

                if (startItem != null)
                {
                    startItem = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(startItem);
                }
            }

            if (startItem is T)
            {
                return (T)startItem;
            }
            else
            {
                // Gives default(T) when the element is missing or not a T.
                return default(T);
            }
        }
       
        /// <summary>
        /// Internal setter used from the element side. It does not call back into the new element,
        /// which avoids recursion.
        /// </summary>
        protected internal virtual void SetElement(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement item)
        {
            if (item == null)
            {
                // Clears only this side; the old element keeps whatever reference it holds.
                _element = null;
                return;
            }
            else if (item != _element)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement tempOldElement = _element;
                this._element = item;

                if (tempOldElement != null && !tempOldElement.IsEntityDeleted)
                {
                    // The old element is unlinked only if it still points at this rank, so another
                    // rank's link is left untouched.
                    if (this.Equals(tempOldElement.ElementRank))
                    {
                        tempOldElement.SetElementRank(null);
                    }
                }
            }
        }
		#endregion
        #endregion

        #region Fields 
        /// <summary>
        /// No range is enforced; any long is accepted.
        /// </summary>
        private long _relativeRank;
        #endregion
        #region Properties

		public virtual long RelativeRank 
		{
			get
			{
				return _relativeRank;
			}

			set
			{
				this._relativeRank = value;
				// Notifies on every set, even when the value is unchanged.
				InvokeUpdatedMethods("RelativeRank");
			}
		}
		
		#endregion
		#region Methods
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Handlers receive the stored session, which may be null before any lifecycle call.
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
#endregion
	}
}

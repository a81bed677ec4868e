/*
 * Holds a cost category record that NHibernate loads, saves and deletes through the classic
 * ILifecycle and IValidatable callbacks. Each lifecycle callback first stores the session it
 * receives, then runs a hook. Saving fills in empty identifiers and calls the saved handlers.
 * Deleting marks the entity as deleted, validates it, calls the deleted handlers and detaches it
 * from its Project. All handlers are static multicast delegates shared by every instance and
 * registered through the Add/Remove methods. The Project link and the ActivityCost list are two
 * sides of one relation, kept in step by the Project setter and the Internal* methods.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("CostCategory")]
    public class CostCategory : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
    {
        // Fields
		private long _id;
        /// <summary>
        /// The sign of this value drives the entity state: 0 means transient, above 0 persistent,
        /// below 0 deleted. In this class only the delete callback writes it.
        /// </summary>
        private long _version;
		/// <summary>
		/// Bumped by Touch and never reset here. It is separate from _version, so it can be changed
		/// without touching the persistence state checks.
		/// </summary>
		private int _semanticVersion;
		
		/// <summary>
        /// Flag indicating whether this entity is a stub.
        /// </summary>
        private bool _stub;
		/// <summary>
		/// Left empty until the first save, when OnSave copies _uuid into it.
		/// </summary>
		private System.Guid _cuid;
		private System.Guid _uuid;
		private string _name;
		private string _description;
		private System.Guid _ouid;
		private Project _project;
		/// <summary>
		/// Set by every lifecycle callback, so Remove, Validate and the handlers use the session
		/// that last handled this entity. It stays null for an entity that has never been through a
		/// callback.
		/// </summary>
		protected NHibernate.ISession _session;
        /// <summary>
        /// Static, so a handler added here applies to every CostCategory instance at once. Null
        /// means no handler is registered.
        /// </summary>
        private static System.Func<CostCategory, NHibernate.ISession, string> _validationMethod = null;
        private static System.Action<NHibernate.ISession, CostCategory> _deletedMethod = null;
        private static System.Action<NHibernate.ISession, CostCategory, string> _updatedMethod = null;
        private static System.Action<NHibernate.ISession, CostCategory> _savedMethod = null;
        /// <summary>
        /// Backing list for the read-only ActivityCosts view. Only the Internal* methods change it.
        /// </summary>
        private System.Collections.Generic.IList<ActivityCost> _activityCosts = new System.Collections.Generic.List<ActivityCost>();

        // Constructors
        public CostCategory() { }

        // Properties
		/// <summary>
        /// Get the id of the entity.
        /// </summary>
        public virtual long Id
        {
            get { return _id; }
        }
		/// <summary>
        /// Get the version of the entity.
        /// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }
		public virtual void Touch()
        {
            ++_semanticVersion;
        }
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }
		public virtual string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid
        {
            get { return _cuid; }
            set
            {
                if (_cuid == value)
                    return;
                _cuid = value;
            }
        }
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return this._stub; }
            set { this._stub = value; }
        }
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Uuid
        {
          get { return _uuid; }
          set
          {
            _uuid = value;
          }
        }
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormat("Undefined")]
        public virtual string Description
        {
            get
            {
                return _description;
            }
            set
            {
					_description = value;
            }
        }
		public virtual System.Guid Ouid
		{
			get
			{
				return _ouid;
			}
			set
			{
				_ouid = value;
			}
		}
		public virtual Project Project
		{
			get
			{
                // NHibernate may have put a lazy proxy here. The proxy is initialized if needed,
                // and the real Project is returned instead of the proxy.
                if (_project is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer proxy = ((NHibernate.Proxy.INHibernateProxy)_project).HibernateLazyInitializer;
                    if (proxy.IsUninitialized)
                        proxy.Initialize();
                    return (Project)proxy.GetImplementation();
                }
				return _project;
			}
			set
			{
				// Nothing happens when the same reference is assigned again, so the Project side
				// is never asked to add this category twice.
				if (_project != value)
				{
					// The old owner drops this category before the field changes, and the new
					// owner adds it after. Both sides of the link then agree once the setter
					// returns.
					if (_project != null)
						_project.InternalRemoveItemFromCostCategories(this);

					_project = value;

					if (_project != null)
						_project.InternalAddItemToCostCategories(this);
				}
			}
		}
		public override bool Equals(object obj)
		{
			var x = obj as CostCategory;
			if( x == null ) return false;
			// Two unsaved entities share Version 0 and cannot be told apart by Id, so they are
			// equal only when they are the same object. In any other case the Ids are compared.
			if (IsEntityTransient && x.IsEntityTransient)
				return object.ReferenceEquals(this, x);
			return Id == x.Id;
		}

		public static bool operator ==( CostCategory item1, CostCategory item2 )
		{
			// The cast to object stops this check from calling the overloaded == again and
			// recursing.
			if( (object)item1 == null )
				return (object)item2 == null;

			return item1.Equals( item2 );
		}
		public static bool operator !=( CostCategory item1, CostCategory item2 )
		{
			return !( item1 == item2 );
		}

		public override int GetHashCode()
        {
			// The hash comes from a fixed prefix joined with Id. For example, Id 42 hashes the
			// string ending in "|42". Every unsaved instance has the same Id, so they all share
			// one hash code.
			return ("Ixtevo.Objectif.Components.ISIComponent.IsKernel20.CostCategory|" + Id).GetHashCode();
        }
      
        public virtual bool IsEntityTransient
        {
            get { return Version == 0; }
        }

        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }

        public virtual bool IsEntityDeleted
        {
            get { return Version < 0; }
        }
        void NHibernate.Classic.ILifecycle.OnLoad( NHibernate.ISession s, object id )
        {
            // The session is stored before the hook runs, so the hook and any handler it calls see
            // the current session.
            if( _session != s ) _session = s;
            OnLoad();
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave( NHibernate.ISession s )
        {
            if( _session != s ) _session = s;
            OnSave();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate( NHibernate.ISession s )
        {
            if( _session != s ) _session = s;
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete( NHibernate.ISession s )
        {
            if( _session != s ) _session = s;
            // The version is set to -1 before OnDelete runs, so IsEntityDeleted is already true
            // inside it. This makes RemoveItemFromActivityCosts and
            // InternalRemoveItemFromActivityCosts return early while the entity is being torn
            // down.
            long previousVersion = _version;
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                // If validation or a handler throws, the old version is put back, so the entity
                // does not stay marked as deleted. The exception still reaches the caller.
                _version = previousVersion;
                throw;
            }
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        public static Func<CostCategory, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                // The exchange makes the store itself atomic. The Add/Remove methods compute the
                // new delegate from the current one before calling this.
                System.Threading.Interlocked.Exchange<Func<CostCategory, NHibernate.ISession, string>>(ref _validationMethod, value);
            }
        }

        void NHibernate.Classic.IValidatable.Validate()
        {
            this.Validate();
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
            // An unsaved entity without a Uuid gets a fresh one. Cuid then takes the same value
            // when it is still empty, so after the first save both are non-empty.
            if ( _uuid == Guid.Empty )
                _uuid = Guid.NewGuid();
			
			if ( _cuid == Guid.Empty )
				_cuid = _uuid;

            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Validation runs before the deleted handlers, so a failing validator aborts the
            // delete. The version is then restored by the caller above.
            this.Validate();
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
			// Clearing Project goes through the setter, which removes this category from the old
			// Project's collection.
			this.Project = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod == null)
                return;

            string validationResult = string.Empty;
            // Each handler in the multicast delegate is called one by one, so every message is
            // collected instead of only the last return value.
            foreach (Func<CostCategory, NHibernate.ISession, string> list in from Func<CostCategory, NHibernate.ISession, string> list in ValidationMethod.GetInvocationList()
                                   select list)
            {
                string message = list(this, this._session);
                if (!string.IsNullOrEmpty(message))
                    validationResult = validationResult + (string.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + message;
            }
            if (!string.IsNullOrEmpty(validationResult))
                throw new NHibernate.Classic.ValidationFailure(validationResult);
        }

        // Public Methods
        public virtual void Remove()
        {
            // A transient or already deleted entity is left alone. Deleting a persistent one needs
            // the session stored by an earlier lifecycle callback.
            if (IsEntityPersistent)
            {
                if (_session == null)
                    throw new System.Exception("_session is null.");

                _session.Delete(this);
            }
        }

        public virtual long ID
		{
			get
			{
				return this.Id;
			}
		}


		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ActivityCost> ActivityCosts
		{
			get
			{
				// Each call builds a new snapshot list with proxies replaced by their loaded
				// ActivityCost. Changes made to the snapshot later never reach _activityCosts.
				System.Collections.Generic.IList<ActivityCost> internalCollection = new System.Collections.Generic.List<ActivityCost>();
				for (int i = 0; i < this._activityCosts.Count; i++)
				{
					ActivityCost item = this._activityCosts[i];
                    if (item is NHibernate.Proxy.INHibernateProxy)
                    {
                        NHibernate.Proxy.ILazyInitializer proxy = ((NHibernate.Proxy.INHibernateProxy)item).HibernateLazyInitializer;
                        if (proxy.IsUninitialized)
                            proxy.Initialize();
                        item = (ActivityCost)proxy.GetImplementation();
                    }
					
					internalCollection.Add(item);
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<ActivityCost>(internalCollection);
			}
		}

        public static void AddValidationMethod(Func<CostCategory, NHibernate.ISession, string> validationMethod)
        {
			// Delegate.Combine returns the new handler alone when none is registered yet. A
			// handler added twice runs twice.
			ValidationMethod = (Func<CostCategory, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public virtual void AddItemToActivityCosts(ActivityCost item)
        {
            // Adding works by pointing the item at this category. The item's own setter is left to
            // update this side of the relation.
            if (item.CostCategory != this)
                item.CostCategory = this;
        }

		protected internal virtual void InternalAddItemToActivityCosts(ActivityCost item)
        {
            this._activityCosts.Add(item);
        }

        public static void RemoveValidationMethod(Func<CostCategory, NHibernate.ISession, string> validationMethod)
        {
			// Delegate.Remove drops the last matching registration. Removing the only handler
			// leaves the field null.
			ValidationMethod = (Func<CostCategory, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public virtual void RemoveItemFromActivityCosts(ActivityCost item)
        {			
			// While this category is being deleted, no change is made to its children.
			if (IsEntityDeleted)
				return;
			
			// An item that is already deleted is only dropped from the list. Its CostCategory is
			// not reassigned.
			if( item.IsEntityDeleted )
			{
				InternalRemoveItemFromActivityCosts( item );
				return;
			}
			
            // The item is only detached when it still points here, so an item that has moved to
            // another category is left unchanged.
            if (item.CostCategory == this)
                item.CostCategory = null;
        }

		protected internal virtual void InternalRemoveItemFromActivityCosts(ActivityCost item)
        {
			// This guard also applies when the other side calls in during this entity's own
			// delete.
			if (IsEntityDeleted)
				return;
			
            this._activityCosts.Remove(item);
        }

		public static Action<NHibernate.ISession, CostCategory> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, CostCategory>>(ref _deletedMethod, value);
            }
		}

		/// <summary>
		/// Deleted handlers are called from OnDelete with the stored session, after validation has
		/// passed.
		/// </summary>
		public static void AddDeletedMethod(Action<NHibernate.ISession, CostCategory> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, CostCategory>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<NHibernate.ISession, CostCategory> deletedMethod)
        {
			DeletedMethod = (Action<NHibernate.ISession, CostCategory>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

		/// <summary>
		/// Updated handlers are never called by the lifecycle callbacks. They run only through
		/// InvokeUpdatedMethods.
		/// </summary>
		public static Action<NHibernate.ISession, CostCategory, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, CostCategory, string>>(ref _updatedMethod, value);
            }
		}

		public static void AddUpdatedMethod(Action<NHibernate.ISession, CostCategory, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, CostCategory, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, CostCategory, string> updatedMethod)
        {
			UpdatedMethod = (Action<NHibernate.ISession, CostCategory, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

		public static Action<NHibernate.ISession, CostCategory> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<NHibernate.ISession, CostCategory>>(ref _savedMethod, value);
            }
		}

		public static void AddSavedMethod(Action<NHibernate.ISession, CostCategory> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, CostCategory>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<NHibernate.ISession, CostCategory> savedMethod)
        {
			SavedMethod = (Action<NHibernate.ISession, CostCategory>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// The given property name is passed on to every registered handler as it is. With no
        /// handlers registered, nothing happens.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);
        }
    }
}

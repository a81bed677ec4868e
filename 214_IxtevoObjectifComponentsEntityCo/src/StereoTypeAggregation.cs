using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Entity class for StereoTypeAggregation.
	/// </summary>
	[SemanticEntityName("StereoTypeAggregation")]
	[GuaranteedAcceessKind(AccessKind.Write)]
	public class StereoTypeAggregation : ILifecycle, IValidatable
	{
		#region State
		private long _id;
		private long _version;
		private int _semanticVersion;
	    private Guid _uuid;
        private bool _stub;
        private Guid _cuid;
		private System.Guid _ouid;
        protected ISession _session;
		#endregion State

		#region Constructors

		public StereoTypeAggregation(){}
		#endregion Constructors

		/// <summary>
		/// Returns the persistent id of the entity.
		/// </summary>
		public virtual long Id => _id;

		/// <summary>
		/// Version of persistent entity.
		/// Value -1 means Entity is marked as Transient on a ISession
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual long Version => _version;

		/// <summary>
		/// Indicates that the entity needs to be replicatd regardless if currently persisted version matches the remote values.
		/// </summary>
		public virtual void Touch()
		{
			// Only the counter changes. Version and Id are left alone, so persistence state checks
			// are unaffected.
			_semanticVersion++;
		}

		/// <summary>
		/// Indicates how many times entity has been replicated 'touched'
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		protected internal virtual int SemanticVersion => _semanticVersion;

		/// <summary>
		/// Indicates if the entity is to be 'touched' during replication
		/// Entity should not override the property
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool Stub
		{
            get { return _stub; }
		    set { _stub = value; }
		}
	    /// <summary>
		/// Uuid is an artificial Globally Unique Identifier that is used for system wide lookup of entities
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Uuid
        {
	        get { return _uuid; }
			set { _uuid = value; }
        }

		/// <summary>
		/// Cuid is an artificial Globally Unique Identifier that represents entities 
		/// Should not be modified by entity
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Cuid
		{
			get { return _cuid; }
			set
			{
				// Assigning the current Cuid returns early and leaves the field untouched.
				if (_cuid == value)
				{
					return;
				}
				_cuid = value;
			}
		}


		/// <summary>
		/// Ouid is an artificial Globally Unique Identifier that represents original entity
		/// It is mainly to keep track of copies of original
		/// should not be modified by entity
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Ouid
		{
			get { return _ouid; }
			set { _ouid = value; }
		}
		
		
		/// <summary>
        /// Testing if two entities are equal.
        /// </summary>
        /// <param name="obj">other instance to compare this one with</param>
        /// <returns>true iff the entities are equal</returns>
        public override bool Equals(object obj)
        {
            StereoTypeAggregation entity = obj as StereoTypeAggregation;

            // Null or any other type is never equal, including an instance of an unrelated entity
            // class with the same Id.
            if (ReferenceEquals(entity, null))
            {
                return false;
            }

            // Two unsaved instances have no meaningful Id yet, so only identity counts. Otherwise
            // equality is by Id alone.
            if (this.IsEntityTransient && entity.IsEntityTransient)
            {
                return object.ReferenceEquals(this, entity);
            }
            else
            {
                return this.Id == entity.Id;
            }
        }

		#region EntityExtension
		/// <summary>
		/// This is null-safe: two nulls are equal, and a null and an instance never are.
		/// </summary>
		public static bool operator ==(StereoTypeAggregation item1, StereoTypeAggregation item2)
        {
            if(ReferenceEquals(item1, null))
            {
                return ReferenceEquals(item2, null);
            }

            return item1.Equals(item2);
        }

		public static bool operator !=(StereoTypeAggregation item1, StereoTypeAggregation item2)
        {
            return ! (item1 == item2);
        }

		#endregion EntityExtension

		/// <summary>
		/// Return hash code as combination of class name and persistence id
		/// </summary>
		public override int GetHashCode()
		{
            // The type name is part of the key, so equal Ids in different entity classes hash
            // differently. The hash depends on Id, so it changes once an Id is assigned.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.StereoTypeAggregation" + "|" + this.Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// Indicates if the object is transient
		/// </summary>
		public virtual bool IsEntityTransient
		{
			// Version encodes state: 0 means transient, positive means persisted, and negative
			// means deleted. OnDelete sets it to -1.
			get { return this.Version == 0; }
		}

		/// <summary>
		/// Indicates if the object is persisted
		/// </summary>
		public virtual bool IsEntityPersistent
		{
			get { return Version > 0; }
		}

		/// <summary>
		/// Indicates if the object or children are currently deleted
		/// </summary>
		public virtual bool IsEntityDeleted
		{
			get { return Version < 0; }
		}
		#region ILifecycle implementation
		void ILifecycle.OnLoad(ISession s, object id) 
		{
			// The session is refreshed in each callback so that hooks, validation and Remove use
			// the session currently handling the entity.
			if (! ReferenceEquals(this._session,s))
			{
				this._session = s;
			}
			this.OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s) 
		{
			if (! ReferenceEquals(this._session,s))
			{
				this._session = s;
			}
			this.OnSave();
			// A veto is never returned. A hook must throw to stop the operation.
			return LifecycleVeto.NoVeto; //indicates success of OnSave
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s) 
		{
			if (! ReferenceEquals(this._session,s))
			{
				this._session = s;
			}
			this.OnUpdate();
			return LifecycleVeto.NoVeto; //indicates success of OnUpdate
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s) 
		{
			if (! ReferenceEquals(this._session,s))
			{
				this._session = s;
			}
			// Version becomes -1 before the delete hooks run, so IsEntityDeleted is already true
			// inside them and IsEntityPersistent is false.
			long previousVersion = this._version;
			this._version = -1;
			try
			{
				this.OnDelete();
			}
			catch
			{
				this._version = previousVersion;
				throw;
			}
			return LifecycleVeto.NoVeto; //indicates success of OnDelete
		}

		/// <summary>
		/// Event handled by method invoked at entity validation
		/// delegate is of type StereoTypeAggregation
		/// should never be used to call ValidationMethod from.
		/// </summary>
		private static Func<StereoTypeAggregation, ISession, string>
			_validationMethod;
		
		/// <summary>
        /// ValidationMethod
        /// </summary>
        public static Func<StereoTypeAggregation, ISession, string>
			ValidationMethod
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
        /// AddValidationMethod
        /// </summary>
        /// <param name="validationMethod">validationMethod</param>
		public static void AddValidationMethod(Func<StereoTypeAggregation, ISession, string> validationMethod)
		{
			// Combine with a null current value gives the handler alone. Duplicates are kept and
			// run once per registration.
			ValidationMethod = (Func<StereoTypeAggregation, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
        /// RemoveValidationMethod
        /// </summary>
        /// <param name="validationMethod">validationMethod</param>
		public static void RemoveValidationMethod(Func<StereoTypeAggregation, ISession, string> validationMethod)
		{
			// Only the last matching registration is removed. The field becomes null once the list
			// is empty.
			ValidationMethod = (Func<StereoTypeAggregation, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
        /// <summary>
        /// Event handled by method when deleting entity
        /// delegate is of type StereoTypeAggregation
        /// should never be used to call DeletedMethod from.
        /// </summary>
        private static Action<NHibernate.ISession, StereoTypeAggregation>
            _deletedMethod;
		
		/// <summary>
        /// DeletedMethod
        /// </summary>
        public static Action<NHibernate.ISession, StereoTypeAggregation>
			DeletedMethod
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

		/// <summary>
        /// AddDeletedMethod
        /// </summary>
        /// <param name="deletedMethod">deletedMethod</param>
		public static void AddDeletedMethod(Action<NHibernate.ISession, StereoTypeAggregation> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, StereoTypeAggregation>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
        /// RemoveDeletedMethod
        /// </summary>
        /// <param name="deletedMethod">deletedMethod</param>
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, StereoTypeAggregation> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, StereoTypeAggregation>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

        /// <summary>
        /// Event handled by method when updating simple property
        /// delegate is of type StereoTypeAggregation
        /// should never be used to call UpdatedMethod from.
        /// </summary>
        private static Action<NHibernate.ISession, StereoTypeAggregation, string>
            _updatedMethod;
		
		/// <summary>
        /// UpdatedMethod
        /// </summary>
        public static Action<NHibernate.ISession, StereoTypeAggregation, string>
			UpdatedMethod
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

		/// <summary>
        /// AddUpdatedMethod
        /// </summary>
        /// <param name="updatedMethod">updatedMethod</param>
		public static void AddUpdatedMethod(Action<NHibernate.ISession, StereoTypeAggregation, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, StereoTypeAggregation, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
        /// RemoveUpdatedMethod
        /// </summary>
        /// <param name="updatedMethod">updatedMethod</param>
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, StereoTypeAggregation, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, StereoTypeAggregation, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

        /// <summary>
        /// Event handled by method invoked when saving/copying entity
        /// delegate is of type StereoTypeAggregation
        /// should never be used to call SavedMethod from.
        /// </summary>
        private static Action<NHibernate.ISession, StereoTypeAggregation>
            _savedMethod;
		
		/// <summary>
        /// SavedMethod
        /// </summary>
        public static Action<NHibernate.ISession, StereoTypeAggregation>
			SavedMethod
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

		/// <summary>
        /// AddSavedMethod
        /// </summary>
        /// <param name="savedMethod">savedMethod</param>
		public static void AddSavedMethod(Action<NHibernate.ISession, StereoTypeAggregation> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, StereoTypeAggregation>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
        /// RemoveSavedMethod
        /// </summary>
        /// <param name="savedMethod">savedMethod</param>
		public static void RemoveSavedMethod(Action<NHibernate.ISession, StereoTypeAggregation> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, StereoTypeAggregation>)Delegate.Remove(SavedMethod, savedMethod);
		}
		#endregion ILifecycle implementation


		#region IValidatable implementation
		/// <summary>
		/// Explicit interface calls go through the virtual Validate, so overrides in descendants
		/// apply.
		/// </summary>
		void IValidatable.Validate()
		{
			this.Validate();
		}
		#endregion IValidatable implementation

		#region LifecycleMethods
        protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			// Uuid is generated only when it is empty, so an existing value survives later saves.
			if (this._uuid == System.Guid.Empty)
			{
				this._uuid = System.Guid.NewGuid();
			}

			// This must follow the Uuid step: an empty Cuid takes the Uuid, which is already
			// non-empty at this point.
			if (this._cuid == System.Guid.Empty)
			{
				this._cuid = this._uuid;
			}

			// Save hooks run after the identifiers are filled, so they always see a non-empty Uuid
			// and Cuid.
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

        private IStereoType _parentElementStereoType;
        public virtual IStereoType ParentElementStereoType
        {
            get
            {
                // A lazy proxy is initialized on first access and the real implementation is
                // returned, so callers never receive the proxy.
                var nhibernateProxy = _parentElementStereoType as NHibernate.Proxy.INHibernateProxy;
                if (nhibernateProxy != null)
                {
                    var initializer = nhibernateProxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (IStereoType)initializer.GetImplementation();
                }
                else
                {
                    return _parentElementStereoType;
                }
            }
            set
            {
                // The comparison is by reference through the interface. The setter keeps both
                // sides in step: it detaches from the old stereotype's collection before attaching
                // to the new one.
                if (_parentElementStereoType != value)
                {
                    if (_parentElementStereoType != null)
                    {
                        _parentElementStereoType.InternalRemoveItemFromStereoTypeAggregations(this);
                    }

                    _parentElementStereoType = value;

                    if (_parentElementStereoType != null)
                    {
                        _parentElementStereoType.InternalAddItemToStereoTypeAggregations(this);
                    }
                }
            }
        }
        protected virtual void OnUpdate()
        {
            
        }

		protected virtual void OnDelete()
		{
			// Validation runs first. A ValidationFailure stops the delete before the hooks run and
			// before any links are cleared.
			this.Validate();

			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			} 

            // Clearing both ends removes this aggregation from each stereotype's collection, so
            // neither keeps a reference to the deleted item.
            ChildElementStereoType = null;
            ParentElementStereoType = null;
        }

        private IStereoType _childElementStereoType;
        public virtual IStereoType ChildElementStereoType
        {
            get
            {
                var nhibernateProxy = _childElementStereoType as NHibernate.Proxy.INHibernateProxy;
                if (nhibernateProxy != null)
                {
                    var initializer = nhibernateProxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (IStereoType)initializer.GetImplementation();
                }
                else
                {
                    return _childElementStereoType;
                }
            }
            set
            {
                // Same two-sided update as the parent. The old child releases this aggregation
                // before the new one gains it.
                if (_childElementStereoType != value)
                {
                    if (_childElementStereoType  != null)
                    {
                        _childElementStereoType.InternalRemoveItemFromParentElementStereoTypeAggregations(this);
                    }

                    _childElementStereoType = value;

                    if (_childElementStereoType  != null)
                    {
                        _childElementStereoType.InternalAddItemToParentElementStereoTypeAggregations(this);
                    }
                }
            }
        }
        public virtual void Validate()
		{
			if (ValidationMethod != null)
            {
                string buildValidationMessage = String.Empty;

                // Each Delegate from the invocation list is converted to the handler type by the
                // foreach.
                foreach (Func<StereoTypeAggregation, ISession, string> handler
					in ValidationMethod.GetInvocationList())
                {
                    // Handlers run in registration order, and each one's text is appended to the
                    // message.
                    buildValidationMessage += (string.IsNullOrEmpty(buildValidationMessage) ? "" : System.Environment.NewLine) + handler(this, _session);
                }
                
				// If no handler returns text, the entity passes.
				if (!String.IsNullOrEmpty(buildValidationMessage))
                {
                    throw new ValidationFailure(buildValidationMessage); 
                }
            }          

		}

		/// <summary>
		/// Call Remove on the StereoTypeAggregation to persistent storage.
		/// Entity needs to be the same instance - not a copy.
		/// Will invoke ILifecycle.OnDelete().
		/// </summary>
		public virtual void Remove()
		{
			// Transient or already deleted entities are skipped without error. A persisted entity
			// requires a session.
			if (this.IsEntityPersistent)
			{
            	if (this._session == null)
                	throw new Exception("_session is null.");
            	
				// Delete routes into ILifecycle.OnDelete, which validates, runs the hooks and
				// clears both links.
				this._session.Delete(this);
			}
		}
		#endregion LifecycleMethods

		private bool _buildIn;

		/// <summary>
		/// Gets and sets the BuildIn property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool BuildIn 
		{
			get 
			{
				return _buildIn;
			}
			set 
			{
				_buildIn = value;
				// Every assignment fires the update hooks, even when the value is unchanged.
				this.InvokeUpdatedMethods("BuildIn");
			}
		}
		/// <summary>
		/// Helper method that allows selection and invocation of update methods.
		/// Invocation may be done externally to entity. This bypasses default setter
        /// and thus also the authorization check.
		/// Should be overridden in descendant class to invoke updatemethods on all bases.
		/// </summary>
		/// <param name="propertyName">propertyName</param>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // This type has no base hooks to chain. Descendants override this and call the base.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this._session, this, propertyName);
            }
        }
	}
}

/*
 * Stores one named value of an IStereoType as an NHibernate entity that takes part in the classic
 * ILifecycle callbacks. Each callback records the session it receives and then runs the matching
 * protected hook. On save a missing Uuid and Cuid are filled in. On delete the version is marked
 * negative while validation, delete hooks and detaching from the parent stereotype run, and it is
 * restored if any of these throws. Version also drives identity: zero means transient, positive
 * persistent and negative deleted. Equals compares two transient instances by reference and every
 * other pair by Id. Validation, save, update and delete hooks are static delegate lists shared by
 * all instances.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{	
	[SemanticEntityName("StaticProperty")]
    public class StaticProperty : ILifecycle, IValidatable
    {
        /// <summary>
        /// _id and _version have no setter in this class; a version of 0 reads as transient and a
        /// negative one as deleted.
        /// </summary>
        private long _id;
        private long _version;
        /// <summary>
        /// Counts Touch calls and starts at zero for every new instance.
        /// </summary>
        private int _semanticVersion = 0;
        private bool _stub;
     
        private Guid _uuid;
        private string _valueAsString;		
		private Guid _cuid;
		private Guid _ouid;
		private string _name;

        /// <summary>
        /// IStereotype
        /// </summary>
		private IStereoType _parent;		
		/// <summary>
		/// Session last passed to a lifecycle callback; Validate, the hooks and Remove use it, and
		/// it stays null until such a callback has run.
		/// </summary>
		protected ISession _session;
		private static Func<StaticProperty, ISession, string> _validationMethod;
        private bool _isHidden;
        private bool _isBuildIn;
        private bool _isFormat;
        private static Action<NHibernate.ISession, StaticProperty> _deletedMethod;
        private static Action<NHibernate.ISession, StaticProperty, string> _updatedMethod;
        private static Action<NHibernate.ISession, StaticProperty> _savedMethod;

        public StaticProperty()
        {
	    }

        public virtual long Id
        {
            get
            {
                return _id;
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version { get { return _version; } }        

        /// <summary>
        /// SemenaticVersion is used to distinguish between the case where a property is 
        /// changed and then reset (persistent and modified) and where it is unmodified 
        /// (persistent and unmodified).
        /// </summary>
        public virtual void Touch()
        {
            // Only this counter moves; Version is left unchanged.
            _semanticVersion++;
        }

		public virtual string ValueAsString
		{

			get
			{

                return _valueAsString;
            }
            set
            {
                _valueAsString =  value;
				
            }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion { get { return _semanticVersion; } }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get
            {
                return _stub;
            }
            set
            {
                _stub = value;
            }
        }		
		 
        /// <summary>
        /// The uuid of an object is used to uniquely identify the object all over the database
        /// </summary>
        public virtual Guid Uuid 
        {
            get { return _uuid; }
            set { _uuid = value; }
        }
				
		/// <summary>
		/// The cuid is used to uniquely identify an object 
		/// in a version of the project
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
		{
			get { return _cuid; }
			set
			{
				if (_cuid == value)
				{
					return;
				}

				_cuid = value;
			}
		}
		
		public virtual string Name 
		{
			get { return _name;}
			set

			{
			    _name = value;				
			}
		}

		/// <summary>
		/// Ouid is used to preserve cuid during merge
		/// </summary>
		public virtual Guid Ouid 
		{
			get { return _ouid; }
			set { _ouid = value; }
		}

		public virtual IStereoType Parent 
		{
			get 
			{
				// A lazy NHibernate proxy is initialized on first access and the real IStereoType
				// is returned in place of the proxy.
				NHibernate.Proxy.INHibernateProxy proxy = _parent as NHibernate.Proxy.INHibernateProxy;
				if (proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer li = proxy.HibernateLazyInitializer;
					if (li.IsUninitialized) li.Initialize();
					return li.GetImplementation() as IStereoType;
				}
				else				
					return _parent; 
			}
			set 
			{ 
				// Equal values are skipped so this entry is not added twice; the old stereotype's
				// StaticProperties loses this entry before the new one gains it.
				if (_parent != value)
				{
					if (_parent != null)
					{
						_parent.InternalRemoveItemFromStaticProperties(this);                        
					}


                    _parent = value;

					if (_parent != null)
					{
						_parent.InternalAddItemToStaticProperties(this);
					}
				}
			}
		}
		
        /// <summary>
        /// Equals transientstatus
        /// </summary>
        public virtual bool IsEntityTransient
        {
            // Version 0 is the transient state that Equals uses for its reference comparison.
            get { return Version == 0L; }
        }

        /// <summary>
        /// Equals persistentstatus
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get { return Version > 0L; }
        }

        /// <summary>
        /// Equals deletedstatus
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get { return Version < 0L; }
        }

        #region ILifecycle Members

        void ILifecycle.OnLoad(ISession s, object id)
		{
		    // Every callback refreshes the session, so later hooks and Remove use the session that
		    // is doing the current work.
		    if (_session != s){
				_session = s;
			}
            OnLoad();
		}


		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (_session != s){
				_session = s;
			}
            OnSave();
            // Save is never vetoed here; an exception thrown from OnSave or a saved hook leaves
            // this method without returning.
            return LifecycleVeto.NoVeto;
		}

		
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
		    if (_session != s){
				_session = s;
			}
            OnUpdate();
            return LifecycleVeto.NoVeto;
		}


		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
            if (_session != s)
            {
                _session = s;                
            }
            // The version becomes -1 before OnDelete, so IsEntityDeleted reads true inside the
            // delete hooks. If any step throws, the old version is restored and the exception is
            // rethrown. Example: version 4 becomes -1, and a validation failure sets it back to 4,
            // so the entity is again seen as persistent.
            long previousVersion = _version;
            _version = -1L;
			try
			{
				OnDelete();
			}
			catch
			{
				_version = previousVersion;
				throw;
			}
            return LifecycleVeto.NoVeto;
		}

        #endregion
        

        public static Func<StaticProperty, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        #region IValidatable Members

        void IValidatable.Validate()
        {
            this.Validate();
        }
        
        #endregion
        
		protected virtual void OnLoad()
		{
		}
		

		protected virtual void OnSave()
		{                        
			// A new Uuid is generated only when none was set, and Cuid falls back to that Uuid. A
			// freshly saved entity therefore has Cuid equal to Uuid unless a Cuid was assigned
			// earlier.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}

			if (_cuid == Guid.Empty)
			{
			 _cuid = _uuid;
			}
            
			
		    // Saved hooks run after the identifiers are filled in, so they see the final Uuid and
		    // Cuid.
		    if( SavedMethod != null)
                SavedMethod(_session, this);

		}
		

		/// <summary>
		/// This method is called from with the NHibernate framework
		/// </summary>
		
		protected virtual void OnUpdate()
		{
		}
		
		
		/// <summary>
		/// This method is called from with the NHibernate framework
		/// </summary>
		
		protected virtual void OnDelete()
		{
			// override the validation if you need to remove things
			// when an object is being deleted.
            Validate();
            // Validate has already run by this point, so a failing validation hook throws before
            // any delete hook runs and before the parent link is cleared.
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            
            // Assigning null through the property removes this entry from the stereotype's
            // StaticProperties.
            Parent = null;
		}


        /// <summary>
        /// Validate MAY be called to explicitly validate this instance. 
        /// NHibernate will call this method when the instance is about to be saved if the EventListners are correctly configured.
        /// Throws a <see cref="ValidationFailure"/> if a validation method reports an error.
        /// </summary>
        public virtual void Validate()
		{
		    if (ValidationMethod != null)
		    {
                var result = string.Empty;
                // Each hook is called separately and a line break is added only after a non-empty
                // result. Example: hooks returning "Bad value" then "" give "Bad value" plus a
                // line break, and that still throws.
                foreach (var function in ValidationMethod.GetInvocationList().Cast<Func<StaticProperty, ISession, string>>() )
                {
                    // The messages are joined with a line break between them.
                    result += ( string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + function(this, _session);                    
                }

                // An empty combined message means every hook returned null or an empty string.
                if (!string.IsNullOrEmpty(result) )
                {
                    throw new ValidationFailure(result);
                }
		    }
		}
		
		public override bool Equals(object obj)
		{
			var that = obj as StaticProperty;
		   
            // Null or an object of another type is never equal.
            if (ReferenceEquals(that, null)) return false;
			
			// early exit - this if quicker than the effort required to find a natural id
			if( this.IsEntityTransient && that.IsEntityTransient )
			{
                // Two unsaved instances are equal only when they are the same object; every other
                // pair, including a saved instance compared with an unsaved one, is decided by Id.
                return ReferenceEquals(this, that);
            }else{
                return this.Id == that.Id;
        }	
		}

    	public static bool operator ==(StaticProperty item1, StaticProperty item2)
		{
			// Null on the left is handled here, so two nulls compare equal and null never equals
			// an instance.
			if( !ReferenceEquals(item1, null) )
				return item1.Equals(item2);
			else
				return ReferenceEquals(item2, null);
    	}

    	public static bool operator !=(StaticProperty item1, StaticProperty item2)
		{
            return !(item1 == item2);
		}


    	public override int GetHashCode()
        {
            // The hash is built from Id alone, which matches the Id comparison in Equals for saved
            // instances; it is computed on each call, so it changes whenever Id changes.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.StaticProperty|" + Id.ToString()).GetHashCode();
        }
        
        
		public virtual void Remove()
        {
            // Only persistent instances are deleted through the session; transient or
            // already-deleted instances are left alone without error.
            if( IsEntityPersistent )
            {
                if (_session == null)
                {
                    // A persistent instance must have received a session from a lifecycle
                    // callback, otherwise deletion stops here with an exception.
                    throw new System.Exception("_session is null.");
                }

                _session.Delete(this);
            }
        }
        
        /// <summary>
        /// Add a validation method for checking the validity of the object
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void AddValidationMethod(Func<StaticProperty, ISession, string> validationMethod )
        {
            // Delegate.Combine appends the hook to the list; when nothing is registered yet it
            // returns the new hook alone.
            ValidationMethod = (Func<StaticProperty, ISession, string> ) Delegate.Combine( ValidationMethod, validationMethod );            
        }

        /// <summary>
        /// Remove a validation method for checking the validity of the object
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void RemoveValidationMethod(Func<StaticProperty, ISession, string> validationMethod )
        {
            // Delegate.Remove drops the last matching occurrence; removing the only hook leaves
            // the property null, and removing one that is not registered changes nothing.
            ValidationMethod = (Func<StaticProperty, ISession, string> ) Delegate.Remove(ValidationMethod, validationMethod );
        }
        
        public virtual bool IsHidden
        {
            get { return _isHidden; }
            set { _isHidden = value; }
        }

        public virtual bool IsBuildIn
        {
            get { return _isBuildIn; }
            set { _isBuildIn = value; }
        }

        public virtual bool IsFormat
        {
            get { return _isFormat; }
            set { _isFormat = value; }
        }

        public static Action<NHibernate.ISession, StaticProperty> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod , value);
            }
        }

        public static void AddDeletedMethod(Action<NHibernate.ISession, StaticProperty> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, StaticProperty>)Delegate.Combine(DeletedMethod, deletedMethod);            
        }

        public static void RemoveDeletedMethod(Action<NHibernate.ISession, StaticProperty> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, StaticProperty>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<NHibernate.ISession, StaticProperty, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<NHibernate.ISession, StaticProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, StaticProperty, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, StaticProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, StaticProperty, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public static Action<NHibernate.ISession, StaticProperty> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<NHibernate.ISession, StaticProperty> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, StaticProperty>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<NHibernate.ISession, StaticProperty> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, StaticProperty>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            // Only the update hooks run here, and no property setter in this class calls this
            // method, so a caller passes the changed property's name itself.
            UpdatedMethod?.Invoke(this._session,this, propertyName);
        }

    }

}

using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{    [SemanticEntityNameAttribute("AcceptedActivityPortState")]
    public class AcceptedActivityPortState : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
    {
        //Fields
        /// <summary>
        /// Id of this entity.
        /// </summary>
        private long _id;

        /// <summary>
        /// Optimistic locking version number of this entity.
        /// </summary>
        private long _version;

        /// <summary>
        /// Version number of the semantic part of this entity.
        /// Entities indicating the same version number can be considered to be copies of one object, projected into different databases.
        /// </summary>
        private int _semanticVersion;

        /// <summary>
        /// Uuid of this entity.
        /// </summary>
        private System.Guid _uuid;

        /// <summary>
        /// Stub flag of this entity.
        /// </summary>
        private bool _stub;

        /// <summary>
        /// Cuid of this entity.
        /// </summary>
        private System.Guid _cuid;

        /// <summary>
        /// AlternativeId of this entity.
        /// </summary>
        private System.Guid _ouid;

        /// <summary>
        /// Can hold an NHibernate proxy. The StateElement getter unwraps it, so callers get the
        /// real object.
        /// </summary>
        private IStateElement _stateElement;

        private ActivityPort _activityPort;

        /// <summary>
        /// Set by the lifecycle callbacks below. It stays null until NHibernate has loaded, saved,
        /// updated or deleted this instance. Remove and the plugged-in hooks rely on it.
        /// </summary>
        protected NHibernate.ISession _session;

        //Constructors
        public AcceptedActivityPortState()
        {
        }

        #region Id and Version
        /// <summary>
        /// Id of this entity.
        /// </summary>
        public virtual long Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Optimistic locking version number of this entity.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Increments the version number of the semantic part of this entity.
        /// </summary>
        public virtual void Touch()
        {
            // Only the semantic version changes here. The optimistic locking Version is left to
            // NHibernate.
            ++_semanticVersion;
        }

        /// <summary>
        /// Semantic version of this entity.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual Int32 SemanticVersion
		{
			get { return _semanticVersion; }
		}
        #endregion

        #region Cuid

        /// <summary>
        /// Cuid property of this entity. 
	    /// Use cuid to identify various versions of the same entity in concurrent databases.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid
        {
            get { return _cuid; }
            set
            {
                // Assigning the same value returns early and changes nothing.
                if (_cuid == value)
                    return;

                _cuid = value;
            }
        }

        #endregion

        #region Stub, Uuid, Ouid
        /// <summary>
        /// This entity is a stub. The properties of this entity is not known.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual Boolean Stub
        {
            get { return _stub; }
            set
            {
                _stub = value;
            }
        }

        /// <summary>
        /// Unique id of this entity. Readonly. Generated on save.
	    /// This value is unique for ALL entities, ever.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid
        {
            get { return _uuid; }
            set
            {
                _uuid = value;
            }
        }

        /// <summary>
        /// Unique id across objects of the same type. Set optionally by the user.
        /// </summary>
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set
            {
                _ouid = value;
            }
        }
        #endregion        

        public virtual IStateElement StateElement
        {
            get
            {
                // The getter unwraps a lazy proxy so callers never see the proxy type. If the
                // proxy is still uninitialized, reading this forces a database load, which needs
                // the owning session to still be open.
                NHibernate.Proxy.INHibernateProxy proxy = _stateElement as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (IStateElement)initializer.GetImplementation();
                }

                return _stateElement;
            }
            set
            {
                // Setting the same reference again is a no-op.
                if (_stateElement != value)
                {
                    _stateElement = value;
                }
            }
        }

        public virtual ActivityPort ActivityPort
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _activityPort as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (ActivityPort)initializer.GetImplementation();
                }

                return _activityPort;
            }
            set
            {
				// The order matters. This is taken out of the old port's list before the field
				// changes, and added to the new port's list after it. Both sides of the link then
				// stay in step.
				if (_activityPort != value)
                {
					// Assigning the current port again skips both steps, so this is never added
					// twice to the same port's list.
					if( _activityPort != null) 
					{
						// Remove from another Activity.
                        _activityPort.InternalRemoveItemFromAcceptedActivityPortStates(this);
					}

                    _activityPort = value;

					if( _activityPort != null) 
                    {
                        // Add this to another Activity.
                        _activityPort.InternalAddItemToAcceptedActivityPortStates(this);
                    }
                }
            }
        }

        public override Boolean Equals(Object obj)
        {
            AcceptedActivityPortState converted = obj as AcceptedActivityPortState;
            if (converted == null)
            {
                return false;
            }
            // Two unsaved instances both have Id 0. They are compared by reference, otherwise
            // every new instance would equal every other. If only one side is unsaved, the Ids are
            // compared.
            if (IsEntityTransient && converted.IsEntityTransient)
            {
                return (object)this == obj;
            }
            else
            {
                return (Id == converted.Id);
            }
        }

        /// <summary>
        /// The hash depends on Id, which changes when the entity is first saved. An unsaved
        /// instance put in a hash set or dictionary cannot be found there after saving.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.RequiredActivityPortState|" + Id).GetHashCode();
        }

        /// <summary>
        /// Version encodes the state. 0 means unsaved, above 0 means persistent, and below 0 means
        /// deleted; OnDelete sets it to -1.
        /// </summary>
        public virtual Boolean IsEntityTransient
        {
            get { return Version == 0; }
        }

        public virtual Boolean IsEntityPersistent
        {
            get { return Version > 0; }
        }

        public virtual Boolean IsEntityDeleted
        {
            get { return Version < 0; }
        }

        /// <summary>
        /// Each callback keeps the session NHibernate passes in, so later hooks and Remove use the
        /// session that last handled this instance.
        /// </summary>
        void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, Object id)
        {
            if (_session != s)
                _session = s;

            OnLoad();
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;

            OnSave();
            // Saving is never vetoed here. Plugged-in hooks can only stop it by throwing.
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;

            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (_session != s)
                _session = s;

            // The entity is marked deleted before OnDelete runs. Validation, the deleted hooks and
            // the port's list handling then already see IsEntityDeleted as true.
            long previousVersion = _version;
            _version = -1;

            try
            {
                OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }


				///<summary>
        /// The method that is called to validate.
		/// Use Func so we can combine methods.
	    /// Format is: Method(AcceptedActivityPortState this_, NHibernate.ISession session) {...} Returns: String containing errors.
        ///</summary>
        public static Func<AcceptedActivityPortState, NHibernate.ISession, String> ValidationMethod
        {
            get { return _validationMethod; }
            // The swap of the delegate reference is atomic, so readers see either the old or the
            // new combined delegate.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        static Func<AcceptedActivityPortState, NHibernate.ISession, String> _validationMethod;

        /// <summary>
        /// Add the specified validation method.
        /// </summary>
        public static void AddValidationMethod(Func<AcceptedActivityPortState, NHibernate.ISession, String> validationMethod)
        {
            // Combining with a null delegate yields the other one. Adding the same method twice
            // makes it run twice.
            ValidationMethod = (Func<AcceptedActivityPortState, NHibernate.ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Remove the specified validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<AcceptedActivityPortState, NHibernate.ISession, String> validationMethod)
        {
            // Removes the last matching occurrence. When nothing is left, ValidationMethod becomes
            // null and Validate does nothing.
            ValidationMethod = (Func<AcceptedActivityPortState, NHibernate.ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }			
			
        void NHibernate.Classic.IValidatable.Validate() { Validate(); }

        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// The ids are filled in before the saved hooks run, so hooks always see a non-empty Uuid
        /// and Cuid. A new entity with neither id set ends up with Cuid equal to its freshly
        /// generated Uuid. A Cuid set beforehand is kept.
        /// </summary>
        protected virtual void OnSave()
                {
			//Update Uuid and Cuid            
            if (_uuid == System.Guid.Empty)
            {
                _uuid = Guid.NewGuid();
            }

            if (_cuid == System.Guid.Empty)
            {
                _cuid = _uuid;
            }


            //Call onsave methods that have been plugged in (by ATG)
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            // Validation runs first. A ValidationFailure aborts the delete before any hook runs or
            // any link is cleared.
            Validate();

            //Call ondelete methods that have been plugged in by (by ATG)
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            // The port is detached only after the hooks, so hooks can still read ActivityPort.
            // Through the setter, this is also removed from the port's list.
            ActivityPort = null;

StateElement = null; 
        }

        /// <summary>
        /// Every plugged-in validator runs in order and their returned texts are joined. If all
        /// return null or empty, validation passes. Otherwise one ValidationFailure carries the
        /// combined text.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                String validationResult = String.Empty;
                // The invocation list is taken once, so a validator added or removed during the
                // loop does not affect this run.
                List<Func<AcceptedActivityPortState, NHibernate.ISession, String>> invocationList = ValidationMethod.GetInvocationList().Cast<Func<AcceptedActivityPortState, NHibernate.ISession, String>>().ToList();
                foreach (Func<AcceptedActivityPortState, NHibernate.ISession, String> validationMethod in invocationList)
                {
                    validationResult+=(String.IsNullOrEmpty(validationResult)?"":Environment.NewLine)+validationMethod(this, _session);
                }
                if(!String.IsNullOrEmpty(validationResult))
                {
                    throw new NHibernate.Classic.ValidationFailure(validationResult);
                }
            }
		}

        /// <summary>
        /// Explicitly removes the entity from the database.
        /// </summary>
        public virtual void Remove()
        {
            // Does nothing for an unsaved or already deleted entity. A persistent one needs a
            // session from an earlier load or save.
            if(this.IsEntityPersistent)
		    {
			    if (_session == null) throw new Exception("_session is null.");
			    _session.Delete(this);
            }
        }

        /// <summary>
        /// Defers to Equals, so the unsaved and Id rules apply. Two nulls are equal; null and an
        /// instance are not.
        /// </summary>
        public static bool operator == (AcceptedActivityPortState item1, AcceptedActivityPortState item2)
        {
            if( (object)item1 != null )
            {
                return item1.Equals(item2);
            }
            else
            {
                return ((object)item2 == null);
            }
        }

        public static bool operator != (AcceptedActivityPortState item1, AcceptedActivityPortState item2)
        {
			return !(item1 == item2);
        }
		
		///<summary>
        /// The method that is called when this entity is deleted from the database.
		/// Use Action so we can combine methods.
	    /// Format is: Method(NHibernate.ISession session, AcceptedActivityPortState this_) {...}
		/// Typically used for auxilliary tables.
        ///</summary>
        public static Action<NHibernate.ISession, AcceptedActivityPortState> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        static Action<NHibernate.ISession, AcceptedActivityPortState> _deletedMethod;

        /// <summary>
        /// Add the specified deleted method.
        /// </summary>
        public static void AddDeletedMethod(Action<NHibernate.ISession, AcceptedActivityPortState> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, AcceptedActivityPortState>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Remove the specified deleted method.
        /// </summary>
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, AcceptedActivityPortState> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, AcceptedActivityPortState>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
			
		
		///<summary>
        /// The method that is called when this entity is updated.
		/// Use Action so we can combine methods.
	    /// Format is: Method(NHibernate.ISession session, AcceptedActivityPortState this_,  String propertyName) {...}
		/// Typically used for auxilliary tables.
        ///</summary>
        public static Action<NHibernate.ISession, AcceptedActivityPortState, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        static Action<NHibernate.ISession, AcceptedActivityPortState, String> _updatedMethod;

        /// <summary>
        /// Add the specified updated method.
        /// </summary>
        public static void AddUpdatedMethod(Action<NHibernate.ISession, AcceptedActivityPortState, String> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, AcceptedActivityPortState, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Remove the specified updated method.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, AcceptedActivityPortState, String> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, AcceptedActivityPortState, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
		
        ///<summary>
        /// The method that is called when this entity is saved.
		/// Use Action so we can combine methods.
	    /// Format is: Method(NHibernate.ISession session, AcceptedActivityPortState this_) {...}
		/// Typically used for auxilliary tables.
        ///</summary>
        public static Action<NHibernate.ISession, AcceptedActivityPortState> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        static Action<NHibernate.ISession, AcceptedActivityPortState> _savedMethod;

        /// <summary>
        /// Add the specified saved method.
        /// </summary>
        public static void AddSavedMethod(Action<NHibernate.ISession, AcceptedActivityPortState> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, AcceptedActivityPortState>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Remove the specified saved method.
        /// </summary>
        public static void RemoveSavedMethod(Action<NHibernate.ISession, AcceptedActivityPortState> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, AcceptedActivityPortState>)Delegate.Remove(SavedMethod, savedMethod);
        }
		
		/// <summary>
		/// Does nothing when no update hook is plugged in. The session passed on may be null if
		/// this instance never went through a lifecycle callback.
		/// </summary>
		public virtual void InvokeUpdatedMethods(String propertyName)
		{
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
        }        
            }
}

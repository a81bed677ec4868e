/*
 * Holds the persistent state of a state machine guard: an error description, configuration text, a
 * type name and one link to a transition type, plus the NHibernate ILifecycle callbacks. Each
 * callback caches the session it receives. OnSave fills missing identifiers and then calls the
 * saved hook; OnDelete validates, calls the deleted hook and detaches the guard from its
 * transition. Static validation, save, delete and update chains are shared by every guard
 * instance. The sign of Version marks the guard as new, stored or being deleted, and Id drives
 * equality once it is stored.
 */
using System;
using System.Linq;

using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;


using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using NHibernate.Classic;
using NHibernate;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("StateMachineGuard")]
	public class IStateMachineGuard: IValidatable, ILifecycle
	{
		#region Private Fields

            /// <summary>
            /// Nothing in this class assigns _id or _version outside the delete callback; their
            /// values decide equality and the guard's state.
            /// </summary>
            long _id;
            long _version;
            int _semanticVersion;

            bool _stub;

            Guid _cuid;

            Guid _uuid;

            string _errorDescription;
            Guid _ouid;
            string _xmlConfiguration;
            string _fullTypeName;
            ITransitionType _transitionType;
            
		/// <summary>
		/// Null until a lifecycle callback has run, so Remove on a guard that has never passed
		/// through one has no session to use.
		/// </summary>
		protected ISession _session;
        #endregion /Private Fields

		#region Other Private Fields

		/// <summary>
		/// These chains are static, so a delegate added here applies to every guard in every
		/// session.
		/// </summary>
		static Func<IStateMachineGuard, ISession, string> _validationMethod;

		static Action<ISession, IStateMachineGuard> _deletedMethod;

		static Action<ISession, IStateMachineGuard, string> _updatedMethod;

		static Action<ISession, IStateMachineGuard> _savedMethod;
		#endregion /Other Private Fields

		#region Public Properties

        public virtual long Id
        {
			get { return _id; }
        }

		#endregion /Public Properties

		#region Constructors
		public IStateMachineGuard()
		{
            
		}
		#endregion Constructors

		#region Public Properties

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Only increments the semantic counter; Version is not changed here.
        /// </summary>
        public virtual void Touch()
        {
            ++_semanticVersion;
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }

        public virtual Guid Uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set
            {
                // Setting the same value returns early; OnSave fills an empty Cuid from Uuid.
                if (_cuid == value) return;
                    _cuid = value;
            }
        }
        public virtual string ErrorDescription
        {
            get { return _errorDescription; }
            set { _errorDescription = value; }
        }
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }
        [LargeTextFormat("Undefined")]
        public virtual string XmlConfiguration
        {
            get { return _xmlConfiguration; }
            set { _xmlConfiguration = value; }
        }
        public virtual string FullTypeName
        {
            get { return _fullTypeName; }
            set { _fullTypeName = value; }
        }
        public virtual ITransitionType TransitionType
        {
            get
            {
                // A proxy is loaded if needed and unwrapped, so callers receive the concrete
                // transition type.
                if (_transitionType is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer li = ((NHibernate.Proxy.INHibernateProxy)_transitionType).HibernateLazyInitializer;
                    if (li.IsUninitialized) li.Initialize();
                    
                    return (ITransitionType)li.GetImplementation();
                    
                }
                else
                {
                    
                    return _transitionType;
                    
                }
            }
            set
            {
                if (_transitionType != value)
                {
                    // The guard is removed from the old transition's Guards before being added to
                    // the new one's; assigning null only removes it.
                    if (_transitionType != null) _transitionType.InternalRemoveItemFromGuards(this);
                    
                    _transitionType = value;
                    
                    if (_transitionType != null) _transitionType.InternalAddItemToGuards(this);
                    
                }
            }
        }

		/// <summary>
		/// Two unsaved guards are equal only if they are the same instance; otherwise equal Ids
		/// mean equal guards.
		/// </summary>
		public override bool Equals(object obj)
		{
            var other = obj as IStateMachineGuard;
            if (other == null)
                return false;

            // handle the case of comparing two new StateMachineGuard objects
            if (this.IsEntityTransient && other.IsEntityTransient)
                return ReferenceEquals(this, other);

            
            return Id == other.Id;
        }

        /// <summary>
        /// The hash combines the type name with Id, consistent with Equals for stored guards.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.StateMachineGuard|" + Id).GetHashCode();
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

        #endregion /Public Properties

        #region ILifecycle Members

        /// <summary>
        /// Each callback replaces the cached session when a different one arrives, then runs its
        /// overridable hook.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
			if (!ReferenceEquals(_session, s))
				_session = s;
			OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
			if (!ReferenceEquals(_session, s))
				_session = s;
			OnSave();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
			if (!ReferenceEquals(_session, s))
				_session = s;
			OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
			if (!ReferenceEquals(_session, s))
				_session = s;
			// Version is -1 while OnDelete runs, so validators see IsEntityDeleted; an exception
			// restores the old version, such as 5, and is rethrown.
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
            return LifecycleVeto.NoVeto;
        }

		public static Func<IStateMachineGuard, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                // The setter is private, so the chain changes only through AddValidationMethod and
                // RemoveValidationMethod.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        void IValidatable.Validate()
        {
            Validate();
        }

		#endregion ILifecycle Members
		
		#region Protected Methods

		protected virtual void OnLoad()
        {
            
        }

        /// <summary>
        /// An empty Uuid gets a new Guid and an empty Cuid copies it, so a fresh guard gets
        /// matching Uuid and Cuid before the saved hook sees it.
        /// </summary>
        protected virtual void OnSave()
        {
            if (_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();
            if (_cuid == Guid.Empty)
                _cuid = _uuid;
            
            if (SavedMethod != null)
                SavedMethod(_session, this);
            
        }

        protected virtual void OnUpdate()
        {
            
        }

        /// <summary>
        /// Validation comes first, so a failure throws before the deleted hook runs or the
        /// transition link is cleared. Clearing the link removes the guard from the transition's
        /// Guards.
        /// </summary>
        protected virtual void OnDelete()
        {
            Validate();
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            
            TransitionType = null;

        }
		#endregion Protected Methods

		#region Public Methods

        /// <summary>
        /// Messages from all validators are joined with newlines only after non-empty text: "" then
        /// "X" gives "X". Any non-empty total throws ValidationFailure.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string s = string.Empty;

                foreach (Func<IStateMachineGuard, ISession, string> d in ValidationMethod.GetInvocationList().Cast<Func<IStateMachineGuard, ISession, string>>())
                    s += (string.IsNullOrEmpty(s) ? "" : Environment.NewLine) + d(this, _session);

                if (!String.IsNullOrEmpty(s))
                    throw new ValidationFailure(s);
            }
        }

        /// <summary>
        /// Only a stored guard (positive Version) is deleted; with no cached session this throws
        /// instead.
        /// </summary>
        public virtual void Remove()
        {
            if (IsEntityPersistent)
            {
				if (_session == null)
					throw new Exception("_session is null.");
                _session.Delete(this);
            }
        }
        #endregion Public Methods

		#region Operators
		public static bool operator ==(IStateMachineGuard item1, IStateMachineGuard item2)
		{
			// A null left side is equal only to a null right side; otherwise Equals decides.
			return item1?.Equals(item2) ?? (object)item2 == null;
		}

		public static bool operator !=(IStateMachineGuard item1, IStateMachineGuard item2)
		{
			return !(item1 == item2);
		}
		#endregion /Operators

		#region Methods (AddValidation, RemoveValidation)

		/// <summary>
		/// Duplicates run twice when added twice, and removal drops the last occurrence.
		/// </summary>
		public static void AddValidationMethod(Func<IStateMachineGuard, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<IStateMachineGuard, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }
		#endregion Methods (AddValidation, RemoveValidation) ;

		#region DeletedEventMechanism

		public static Action<ISession, IStateMachineGuard> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

		/// <summary>
		/// Hooks added here run from OnDelete after validation, while Version is -1.
		/// </summary>
		public static void AddDeletedMethod(Action<ISession, IStateMachineGuard> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, IStateMachineGuard> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
		#endregion

		#region UpdatedEventMechanism
		public static Action<ISession, IStateMachineGuard, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

		/// <summary>
		/// No lifecycle callback calls these hooks; they run only through InvokeUpdatedMethods.
		/// </summary>
		public static void AddUpdatedMethod(Action<ISession, IStateMachineGuard, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, IStateMachineGuard, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
        
        #endregion UpdatedEventMechanism

        #region Saved Event Mechanism

		public static Action<ISession, IStateMachineGuard> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

		/// <summary>
		/// Hooks added here run from OnSave once Uuid and Cuid are set.
		/// </summary>
		public static void AddSavedMethod(Action<ISession, IStateMachineGuard> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, IStateMachineGuard> savedMethod)
        {
            SavedMethod -= savedMethod;
        }
		#endregion Methods (Add, Remove)

		#region InvokeUpdatedMethods
		/// <summary>
		/// Passes the cached session, this guard and the property name to each updated hook; with
		/// no hooks it does nothing.
		/// </summary>
		public virtual void InvokeUpdatedMethods(String propertyName)
		{
            UpdatedMethod?.Invoke(_session, this, propertyName);
		}
		#endregion
	}
}

/*
 * Holds the persistent state of a state machine action: scalar columns, links to a parent
 * transition or state, and the NHibernate ILifecycle callbacks. NHibernate calls OnLoad, OnSave,
 * OnUpdate and OnDelete with the current session, which is cached in _session for validators,
 * hooks and Remove. Static delegate chains for validation, save, delete and update are shared by
 * every instance and change only through the Add and Remove methods. The sign of the version field
 * gives the entity's state: zero while new, positive once stored, and forced to -1 while a delete
 * is running. Once the entity is not new, equality and hashing follow Id.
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
	[SemanticEntityName("StateMachineAction")]
	public partial class IStateMachineAction: IValidatable, ILifecycle
	{
		#region Private Fields

            /// <summary>
            /// Nothing in this class assigns _id or _version outside the delete callback, yet their
            /// values decide equality and the new/stored/deleted state.
            /// </summary>
            long _id;
            long _version;
            /// <summary>
            /// Changed only by Touch; exposed only to the assembly and derived types, and hidden
            /// from queries.
            /// </summary>
            int _semanticVersion;

            bool _stub;

            Guid _cuid;

            Guid _uuid;

            InvokeType _invokeType;
            Guid _ouid;
            long _position;
            string _xmlConfiguration;
            string _fullTypeName;
            ITransitionType _parentAsTransition;
            IState _parentAsState;
            
		/// <summary>
		/// The session last passed in by a lifecycle callback. It is null until a callback has run,
		/// so a Remove or hook call made earlier sees no session.
		/// </summary>
		protected ISession _session;
        #endregion /Private Fields

		#region Other Private Fields

		/// <summary>
		/// These chains are static, so a delegate added here applies to every action instance in
		/// every session.
		/// </summary>
		static Func<IStateMachineAction, ISession, string> _validationMethod;

		static Action<ISession, IStateMachineAction> _deletedMethod;

		static Action<ISession, IStateMachineAction, string> _updatedMethod;

		static Action<ISession, IStateMachineAction> _savedMethod;
		#endregion /Other Private Fields

		#region Public Properties

        public virtual long Id
        {
			get { return _id; }
        }

		#endregion /Public Properties

		#region Constructors
		public IStateMachineAction()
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
        /// Only increments the counter; Version is not changed here.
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
            // Setting the same value returns early; otherwise the value is assigned. OnSave fills
            // an empty Cuid from Uuid.
            set
            {
                if (_cuid == value) return;
                    _cuid = value;
            }
        }
        public virtual InvokeType InvokeType
        {
            get { return _invokeType; }
            set { _invokeType = value; }
        }
        public virtual Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }
        public virtual long Position
        {
            get { return _position; }
            set { _position = value; }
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
        public virtual ITransitionType ParentAsTransition
        {
            get
            {
                if (_parentAsTransition is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer li = ((NHibernate.Proxy.INHibernateProxy)_parentAsTransition).HibernateLazyInitializer;
                    if (li.IsUninitialized) li.Initialize();
                    
                    return (ITransitionType)li.GetImplementation();
                    
                }
                else
                {
                    
                    return _parentAsTransition;
                    
                }
            }
            set
            {
                // Same proxy unwrapping and two-sided bookkeeping as the other references: the old
                // parent transition's Actions lose this action and the new parent's Actions gain
                // it.
                if (_parentAsTransition != value)
                {
                    if (_parentAsTransition != null) _parentAsTransition.InternalRemoveItemFromActions(this);
                    
                    _parentAsTransition = value;
                    
                    if (_parentAsTransition != null) _parentAsTransition.InternalAddItemToActions(this);
                    
                }
            }
        }
        public virtual IState ParentAsState
        {
            get
            {
                if (_parentAsState is NHibernate.Proxy.INHibernateProxy)
                {
                    NHibernate.Proxy.ILazyInitializer li = ((NHibernate.Proxy.INHibernateProxy)_parentAsState).HibernateLazyInitializer;
                    if (li.IsUninitialized) li.Initialize();
                    
                    return (IState)li.GetImplementation();
                    
                }
                else
                {
                    
                    return _parentAsState;
                    
                }
            }
            set
            {
                if (_parentAsState != value)
                {
                    if (_parentAsState != null) _parentAsState.InternalRemoveItemFromActions(this);
                    
                    _parentAsState = value;
                    
                    if (_parentAsState != null) _parentAsState.InternalAddItemToActions(this);
                    
                }
            }
        }

		/// <summary>
		/// Two unsaved objects are equal only if they are the same instance; otherwise Ids decide.
		/// A stored action with Id 7 equals any other action object with Id 7, whether loaded
		/// separately or not.
		/// </summary>
		public override bool Equals(object obj)
		{
            var other = obj as IStateMachineAction;
            if (other == null)
                return false;

            // handle the case of comparing two new StateMachineAction objects
            if (this.IsEntityTransient && other.IsEntityTransient)
                return ReferenceEquals(this, other);

            
            return Id == other.Id;
        }

        /// <summary>
        /// The hash combines the type name with Id, matching Equals for stored entities. Unsaved
        /// instances that share an Id share one hash value, and Equals then tells them apart by
        /// reference.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.StateMachineAction|" + Id).GetHashCode();
        }

        /// <summary>
        /// All three state checks read only the sign of Version.
        /// </summary>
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
        /// Each callback replaces the cached session when NHibernate passes a different one, then
        /// runs its overridable hook.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
			if (!ReferenceEquals(_session, s))
				_session = s;
			OnLoad();
        }

        /// <summary>
        /// Returns NoVeto after OnSave; OnSave can stop the save only by throwing.
        /// </summary>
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
			// Version is set to -1 before OnDelete runs, so validators and deleted hooks see
			// IsEntityDeleted as true. If OnDelete throws, the prior value is restored and the
			// exception rethrown. For example, a stored action at version 3 goes to -1 and back to
			// 3 when validation fails.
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

		/// <summary>
		/// The setter is private and swaps the field with Interlocked.Exchange; other code changes
		/// the chain only through AddValidationMethod and RemoveValidationMethod.
		/// </summary>
		public static Func<IStateMachineAction, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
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
        /// Missing identifiers are filled before the save hook runs. An empty Uuid gets a fresh
        /// Guid, then an empty Cuid copies Uuid, so a new action saved with neither set ends up
        /// with Cuid equal to Uuid. Values that are already set are kept.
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
        /// Validation runs first, so a failing validator throws before any deleted hook runs or any
        /// reference is cleared. Each null assignment goes through its property setter, which
        /// removes this action from the parent state or transition and from the other targets'
        /// collections.
        /// </summary>
        protected virtual void OnDelete()
        {
            Validate();
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            
            ParentAsState = null;
            ParentAsTransition = null;
            Extension = null;
            AvailableDocumentTemplateForStereotype = null;
            ConfigurableAiAssistant = null;

        }
		#endregion Protected Methods

		#region Public Methods

        /// <summary>
        /// Runs every delegate in the chain in order and joins the messages, adding a newline only
        /// after a non-empty accumulated text. Results "" then "Bad" give "Bad"; results "A" then
        /// "B" give "A", a newline, "B". Any non-empty total throws ValidationFailure, and a null
        /// chain passes.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string s = string.Empty;

                foreach (Func<IStateMachineAction, ISession, string> d in ValidationMethod.GetInvocationList().Cast<Func<IStateMachineAction, ISession, string>>())
                    s += (string.IsNullOrEmpty(s) ? "" : Environment.NewLine) + d(this, _session);

                if (!String.IsNullOrEmpty(s))
                    throw new ValidationFailure(s);
            }
        }

        /// <summary>
        /// Deletes through the cached session only when Version is positive; a new or already
        /// deleted action is left alone. A positive Version with no cached session throws.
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
		public static bool operator ==(IStateMachineAction item1, IStateMachineAction item2)
		{
			// With null on the left, the result is true only if the right is also null; otherwise
			// Equals decides. The cast to object keeps the null test from re-entering this
			// operator.
			return item1?.Equals(item2) ?? (object)item2 == null;
		}

		public static bool operator !=(IStateMachineAction item1, IStateMachineAction item2)
		{
			return !(item1 == item2);
		}
		#endregion /Operators

		#region Methods (AddValidation, RemoveValidation)

		/// <summary>
		/// Adding the same delegate twice makes it run twice; removing it drops its last
		/// occurrence.
		/// </summary>
		public static void AddValidationMethod(Func<IStateMachineAction, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<IStateMachineAction, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }
		#endregion Methods (AddValidation, RemoveValidation) ;

		#region DeletedEventMechanism

		public static Action<ISession, IStateMachineAction> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

		/// <summary>
		/// Hooks added here run from OnDelete after validation passes, with Version already -1.
		/// </summary>
		public static void AddDeletedMethod(Action<ISession, IStateMachineAction> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<ISession, IStateMachineAction> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
		#endregion

		#region UpdatedEventMechanism
		public static Action<ISession, IStateMachineAction, string> UpdatedMethod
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
		public static void AddUpdatedMethod(Action<ISession, IStateMachineAction, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<ISession, IStateMachineAction, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
        
        #endregion UpdatedEventMechanism

        #region Saved Event Mechanism

		public static Action<ISession, IStateMachineAction> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

		/// <summary>
		/// Hooks added here run from OnSave after Uuid and Cuid are filled.
		/// </summary>
		public static void AddSavedMethod(Action<ISession, IStateMachineAction> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<ISession, IStateMachineAction> savedMethod)
        {
            SavedMethod -= savedMethod;
        }
		#endregion Methods (Add, Remove)

		#region InvokeUpdatedMethods
		/// <summary>
		/// Passes the cached session, this action and the given property name to each updated hook;
		/// with no hooks it does nothing.
		/// </summary>
		public virtual void InvokeUpdatedMethods(String propertyName)
		{
            UpdatedMethod?.Invoke(_session, this, propertyName);
		}
		#endregion
	}
}

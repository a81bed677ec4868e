#region Using references
using System;
using System.Linq;
using System.Xml.Linq;
using NHibernate;
using System.Threading;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml.XPath;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Persisted budget entity tied to one Activity. Identity, version state and the static hook
	/// chains are shared by every instance, so hooks added here apply to all budgets in the
	/// process.
	/// </summary>
	[SemanticEntityName("ActivityBudget")]
    public class ActivityBudget : IValidatable, ILifecycle
	{
		#region Attributes
		/// <summary>
		/// Persistence id, which is the id of this object as stored in the Objectif database.
		/// It is automatically generated upon saving the object and must never be manipulated.
		/// </summary>
		private long _id;

		/// <summary>
		/// Version of the object used for storing and optimistic locking.
		/// Was set to -1 when the object is deleted.
		/// </summary>
		private long _version;

		/// <summary>
		/// When handling parallel updates to the same element, this version will guarantee that we remain in a consistent state.
		/// This is for example used by the ElementProxyManager.
		/// </summary>
		private int _semanticVersion = 0;

		/// <summary>
		/// The client generated unique identifier for this package. It must be unique over all packages that are ever generated
		/// and is used for the merge of insertion of packages.
		/// It is a simple GUID on the client side but will then be converted to a UGUID on the server side.
		/// In order to do this, the name of the client application and its installation will also be saved to the database.
		/// </summary>
		private Guid _cuid;

		/// <summary>
		/// Stub indicator
		/// </summary>
		private bool _stub;

		/// <summary>
		/// 1. The identifier of this object, and is persisted to the database.
		/// 2. It is a CUID based GUID.
		/// </summary>
		private Guid _uuid;

		/// <summary>
		/// Date from what this item is valid.
		/// </summary>
		private DateTime? _validFrom;

		/// <summary>
		/// 1. The owner key containing the user name, client host and timestamp for 
		///    when an object is checked out from the database.
		/// 2. It is set to Guid.Empty when the element is checked in, and must not be manipulated after that.
		/// </summary>
		private Guid _ouid;

		/// <summary>
		/// Date from what this item is no longer valid.
		/// </summary>
		private DateTime? _validTo;

		/// <summary>
		/// The value of the budget
		/// </summary>
		private double _budget;

		/// <summary>
		/// This is the activity this budget is attached to.
		/// </summary>
		private Activity _activity;

		/// <summary>
		/// The session this object is attached to.
		/// </summary>
		protected ISession _session;

		#endregion

		#region Properties

		#region Id

		/// <summary>
		/// Gets the id.
		/// </summary>
		/// <value>The id.</value>
		public virtual Int64 Id
		{
			get { return _id; }
		}
        #endregion

        #region Version

        /// <summary>
        /// Used externally when to check if the version is 0.
        /// Can then be persisted to the database for the first time.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Int64 Version
		{
			get { return _version; }
		}

		/// <summary>
		/// Increments the semantic version of the object.
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		/// <summary>
		/// Semantic version of entity
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual Int32 SemanticVersion
		{
			get { return _semanticVersion; }
		}

		#endregion

		#region Stub

		/// <summary>
		/// Stub indicator
		/// </summary>
		/// <value>The stub.</value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Boolean Stub
		{
			get { return _stub; }
			set
			{
				_stub = value;
			}
		}

        #endregion

        #region Uuid

        /// <summary>
        /// 1. The identifier of this object, and is persisted to the database.
        /// 2. It is a CUID based GUID.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Uuid
		{
			get
			{
				return _uuid;
			}

			set
			{
				_uuid = value;
			}
		}

        #endregion

        #region Cuid

        /// <summary>
        /// The client generated unique identifier for this package. It must be unique over all packages that are ever generated
        /// and is used for the merge of insertion of packages.
        /// It is a simple GUID on the client side but will then be converted to a UGUID on the server side.
        /// In order to do this, the name of the client application and its installation will also be saved to the database.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Cuid
		{
			get
			{
				return _cuid;
			}

			set
			{
				if (_cuid == value) return;
				_cuid = value;
			}
        }

        #endregion

        #region ValidFrom

        /// <summary>
        /// Date from what this item is valid.
        /// </summary>
		public virtual DateTime? ValidFrom
		{
			get { return _validFrom; }
			set
			{
				_validFrom = value;
				InvokeUpdatedMethods("ValidFrom");
			}
        }

        #endregion

        #region ValidTo

        /// <summary>
        /// Date from what this item is no longer valid.
        /// </summary>
		public virtual DateTime? ValidTo
		{
			get { return _validTo; }
			set
			{
				_validTo = value;
				InvokeUpdatedMethods("ValidTo");
			}
        }

        #endregion

        #region Ouid

        /// <summary>
        /// Object User UID. The user owning this object
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Ouid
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

        #endregion

        #region Budget
        /// <summary>
        /// The value of the budget
        /// </summary>
        [NumberFormat("Currency")]
        public virtual double Budget
        {
            get { return _budget; }
            set
            {
                _budget = value;
                InvokeUpdatedMethods("Budget");
            }
        }
        #endregion

        #region Activity
        /// <summary>
        /// This is the activity this budget is attached to.
        /// </summary>
        public virtual Activity Activity
        {
            get
            {
                // When NHibernate left a lazy proxy in the field, it is initialized here and the
                // real Activity is returned. Callers therefore never see the proxy type, but
                // reading this property may hit the database.
                var proxy = _activity as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    var lazyInitializer = proxy.HibernateLazyInitializer;
                    if (lazyInitializer.IsUninitialized)
                        lazyInitializer.Initialize();
                    return (Activity)lazyInitializer.GetImplementation();
                }
                else
                    return _activity;
            }
            set
            {
                // The reference check stops a reassignment of the same activity from removing and
                // re-adding this budget in the activity's collection.
                if (!object.ReferenceEquals(_activity, value))
                {
                    if (!object.ReferenceEquals(_activity, null))
                    {
                        // The old activity must drop this budget before the field changes, or both
                        // activities would list it.
                        _activity.InternalRemoveItemFromBudgets(this);
                    }
                    _activity = value;
					if (!object.ReferenceEquals(_activity, null))
					{
	                    // Keeps the inverse side in step: the new activity's budget collection
	                    // gains this budget. Setting null only detaches.
	                    _activity.InternalAddItemToBudgets(this);
					}
                }
            }
        }
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor. Called by NHibernate.
        /// </summary>
        public ActivityBudget()
        {
        }

        #endregion

        #region Overrides and operators

        /// <summary>
        /// Two unsaved objects are equal only when they are the same instance, because each has Id
        /// 0. Once either is saved, equality is by Id alone.
        /// </summary>
        public override bool Equals(object obj)
		{
			var other = obj as ActivityBudget;
			if (other == null) return false;

			//handle the case of comparing two transient objects
			if (IsEntityTransient && other.IsEntityTransient)
				return (Object.ReferenceEquals(this, other));

			return Id == other.Id;
		}


		public static bool operator ==(ActivityBudget item1, ActivityBudget item2)
		{
			if (object.ReferenceEquals(item1, null))
				return object.ReferenceEquals(item2, null);
			else
				return item1.Equals(item2);
		}


		public static bool operator !=(ActivityBudget item1, ActivityBudget item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The hash depends on Id, and Id changes from 0 when the object is first saved. A
			// budget kept in a hash set or dictionary across its first save can then no longer be
			// found.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityBudget|" + Id.ToString()).GetHashCode();
		}
		#endregion

		#region ILifecycle Members

		/// <summary>
		/// Is this a transient object? Not yet connected to any database.
		/// </summary>
		public virtual bool IsEntityTransient
		{
			get
			{
				// The version is 0 before the first save, positive once persisted, and set to -1
				// on delete. These three properties read that state.
				return Version == 0;
			}
		}


		/// <summary>
		/// Is this a persistent object? Connected to some database.
		/// </summary>
		public virtual bool IsEntityPersistent
		{
			get
			{
				return Version > 0;
			}
		}


		/// <summary>
		/// Is this object deleted, and should be deleted from the database?
		/// </summary>
		public virtual bool IsEntityDeleted
		{
			get
			{
				return Version < 0;
			}
		}

		/// <summary>
		/// Called when pulled from DB
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// The session passed in by NHibernate is remembered, so Validate, Remove and the hook
			// calls can use it later.
			if (!Object.ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnLoad();
		}

		/// <summary>
		/// Called before pushed to DB. Do not use this method. Instead use the OnSave method to flush updates to the DB.
		/// </summary>
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (!Object.ReferenceEquals(_session, s))
			{
				_session = s;
			}

			OnSave();
			return LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Called before updated in DB. Do not use this method. Instead use the OnUpdate method to flush updates to the DB.
		/// </summary>
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if (!Object.ReferenceEquals(_session, s))
			{
				_session = s;
			}

			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Called before deleted from DB
		/// </summary>
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if (!Object.ReferenceEquals(_session, s))
			{
				_session = s;
			}

			// Marking the version -1 before OnDelete runs makes IsEntityDeleted true for the
			// validation and deleted hooks. It also makes IsEntityPersistent false, so Remove no
			// longer deletes again.
			var previousVersion = _version;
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

        #endregion

        #region Validation
		private static Func<ActivityBudget, ISession, string> _validationMethod = null;
        
        public static Func<ActivityBudget, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so the chain can only change through Add and Remove.
            // Interlocked.Exchange swaps the whole delegate in one step, but two concurrent Add
            // calls can still each read the old chain, and one addition is lost.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

		/// <summary>
		/// Add a validation method.
		/// </summary>
		public static void AddValidationMethod(Func<ActivityBudget, ISession, string> validationMethod)
		{
            // Adding the same method twice puts it in the chain twice, so it runs twice. Remove
            // takes out its last occurrence.
            ValidationMethod = (Func<ActivityBudget, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Remove a validation method.
		/// </summary>
        public static void RemoveValidationMethod(Func<ActivityBudget, ISession, string> validationMethod)
		{
            ValidationMethod = (Func<ActivityBudget, ISession, string>)Delegate.Remove(ValidationMethod,validationMethod);
		}
        #endregion
        #region Deleted
		private static Action<ISession, ActivityBudget> _deletedMethod = null;

        public static Action<ISession, ActivityBudget> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

		/// <summary>
		/// Add a deletedMethod.
		/// </summary>
		public static void AddDeletedMethod(Action<ISession, ActivityBudget> deletedMethod)
		{
            DeletedMethod = (Action<ISession, ActivityBudget>)Delegate.Combine(DeletedMethod,deletedMethod);
		}

		/// <summary>
		/// Remove a deletedMethod.
		/// </summary>
		public static void RemoveDeletedMethod(Action<ISession, ActivityBudget> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ActivityBudget>)Delegate.Remove(DeletedMethod,deletedMethod);
		}

		#endregion
        #region Updated
		private static Action<ISession, ActivityBudget, string> _updatedMethod = null;
        
        public static Action<ISession, ActivityBudget, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

		/// <summary>
		/// Add a updatedMethod.
		/// </summary>
		public static void AddUpdatedMethod(Action<ISession, ActivityBudget, string> updatedMethod)
		{
            UpdatedMethod = (Action<ISession, ActivityBudget, string>)Delegate.Combine(UpdatedMethod,updatedMethod);
		}

		/// <summary>
		/// Remove a updatedMethod.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<ISession, ActivityBudget, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ActivityBudget, string>)Delegate.Remove(UpdatedMethod,updatedMethod);
		}

		#endregion
        #region Saved
		private static Action<ISession, ActivityBudget> _savedMethod = null;

        public static Action<ISession, ActivityBudget> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

		/// <summary>
		/// Add a savedMethod.
		/// </summary>
		public static void AddSavedMethod(Action<ISession, ActivityBudget> savedMethod)
		{
            SavedMethod = (Action<ISession, ActivityBudget>)Delegate.Combine(SavedMethod,savedMethod);
		}

		/// <summary>
		/// Remove a savedMethod.
		/// </summary>
		public static void RemoveSavedMethod(Action<ISession, ActivityBudget> savedMethod)
		{
			SavedMethod = (Action<ISession, ActivityBudget>)Delegate.Remove(SavedMethod,savedMethod);
		}

		#endregion
        #region IValidatable Members

        /// <summary>
        /// Called when pushed to DB
        /// </summary>
        void IValidatable.Validate() {
			Validate();
        }

        #endregion

        #region Overridable methods

        /// <summary>
        /// This method is called when a ActivityBudget object is loaded
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// This method is called before a ActivityBudget object is saved
        /// </summary>
        protected virtual void OnSave()
		{
			// A missing Uuid gets a new GUID on first save. A value set earlier is kept.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}

            // This runs after the Uuid step, so an empty Cuid takes the Uuid value. Both are
            // therefore non-empty before the saved hooks run.
            if (_cuid == Guid.Empty)
            {
                _cuid = _uuid;
            }

            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        /// <summary>
        /// This method is called before a ActivityBudget object is updated
        /// </summary>
        protected virtual void OnUpdate()
		{
        }

        /// <summary>
        /// This method is called when a ActivityBudget object is deleted
        /// </summary>
        protected virtual void OnDelete()
        {
			// Delete validates first, so a failing validator throws ValidationFailure and the
			// delete does not continue. The deleted hooks and the detach from the activity are
			// skipped.
			Validate();

            if (DeletedMethod != null)
                DeletedMethod(_session, this);

            // Going through the property setter also removes this budget from the activity's
            // budget collection.
            Activity = null;
		}

		/// <summary>
		/// Executes the validation methods.
		///</summary>
		public virtual void Validate()
		{
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                // Each validator is called separately, so every message is collected rather than
                // only the last return value. A validator that returns null or an empty string
                // adds nothing.
                foreach (Func<ActivityBudget, ISession, string> validationMethod in ValidationMethod.GetInvocationList())
                {
                    // The messages are joined with a line break between them.
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }
                if (!String.IsNullOrEmpty(message))
                {
                    // An empty combined message means valid. Any text at all aborts with every
                    // message in the exception.
                    throw new ValidationFailure(message);
                }
            }
        }

		/// <summary>
		/// Explicitly removes the object by deleting it from its session.
		/// </summary>
		public virtual void Remove()
		{
			// A transient or already deleted object is not deleted; the call simply returns
			// without doing anything.
			if (IsEntityPersistent)
			{
				if (_session == null)
				{
					// A persistent object that was never loaded or saved through a session has no
					// session to delete from.
					throw new Exception("_session is null.");
				}
				_session.Delete(this);
			}
		}

		/// <summary>
		/// Invokes the UpdatedMethods.
		/// </summary>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
            // Runs on every set of ValidFrom, ValidTo and Budget, even when the value is
            // unchanged. The property name is passed so a hook can tell which one changed.
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);
        }

        #endregion
    }
}

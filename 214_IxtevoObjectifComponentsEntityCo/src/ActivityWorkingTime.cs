/*
 * Persists a dated working-time record with internal and external costs, linked to one Activity
 * and one ProjectUser through NHibernate. The ILifecycle callbacks store the session NHibernate
 * passes in and then call the protected OnLoad/OnSave/OnUpdate/OnDelete hooks. OnSave fills empty
 * Guids, and OnDelete validates, marks the version -1 and detaches both associations. Validation,
 * save, delete and update handlers are static delegate chains shared by every instance and changed
 * through the Add/Remove methods. Equality depends on the version: two transient objects compare
 * by reference, all others by Id.
 */
using System;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Context;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("ActivityWorkingTime")]
  public class ActivityWorkingTime: IValidatable, ILifecycle
	{
		private long _id;
		/// <summary>
		/// The sign encodes the state: 0 means transient, above 0 persistent, below 0 deleted.
		/// Within this class only OnDelete writes it.
		/// </summary>
		private long _version;
		/// <summary>
		/// Raised only by Touch and read through SemanticVersion; it is separate from _version.
		/// </summary>
		private int _semanticVersion;
		private bool _stub;
		private Guid _uuid;
		private Guid _cuid;
		private Guid _ouid;
		private DateTime? _dateValue;
		private long _actualWorkingTime;
		private double _internalCosts;
		private Activity _activity;
		/// <summary>
		/// Null until one of the ILifecycle callbacks assigns it, so Remove throws and handlers
		/// receive null before then.
		/// </summary>
		protected ISession _session;
		/// <summary>
		/// Static and multicast, so one registration applies to all instances; Validate calls each
		/// target on its own.
		/// </summary>
		private static Func<ActivityWorkingTime, ISession, string> _validationMethod;
		private ProjectUser _projectUser;
		private static Action<ISession, ActivityWorkingTime> _deletedMethod;
		private static Action<ISession, ActivityWorkingTime, string> _updatedMethod;
		private double _externalCosts;
		private static Action<ISession, ActivityWorkingTime> _savedMethod;

		#region Constructors

		public virtual long Id { get { return _id; } }

		public ActivityWorkingTime()
		{
			
		}
		#endregion


    #region Properties

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual long Version
		{
			get { return _version; }
		}


		public virtual void Touch()
		{
				_semanticVersion += 1;
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		protected internal virtual int SemanticVersion { get { return _semanticVersion; } }

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool Stub {
			get { return _stub; }
			set { _stub = value; }
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Cuid {
			get { return _cuid; }
			set {
			if (_cuid == value) {
				return;
			}
			_cuid = value;
			}
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Uuid {
			get { return _uuid; }
			set { _uuid = value; }
		}

		public virtual Guid Ouid {
			get { return _ouid; }
			set { _ouid = value; }
		}
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    
      public virtual DateTime? DateValue {
			get { return _dateValue; }
			set { _dateValue = value; }
		}

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    
      public virtual long ActualWorkingTime {
			get { return _actualWorkingTime; }
			set { _actualWorkingTime = value; }
		}

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    
      public virtual double InternalCosts {
			get { return _internalCosts; }
			set { _internalCosts = value; }
		}

      /// <summary>
      /// A proxy is forced to load and its real object is returned, so callers never see the proxy;
      /// this may read the database.
      /// </summary>
      public virtual Activity Activity {
			get {
				INHibernateProxy proxy = _activity as INHibernateProxy;
				ILazyInitializer lazy = null;
				if (proxy != null)
				{
					lazy = proxy.HibernateLazyInitializer;
					if(lazy.IsUninitialized)
					{
						lazy.Initialize();
					}
					return (Activity)lazy.GetImplementation();
				}
				else
				{
					return _activity;
				}
			}
			// Keeps both sides in step: the entity leaves the old Activity's collection before
			// joining the new one. Assigning the current value does nothing, so it is never added
			// twice.
			set {
				if(_activity!=value)
				{
					if(_activity != null)
					{
						_activity.InternalRemoveItemFromActivityWorkingTimes(this);
					}
					_activity = value;
					if(_activity != null)
					{
						_activity.InternalAddItemToActivityWorkingTimes(this);
					}
				}
			}
		}

		#endregion

    #region Equals
		public override bool Equals(object obj)
		{
			ActivityWorkingTime item = obj as ActivityWorkingTime;

			if (item == null)
				return false;

			// New objects have no assigned Id yet, so comparing Ids would make any two of them
			// equal. If only one side is transient, the Id comparison below is used.
			if (IsEntityTransient && item.IsEntityTransient)
			{
				// The cast to object selects reference comparison instead of the overloaded
				// operator, which would call Equals again.
				return this == (object)item;
			}
			else
			{
                return Id == item.Id;
			}
		}


		/// <summary>
		/// The hash depends only on Id, so it changes if Id changes while the object sits in a
		/// hash-based collection.
		/// </summary>
		public override int GetHashCode()
		{
			return ("Ixtevo.Objectif.Components.ISIComponent.IsKernel20.ActivityTime|" + Id.ToString()).GetHashCode();
		}

    #endregion

    #region CRUD
		public virtual bool IsEntityTransient { get { return Version == 0; } }

		public virtual bool IsEntityPersistent { get { return Version > 0; } }

		public virtual bool IsEntityDeleted { get { return Version < 0; } }

		/// <summary>
		/// Each callback adopts the session it is given, so the hooks, Remove and the handlers all
		/// use the current session.
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
      if(_session != s)
			{
				_session = s;
			}

			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if(_session != s)
			{
				_session = s;
			}

			OnSave();

			return LifecycleVeto.NoVeto;
		}
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if(_session != s)
			{
				_session = s;
			}

			OnUpdate();

			return LifecycleVeto.NoVeto;
		}
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
      if(_session != s)
			{
				_session = s;
			}
			// The version is set to -1 before the hooks so IsEntityDeleted is already true inside
			// them. If a hook throws, for example ValidationFailure, the old version is restored
			// and the exception is rethrown, which aborts the delete.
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

		#region Validierung


		public static Func<ActivityWorkingTime, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange swaps the delegate reference atomically.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}
		void IValidatable.Validate()
		{
			Validate();
		}

    #endregion

    #region Events

		protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			// Ids are only generated when they are still empty. A new entity gets a fresh Uuid,
			// and Cuid copies it, so both hold the same Guid.
			if(_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
			if(_cuid == Guid.Empty)
			{
				_cuid = _uuid;
			}


      if(SavedMethod!=null)
      {
        SavedMethod.Invoke(_session,this);
      }	
		}

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnDelete()
		{
			// Validation runs first, so a failing validator stops the delete before any handler
			// runs. Clearing Activity and ProjectUser afterwards removes this entity from their
			// collections.
			Validate();
      if(DeletedMethod!=null)
      {
        DeletedMethod.Invoke(_session,this);
      }
      
      Activity = null;
      
      ProjectUser = null;
      }

		#endregion

		#endregion

		#region custom logic
    /// <summary>
    /// Calls each validator separately, because invoking the multicast delegate directly would
    /// return only the last result. Results "", "A" give "A". Results "A", "", "B" give "A",
    /// newline, newline, "B". Any non-empty total throws ValidationFailure.
    /// </summary>
    public virtual void Validate()
    {
			if(ValidationMethod != null)
			{
				string errorOutput = string.Empty;

				foreach(Func<ActivityWorkingTime, ISession, string> s in ValidationMethod.GetInvocationList().Cast<Func<ActivityWorkingTime, ISession, string>>())
				{
					// The messages are joined with a line break between them.
					errorOutput += (string.IsNullOrEmpty(errorOutput) ? "" : Environment.NewLine) + s(this, _session);
				}

				if(!string.IsNullOrEmpty(errorOutput))
				{
					throw new ValidationFailure(errorOutput);
				}
			}
    }

    ///<summary>
    /// Deletes the current entity from the database when it is persistent.
    /// </summary>
    public virtual void Remove()
    {
      // Transient or already deleted entities are ignored without error. Session.Delete triggers
      // the ILifecycle.OnDelete path above.
      if(IsEntityPersistent)
      { 
		if(_session == null)
		{
			throw new Exception("_session is null."); 
		}
		  _session.Delete(this);
      }
    }
  		#region Other attributes and References

    public virtual long ID { get { return Id; } }

      /// <summary>
      /// Unwraps a proxy the same way as Activity and keeps the ProjectUser's
      /// InternalActivityWorkingTimes collection in step.
      /// </summary>
      public virtual ProjectUser ProjectUser {
			get {
				INHibernateProxy proxy = _projectUser as INHibernateProxy;
				ILazyInitializer lazy = null;
				if (proxy != null)
				{
					lazy = proxy.HibernateLazyInitializer;
					if(lazy.IsUninitialized)
					{
						lazy.Initialize();
					}
					return (ProjectUser)lazy.GetImplementation();
				}
				else
				{
					return _projectUser;
				}
			}
			set {
				if(_projectUser!=value)
				{
					if(_projectUser != null)
					{
						_projectUser.InternalRemoveItemFromInternalActivityWorkingTimes(this);
					}
					_projectUser = value;
					if(_projectUser != null)
					{
						_projectUser.InternalAddItemToInternalActivityWorkingTimes(this);
					}
				}
			}
		}
		#endregion
		#endregion
        #region EventListener

    public static void AddValidationMethod(Func<ActivityWorkingTime, ISession, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<ActivityWorkingTime, ISession, string> validationMethod)
		{
			ValidationMethod -= validationMethod;
		}

    /// <summary>
    /// Treats two nulls as equal and one null as unequal; otherwise it follows the rules in Equals.
    /// </summary>
    public static bool operator ==(ActivityWorkingTime item1,ActivityWorkingTime item2)
		{
    if((object)item1 == null)
    {
				return (object)item2 == null;
    }
    else
    {
				return item1.Equals(item2);
	}
  }

  public static bool operator !=(ActivityWorkingTime item1,ActivityWorkingTime item2)
  {
    return !(item1 == item2);
	}
#endregion
    #region EntityWarehouse

	/// <summary>
	/// Alias for ActualWorkingTime; reading or writing either one affects the same field.
	/// </summary>
	public virtual long TotalTime 
	{ 
		get
		{
			return ActualWorkingTime;
		}
		set
		{
			ActualWorkingTime = value;
		}
	}

			public static Action<ISession, ActivityWorkingTime> DeletedMethod
			{
				get { return _deletedMethod; }
				private set { Interlocked.Exchange(ref _deletedMethod, value); }
			}


		/// <summary>
		/// Alias for InternalCosts only; ExternalCosts is separate.
		/// </summary>
		public virtual double Costs
		{
			get
			{
				return InternalCosts;
			}
			set
			{
				InternalCosts = value;
			}
		}


		public static void AddDeletedMethod(Action<ISession, ActivityWorkingTime> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<ISession, ActivityWorkingTime> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}






		/// <summary>
		/// The only setter here that notifies UpdatedMethod, passing its property name. It fires
		/// even when the value does not change.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual double ExternalCosts 
		{ 
			get
			{
				return _externalCosts;
			}
			set
			{
				_externalCosts = value;
				InvokeUpdatedMethods("ExternalCosts");
			} 
		}



		public static Action<ISession, ActivityWorkingTime, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		public static void AddUpdatedMethod(Action<ISession, ActivityWorkingTime, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<ISession, ActivityWorkingTime, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}



		public static Action<ISession, ActivityWorkingTime> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}
		public static void AddSavedMethod(Action<ISession, ActivityWorkingTime> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<ISession, ActivityWorkingTime> savedMethod)
		{
			SavedMethod -= savedMethod;
		}



		/// <summary>
		/// Does nothing when no handler is registered; _session may still be null at this point.
		/// </summary>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}

	#endregion

	}
}

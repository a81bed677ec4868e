using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// The KeyPerformanceIndicator entity class.
	/// </summary>
	[SemanticEntityName("KeyPerformanceIndicator")]
	[RemovableEntity(RemovableEntityKind.EntitySetting)]
	public class KeyPerformanceIndicator : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
	{

		#region Private fields

		private long _id;
		private long _version;
		private int _semanticVersion = 0;
		private Guid _uuid = Guid.Empty;
		private bool _stub = false;
		private Guid _cuid = Guid.Empty;
		private double _plannedValue;
		private Guid _ouid = Guid.Empty;
		private double _earnedValue;
		private double _storiesCompletedWorkload;
		private double _scheduledPerformanceIndex;
		private DateTime _date;
		private double _estimatedCompletion;
		private double _estimateAtComplete;
		private double _workloadPerformanceIndex;
		private double _actualWorkload;
		private double _storiesPlannedWorkload;
		private Activity _activity;
		protected NHibernate.ISession _session;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance of KeyPerformanceIndicator.
		/// </summary>
		public KeyPerformanceIndicator()
		{
		}

		#endregion

		#region Id

		/// <summary>
		/// The Id property.
		/// </summary>
		public virtual long Id
		{
			get { return _id; }
		}

		#endregion

		#region Version

		/// <summary>
		/// The Version property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get { return _version; }
		}

		/// <summary>
		/// Updates the semantic version of the entity.
		/// </summary>
		public virtual void Touch()
		{
			++_semanticVersion;
		}

		/// <summary>
		/// The semantic version of the entity.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get { return _semanticVersion; }
		}

		#endregion

		#region Stub

		/// <summary>
		/// The Stub property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
		{
			get { return _stub; }
			set { _stub = value; }
		}

		#endregion

		#region PlannedValue

		/// <summary>
		/// The PlannedValue property.
		/// </summary>
		
		public virtual double PlannedValue
		{
			get { return _plannedValue; }
			set { _plannedValue = value; InvokeUpdatedMethods("PlannedValue"); }
		}

		#endregion

		#region Uuid

		/// <summary>
		/// The Uuid property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Uuid
		{
			get { return _uuid; }
			set { _uuid = value; }
		}

		#endregion

		#region Cuid

		/// <summary>
		/// The Cuid property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Cuid
		{
			get { return _cuid; }
			set
			{
				if (_cuid == value)
					return;
				_cuid = value;
			}
		}

		#endregion

		#region EarnedValue

		/// <summary>
		/// The EarnedValue property.
		/// </summary>
		
		public virtual double EarnedValue
		{
			get { return _earnedValue; }
			set { _earnedValue = value; InvokeUpdatedMethods("EarnedValue"); }
		}

		#endregion

		#region Ouid

		/// <summary>
		/// The Ouid property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Ouid
		{
			get { return _ouid; }
			set { _ouid = value; }
		}

		#endregion

		#region StoriesCompletedWorkload

		/// <summary>
		/// The StoriesCompletedWorkload property.
		/// </summary>
		
		public virtual double StoriesCompletedWorkload
		{
			get { return _storiesCompletedWorkload; }
			set { _storiesCompletedWorkload = value; InvokeUpdatedMethods("StoriesCompletedWorkload"); }
		}

		#endregion

		#region ScheduledPerformanceIndex

		/// <summary>
		/// The ScheduledPerformanceIndex property.
		/// </summary>
		
		public virtual double ScheduledPerformanceIndex
		{
			get { return _scheduledPerformanceIndex; }
			set { _scheduledPerformanceIndex = value; InvokeUpdatedMethods("ScheduledPerformanceIndex"); }
		}

		#endregion

		#region Date

		/// <summary>
		/// The Date property.
		/// </summary>
		
		public virtual DateTime Date
		{
			get { return _date; }
			set { _date = value; InvokeUpdatedMethods("Date"); }
		}

		#endregion

		#region EstimatedCompletion

		/// <summary>
		/// The EstimatedCompletion property.
		/// </summary>
		
		public virtual double EstimatedCompletion
		{
			get { return _estimatedCompletion; }
			set { _estimatedCompletion = value; InvokeUpdatedMethods("EstimatedCompletion"); }
		}

		#endregion

		#region EstimateAtComplete

		/// <summary>
		/// The EstimateAtComplete property.
		/// </summary>
		
		public virtual double EstimateAtComplete
		{
			get { return _estimateAtComplete; }
			set { _estimateAtComplete = value; InvokeUpdatedMethods("EstimateAtComplete"); }
		}

		#endregion

		#region WorkloadPerformanceIndex

		/// <summary>
		/// The WorkloadPerformanceIndex property.
		/// </summary>
		
		public virtual double WorkloadPerformanceIndex
		{
			get { return _workloadPerformanceIndex; }
			set { _workloadPerformanceIndex = value; InvokeUpdatedMethods("WorkloadPerformanceIndex"); }
		}

		#endregion

		#region ActualWorkload

		/// <summary>
		/// The ActualWorkload property.
		/// </summary>
		
		public virtual double ActualWorkload
		{
			get { return _actualWorkload; }
			set { _actualWorkload = value; InvokeUpdatedMethods("ActualWorkload"); }
		}

		#endregion

		#region StoriesPlannedWorkload

		/// <summary>
		/// The StoriesPlannedWorkload property.
		/// </summary>
		
		public virtual double StoriesPlannedWorkload
		{
			get { return _storiesPlannedWorkload; }
			set { _storiesPlannedWorkload = value; InvokeUpdatedMethods("StoriesPlannedWorkload"); }
		}

		#endregion

		#region Activity

		/// <summary>
		/// The Activity property.
		/// </summary>
		public virtual Activity Activity
		{
			get
			{
				// A lazy proxy is initialized on first read and the real instance is returned, so
				// callers never see or compare against the proxy object.
				if (_activity is NHibernate.Proxy.INHibernateProxy)
				{
					NHibernate.Proxy.ILazyInitializer init = ((NHibernate.Proxy.INHibernateProxy)_activity).HibernateLazyInitializer;
					if (init.IsUninitialized)
					{
						init.Initialize();
					}
					return (Activity)init.GetImplementation();
				}

				return _activity;
			}
			set
			{
				// Assigning the same reference is a no-op, which keeps the activity's collection
				// from being touched twice for one change.
				if (!ReferenceEquals(_activity, value))
				{
					// The old activity's KeyPerformanceIndicators collection drops this entity
					// before the new one takes it, so the entity sits in at most one activity's
					// collection at a time.
					if (_activity != null)
					{
						_activity.InternalRemoveItemFromKeyPerformanceIndicators(this);
					}

					// The field is written between the two calls, so the add callback on the new
					// activity already sees this entity pointing at it.
					_activity = value;


					if (_activity != null)
					{
						_activity.InternalAddItemToKeyPerformanceIndicators(this);
					}
				}
			}
		}
		#endregion

		#region Equals

		/// <summary>
		/// Determines whether the specified System.Object is equal
		/// to the current KeyPerformanceIndicator.
		/// </summary>
		/// <param name="obj">The System.Object to compare with the
		/// current KeyPerformanceIndicator.</param>
		/// <returns>true if the specified System.Object is equal to
		/// the current KeyPerformanceIndicator; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			KeyPerformanceIndicator that = obj as KeyPerformanceIndicator;

			if (that == null)
				return false;
			// Two unsaved instances both have Id 0, so they compare by reference; comparing Ids
			// here would make every new instance equal to every other.
			if (this.IsEntityTransient && that.IsEntityTransient)
				return System.Object.ReferenceEquals(this, that);
			// Once either side is persistent the Id alone decides equality. A transient and a
			// persistent instance are equal only if the persistent one still has Id 0.
			if (this.Id != that.Id)
				return false;
			return true;
		}

		#endregion

		#region ==, !=

		/// <summary>
		/// Implements the value comparisons operator == .
		/// Determines whether two specified KeyPerformanceIndicator instances are equal.
		/// </summary>
		/// <param name="item1">The first KeyPerformanceIndicator</param>
		/// <param name="item2">The second KeyPerformanceIndicator</param>
		/// <returns>true if item1 and item2 are equal; otherwise, false.</returns>
		public static bool operator ==(KeyPerformanceIndicator item1, KeyPerformanceIndicator item2)
		{
			// A null on the left is handled here because calling Equals on it would throw; null
			// equals only null.
			if (ReferenceEquals(item1, null))
				return ReferenceEquals(item2, null);
			return item1.Equals(item2);
		}

		/// <summary>
		/// Implements the value comparisons operator != .
		/// Determines whether two specified KeyPerformanceIndicator instances are not equal.
		/// </summary>
		/// <param name="item1">The first KeyPerformanceIndicator</param>
		/// <param name="item2">The second KeyPerformanceIndicator</param>
		/// <returns>true if item1 and item2 are not equal; otherwise, false.</returns>
		public static bool operator !=(KeyPerformanceIndicator item1, KeyPerformanceIndicator item2)
		{
			return !(item1 == item2);
		}

		#endregion

		#region GetHashCode

		/// <summary>
		/// Returns a hash code for the current KeyPerformanceIndicator.
		/// </summary>
		/// <returns>A hash code for the current KeyPerformanceIndicator.</returns>
		public override int GetHashCode()
		{
			// The hash rests on Id alone, so it changes when a new instance gets its Id on save.
			// An instance hashed into a set or dictionary before saving may not be found there
			// afterwards.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.KeyPerformanceIndicator|" + Id.ToString()).GetHashCode();
		}

		#endregion

		#region Lifecycle

		/// <summary>
		/// Returns true if the KeyPerformanceIndicator is transient, ie non-persistent.
		/// </summary>
		public virtual bool IsEntityTransient
		{
			get
			{
				// Version 0 means never saved, a positive value means persistent, and OnDelete
				// sets -1 to mark the entity deleted. These three properties rely on that
				// encoding.
				return this.Version == 0;
			}
		}

		/// <summary>
		/// Returns true if the KeyPerformanceIndicator is persistent.
		/// </summary>
		public virtual bool IsEntityPersistent
		{
			get
			{
				return this.Version > 0;
			}
		}

		/// <summary>
		/// Returns true if the KeyPerformanceIndicator is deleted.
		/// </summary>
		public virtual bool IsEntityDeleted
		{
			get
			{
				return this.Version < 0;
			}
		}

		#endregion

		#region NHibernate.Classic.ILifecycle Members

		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			// The session passed by NHibernate is stored so that Validate, Remove and the
			// registered hooks can use it later.
			if (_session != s)
				_session = s;
			this.OnLoad();
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{
			if (_session != s)
				_session = s;
			this.OnSave();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			if (_session != s)
				_session = s;
			this.OnUpdate();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
		{
			if (_session != s)
				_session = s;
			// The version is set to -1 before OnDelete runs, so IsEntityDeleted is already true
			// for validation, the delete hooks and the Activity unlink that follow.
			long previousVersion = _version;
			_version = -1;
			try
			{
				this.OnDelete();
			}
			catch
			{
				_version = previousVersion;
				throw;
			}
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		#endregion

		#region Event methods

		/// <summary>
		/// Validation method.
		/// </summary>
		public static Func<KeyPerformanceIndicator, NHibernate.ISession, string> ValidationMethod
		{
			get { return _validationMethod; }

			private set
			{
				// Interlocked.Exchange makes each store atomic. The read-combine-write in the Add
				// and Remove methods is not atomic as a whole.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Adds validation method to list of validation methods.
		/// </summary>
		/// <param name="validationMethod">The validation method to add.</param>
		public static void AddValidationMethod(Func<KeyPerformanceIndicator, NHibernate.ISession, string> validationMethod)
		{
			// Delegate.Combine appends to the invocation list. Adding the same method twice makes
			// it run twice, and each Remove call drops only one copy.
			ValidationMethod = (Func<KeyPerformanceIndicator, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes validation method from list of validation methods.
		/// </summary>
		/// <param name="validationMethod">The validation method to remove.</param>
		public static void RemoveValidationMethod(Func<KeyPerformanceIndicator, NHibernate.ISession, string> validationMethod)
		{
			// Delegate.Remove returns null when the last method is removed, and Validate treats
			// null as nothing to check.
			ValidationMethod = (Func<KeyPerformanceIndicator, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Delete method.
		/// </summary>
		public static Action<NHibernate.ISession, KeyPerformanceIndicator> DeletedMethod
		{
			get { return _deletedMethod; }

			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Adds delete method to list of delete methods.
		/// </summary>
		/// <param name="deletedMethod">The delete method to add.</param>
		public static void AddDeletedMethod(Action<NHibernate.ISession, KeyPerformanceIndicator> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, KeyPerformanceIndicator>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes delete method from list of delete methods.
		/// </summary>
		/// <param name="deletedMethod">The delete method to remove.</param>
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, KeyPerformanceIndicator> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, KeyPerformanceIndicator>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		/// <summary>
		/// Update method.
		/// </summary>
		public static Action<NHibernate.ISession, KeyPerformanceIndicator, string> UpdatedMethod
		{
			get { return _updatedMethod; }

			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Adds update method to list of update methods.
		/// </summary>
		/// <param name="updatedMethod">The update method to add.</param>
		public static void AddUpdatedMethod(Action<NHibernate.ISession, KeyPerformanceIndicator, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, KeyPerformanceIndicator, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes update method from list of update methods.
		/// </summary>
		/// <param name="updatedMethod">The update method to remove.</param>
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, KeyPerformanceIndicator, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, KeyPerformanceIndicator, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Save method.
		/// </summary>
		public static Action<NHibernate.ISession, KeyPerformanceIndicator> SavedMethod
		{
			get { return _savedMethod; }

			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Adds save method to list of save methods.
		/// </summary>
		/// <param name="savedMethod">The save method to add.</param>
		public static void AddSavedMethod(Action<NHibernate.ISession, KeyPerformanceIndicator> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, KeyPerformanceIndicator>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes save method from list of save methods.
		/// </summary>
		/// <param name="savedMethod">The save method to remove.</param>
		public static void RemoveSavedMethod(Action<NHibernate.ISession, KeyPerformanceIndicator> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, KeyPerformanceIndicator>)Delegate.Remove(SavedMethod, savedMethod);
		}

		private static System.Func<KeyPerformanceIndicator, NHibernate.ISession, string> _validationMethod;

		private static System.Action<NHibernate.ISession, KeyPerformanceIndicator> _deletedMethod;

		private static System.Action<NHibernate.ISession, KeyPerformanceIndicator, string> _updatedMethod;

		private static System.Action<NHibernate.ISession, KeyPerformanceIndicator> _savedMethod;
		#endregion

		#region NHibernate.Classic.IValidatable Members

		void NHibernate.Classic.IValidatable.Validate()
		{
			this.Validate();
		}

		#endregion

		#region Overridable OnEvents

		/// <summary>
		/// Called upon object load (from database).
		/// </summary>
		protected virtual void OnLoad()
		{
		}

		/// <summary>
		/// Called upon object store (to database).
		/// </summary>
		protected virtual void OnSave()
		{
			// The Uuid is created only on the first save, and Cuid falls back to that Uuid, so a
			// saved entity always has both set. Values assigned beforehand are kept.
			if (_uuid == Guid.Empty)
				_uuid = Guid.NewGuid();
			if (_cuid == Guid.Empty)
				_cuid = _uuid;

			// The save hooks run after the identifiers are set, so they can read Uuid and Cuid.
			if (SavedMethod != null)
				SavedMethod(_session, this);
		}

		/// <summary>
		/// Called upon object update (to database).
		/// </summary>
		protected virtual void OnUpdate()
		{
		}

		/// <summary>
		/// Called upon object delete (from database).
		/// </summary>
		protected virtual void OnDelete()
		{
			// Validation runs before the delete hooks, so a ValidationFailure stops the delete
			// before any hook or unlink runs.
			this.Validate();

			if (DeletedMethod != null)
				DeletedMethod(_session, this);

			// The entity is detached from its activity last, after the hooks have run while the
			// Activity link is still in place.
			this.Activity = null;
		}

		/// <summary>
		/// Called upon object validate (this is our own user-method).
		/// </summary>
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string failedList = string.Empty;

				// Every registered validator runs even after one fails, so the exception reports
				// all failures at once.
				foreach (var item in ValidationMethod.GetInvocationList().Cast<System.Func<KeyPerformanceIndicator, NHibernate.ISession, string>>())
				{
					string failed = item(this, _session);
					// Null or empty results count as passing. Failures are joined with newlines,
					// e.g. "A" and "B" become "A\nB" with no leading newline.
					if (!String.IsNullOrEmpty(failed))
						failedList += (String.IsNullOrEmpty(failedList) ? "" : Environment.NewLine) + failed;
				}

				if (!String.IsNullOrEmpty(failedList))
					throw new NHibernate.Classic.ValidationFailure(failedList);
			}
		}
		#endregion

		#region Helpers

		public virtual void Remove()
		{
			// Remove does nothing on a transient or deleted entity. A persistent one needs a
			// session from an earlier load, save, update or delete.
			if (this.IsEntityPersistent)
			{
				if (_session == null)
					throw new Exception("_session is null.");
				_session.Delete(this);
			}
		}

		/// <summary>The PlannedValueCosts property.
		 /// </summary>
		public virtual double PlannedValueCosts
		{
			get { return _plannedValueCosts; }
			set { _plannedValueCosts = value; InvokeUpdatedMethods("PlannedValueCosts"); }
		}

		/// <summary>The EarnedValueCosts property.
		 /// </summary>
		public virtual double EarnedValueCosts
		{
			get { return _earnedValueCosts; }
			set { _earnedValueCosts = value; InvokeUpdatedMethods("EarnedValueCosts"); }
		}

		/// <summary>The ScheduledPerformanceIndexCosts property.
		 /// </summary>
		public virtual double ScheduledPerformanceIndexCosts
		{
			get { return _scheduledPerformanceIndexCosts; }
			set { _scheduledPerformanceIndexCosts = value; InvokeUpdatedMethods("ScheduledPerformanceIndexCosts"); }
		}

		/// <summary>The EstimatedCompletionCosts property.
		 /// </summary>
		public virtual double EstimatedCompletionCosts
		{
			get { return _estimatedCompletionCosts; }
			set { _estimatedCompletionCosts = value; InvokeUpdatedMethods("EstimatedCompletionCosts"); }
		}

		/// <summary>The EstimateAtCompleteCosts property.
		 /// </summary>
		public virtual double EstimateAtCompleteCosts
		{
			get { return _estimateAtCompleteCosts; }
			set { _estimateAtCompleteCosts = value; InvokeUpdatedMethods("EstimateAtCompleteCosts"); }
		}

		/// <summary>The ActualCosts property.
		 /// </summary>
		public virtual double ActualCosts
		{
			get { return _actualCosts; }
			set { _actualCosts = value; InvokeUpdatedMethods("ActualCosts"); }
		}

		/// <summary>The CostsPerformanceIndex property.
		 /// </summary>
		public virtual double CostsPerformanceIndex
		{
			get { return _costsPerformanceIndex; }
			set { _costsPerformanceIndex = value; InvokeUpdatedMethods("CostsPerformanceIndex"); }
		}

		private double _plannedValueCosts;

		private double _earnedValueCosts;

		private double _scheduledPerformanceIndexCosts;

		private double _estimatedCompletionCosts;

		private double _estimateAtCompleteCosts;

		private double _actualCosts;

		private double _costsPerformanceIndex;

		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Each tracked property setter calls this with its own property name after storing the
			// value. Hooks also run when the new value equals the old one.
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}
		#endregion
	}// KeyPerformanceIndicator
} // Ixtevo.Objectif.Components.EntityComponent.Entities

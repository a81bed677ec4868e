/*
 * Represents a weekday entry stored through NHibernate, with a Weekday value, a list of time
 * intervals and a two-way link to its Calendar. It uses the same lifecycle pattern as WorkingDay:
 * ILifecycle callbacks store the session, OnSave fills Uuid and Cuid, and OnDelete validates,
 * raises DeletedMethod and detaches from the calendar while Version is temporarily -1. Static
 * multicast delegates shared by all instances provide validation and the saved, deleted and
 * updated hooks. No setter here raises the updated hook, so it fires only when
 * InvokeUpdatedMethods is called explicitly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using NHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using System.DirectoryServices;
using System.ServiceModel;
using System.Resources;
using Ixtevo.Objectif.Components.UtilsComponent.MTUTIL;
using System.Collections.ObjectModel;
using System.Globalization;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute(@"WorkingWeekday")]
	public class WorkingWeekday : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
	{
		#region constructors
		public WorkingWeekday()
			: base()
		{
		}
		#endregion
		#region attributes
		/// <summary>
		/// Nothing in this class assigns it, so it stays 0 while the entity is unsaved.
		/// </summary>
		private long _id;
		public virtual long Id { get { return _id; } }
		#region Version
		/// <summary>
		/// Zero means transient, positive means persistent and negative means deleted; within this
		/// class only the OnDelete callback writes it, setting it to -1.
		/// </summary>
		private long _version;
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version { get { return _version; } }
		#endregion
		#region SemanticVersion
		private int _semanticVersion;
		/// <summary>
		/// Increments a counter that is independent of Version and readable only through
		/// SemanticVersion.
		/// </summary>
		public virtual void Touch() { _semanticVersion++; }
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion { get { return _semanticVersion; } }
		#endregion
		#region Stub
		private bool _stub = false;
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
		{
			get { return _stub; }
			set { _stub = value;
			}
		}
		#endregion
    #region Uuid
    /// <summary>
    /// OnSave gives it a new Guid if it is still empty.
    /// </summary>
    private Guid _uuid;
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Uuid
		{
			get { return _uuid; }
			set { _uuid = value;
			}
		}
		#endregion
    #region Cuid
    /// <summary>
    /// OnSave copies Uuid into it if it is still empty.
    /// </summary>
    private Guid _cuid;
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Cuid
		{
			get { return _cuid; }
			set {
                _cuid = value;
			}
		}
		#endregion      
    #region Weekday
    private Weekday _weekday;
		public virtual Weekday Weekday
		{
			get { return _weekday; }
			// Plain assignment with no change check and no updated hook.
			set { _weekday = value;
			}
		}
		#endregion
    #region Ouid
    private Guid _ouid;
		public virtual Guid Ouid
		{
			get { return _ouid; }
			set { _ouid = value;
			}
		}
		#endregion
    #region WorkingDayTimeIntervals
    private IList<WorkingDayTimeInterval> _workingDayTimeIntervals = new List<WorkingDayTimeInterval>();
		/// <summary>
		/// Returns a fresh read-only snapshot on each call, with lazy proxies replaced by their
		/// loaded implementations.
		/// </summary>
		public virtual ReadOnlyCollection<WorkingDayTimeInterval> WorkingDayTimeIntervals {  get { var coll = new List<WorkingDayTimeInterval>();		for (int i = 0; i < _workingDayTimeIntervals.Count; i++) {var item = _workingDayTimeIntervals[i];if (item is NHibernate.Proxy.INHibernateProxy) {var impl = (NHibernate.Proxy.INHibernateProxy) item; var init = impl.HibernateLazyInitializer; if (init.IsUninitialized) init.Initialize(); item = (WorkingDayTimeInterval) init.GetImplementation(); }coll.Add(item); }return new ReadOnlyCollection<WorkingDayTimeInterval>(coll); }
		}
		#endregion
    #region Calendar
    private Calendar _calendar;
		public virtual Calendar Calendar
		{
			// Unwraps an NHibernate lazy proxy, initialising it first if needed, so callers always
			// receive the real Calendar.
			get {if (_calendar is NHibernate.Proxy.INHibernateProxy) { NHibernate.Proxy.INHibernateProxy impl = _calendar as NHibernate.Proxy.INHibernateProxy; NHibernate.Proxy.ILazyInitializer init = impl.HibernateLazyInitializer; if (init.IsUninitialized) init.Initialize(); return (Calendar)init.GetImplementation();  } else return _calendar; }
			// Unlinks from the old calendar's WorkingWeekdays before reassigning and links into
			// the new one afterwards; null skips the matching step.
			set {if  (_calendar != value)
      {if (_calendar != null) _calendar.InternalRemoveItemFromWorkingWeekdays(this);
      _calendar = value;
      if (_calendar != null) _calendar.InternalAddItemToWorkingWeekdays(this);
      }}
		}
		#endregion
		#endregion
    /// <summary>
    /// Stored by every lifecycle callback and null before the first one; used by validators, hooks
    /// and Remove.
    /// </summary>
    protected NHibernate.ISession _session;
		#region Equals(object obj)
		public override bool Equals(object obj)
		{
			WorkingWeekday item = obj as WorkingWeekday;
			if (item == null)
				return false;

			// Two unsaved entries are equal only if they are the same object; once either entry is
			// saved, equal Ids decide equality.
			if (IsEntityTransient && item.IsEntityTransient)
				return ReferenceEquals(this, item);
			else
			{
				return this.Id == item.Id;
			}
		}
		#endregion
		#region ==, != operators
		/// <summary>
		/// Both null gives true; a null on one side gives false without calling Equals.
		/// </summary>
		public static bool operator ==(WorkingWeekday item1, WorkingWeekday item2)
		{
			var obj = item1 as WorkingWeekday;
			if ((object)obj != null)
				return obj.Equals(item2);
			else
				return (object)item2 == null;
		}
		public static bool operator !=(WorkingWeekday item1, WorkingWeekday item2)
		{
			return !(item1 == item2);
		}
		#endregion
		#region GetHashCode()
		public override int GetHashCode()
		{
			// Depends only on the type name and Id, matching Equals for saved entities.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday|" + Id).GetHashCode();
		}
		#endregion

		#region IsEntityTransient, IsEntityPersistent, IsEntityDeleted
		public virtual bool IsEntityTransient { get { return (Version == 0L); } }
		public virtual bool IsEntityPersistent { get { return (Version > 0L); } }
		public virtual bool IsEntityDeleted { get { return (Version < 0L); } }
		#endregion
		#region ILifeCycle
		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			// Adopts the session from NHibernate so later validator and hook calls receive it.
			if (!ReferenceEquals(_session, s))
				_session = s;
			OnLoad();
		}
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{
			if (!ReferenceEquals(_session, s))
				_session = s;
			OnSave();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			if (!ReferenceEquals(_session, s))
				_session = s;
			OnUpdate();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
		{
			if (!ReferenceEquals(_session, s))
				_session = s;
			long previousVersion = _version;
			// The -1 makes IsEntityDeleted true during OnDelete, which turns the interval remove
			// methods into no-ops while the entry is detached.
			_version = -1;
			try
			{
				OnDelete();
			}
			catch
			{
				// Restores the previous Version if OnDelete throws, so a failed delete does not
				// leave the entity marked deleted.
				_version = previousVersion;
				throw;
			}
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		#endregion
		#region ValidationMethod
		/// <summary>
		/// Validators shared by all WorkingWeekday instances; an empty or null result counts as
		/// success.
		/// </summary>
		private static Func<WorkingWeekday, NHibernate.ISession, string> _validationMethod;
		public static Func<WorkingWeekday, NHibernate.ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Each call appends to the shared chain, so a delegate added twice runs twice.
		/// </summary>
		public static void AddValidationMethod(Func<WorkingWeekday, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = ValidationMethod + validationMethod;
		}

		public static void RemoveValidationMethod(Func<WorkingWeekday, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = ValidationMethod - validationMethod;
		}
		#endregion
		#region IValidatable
		void NHibernate.Classic.IValidatable.Validate()
		{
			Validate();
		}
		#endregion
		protected virtual void OnLoad()
		{
		}
		protected virtual void OnSave()
		{
			// Runs in NHibernate's save callback, filling the identifiers before the row is
			// written and then raising SavedMethod.
			if (Uuid == Guid.Empty)
				Uuid = Guid.NewGuid();
			if (Cuid == Guid.Empty)
				Cuid = Uuid;
			if (SavedMethod != null) {SavedMethod(this._session, this);}
		}
		protected virtual void OnUpdate()
		{
		}
		protected virtual void OnDelete()
		{
			// Validation runs first with Version at -1, so a ValidationFailure aborts the delete
			// before any hook runs.
			Validate();

			if (DeletedMethod != null) {DeletedMethod(this._session, this);}

			// Goes through the Calendar setter, which removes this entry from the calendar's
			// collection.
			Calendar = null;

		}
		#region Validate()
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string message = string.Empty;
				// Each validator is invoked on its own so that every message is collected.
				// Messages are joined by newlines into a single ValidationFailure.
				foreach (Func<WorkingWeekday, NHibernate.ISession, string> action in ValidationMethod.GetInvocationList())
				{
					var result = action(this, _session);
					if (!string.IsNullOrEmpty(result))
						message = message + (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + result;
				}

				if(!string.IsNullOrEmpty(message))
					throw new NHibernate.Classic.ValidationFailure(message);
			}
		}
		#endregion
		#region Remove()
		public virtual void Remove()
		{
			// Only persistent entries are deleted through the stored session; others are ignored,
			// and a missing session throws.
			if (IsEntityPersistent)
			{
				if (_session == null) throw new Exception("_session is null.");
				_session.Delete(this);
			}
		}
		#endregion
		#region Init(StringVariantMap attributes)
		public virtual void Init(Ixtevo.Objectif.Components.UtilsComponent.MTUTIL.StringVariantMap attributes)
		{
			var keys = new List<string>(new string[] {			"Weekday",
			"WorkingWeekdayType",
			"Availability",
			"Calendar"});
			// Any key outside the listed names throws before any field is assigned.
			foreach (var key in attributes.Keys)
				if (!keys.Contains(key))
					throw new Exception(string.Format("CreateObject: Attribute '{0}' is unknown.", key));

			object value;
			if (attributes.Find("Weekday", out value))
				_weekday = (Weekday)value;
			// Writes the field directly and registers with the calendar's internal list. This
			// performs only the linking half of the Calendar setter.
			if (attributes.Find("Calendar", out value))
			{
				_calendar = (Calendar)value;
				((Calendar)value).InternalAddItemToWorkingWeekdays(this);
			}
		}
		#endregion

		#region WorkingDayTimeIntervals: AddItem, RemoveItem
		public virtual void AddItemToWorkingDayTimeIntervals(WorkingDayTimeInterval item)
		{
			// Only sets the interval's back-reference; the local list changes only through
			// InternalAddItemToWorkingDayTimeIntervals.
			if (item.WorkingWeekday != this) item.WorkingWeekday = this;
		}

		protected internal virtual void InternalAddItemToWorkingDayTimeIntervals(WorkingDayTimeInterval item)
		{
			_workingDayTimeIntervals.Add(item);
		}

		public virtual void RemoveItemFromWorkingDayTimeIntervals(WorkingDayTimeInterval item)
		{
			// Does nothing during deletion. A deleted interval is removed from the list directly,
			// while a live interval pointing here has its back-reference cleared.
			if (this.IsEntityDeleted)
				return;

			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromWorkingDayTimeIntervals(item);
				return;
			}

			if (item.WorkingWeekday == this)
				item.WorkingWeekday = null;
		}

		protected internal virtual void InternalRemoveItemFromWorkingDayTimeIntervals(WorkingDayTimeInterval item)
		{
			// Skipped while this entry is deleted, so the list survives the delete callback.
			if (!IsEntityDeleted)
				_workingDayTimeIntervals.Remove(item);
		}
		#endregion



		#region DeletedMethod, AddDeletedMethod, RemoveDeletedMethod
		/// <summary>
		/// Raised from OnDelete after validation succeeds and before the calendar link is cleared.
		/// </summary>
		private static Action<NHibernate.ISession, WorkingWeekday> _deletedMethod;
		public static Action<NHibernate.ISession, WorkingWeekday> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<NHibernate.ISession, WorkingWeekday> deletedMethod)
		{
			DeletedMethod = DeletedMethod + deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<NHibernate.ISession, WorkingWeekday> deletedMethod)
		{
			DeletedMethod = DeletedMethod - deletedMethod;
		}
		#endregion
		#region UpdatedMethod, AddUpdatedMethod, RemoveUpdatedMethod
		/// <summary>
		/// No property setter here raises this hook; only an explicit InvokeUpdatedMethods call
		/// does.
		/// </summary>
		private static Action<NHibernate.ISession, WorkingWeekday, string> _updatedMethod;
		public static Action<NHibernate.ISession, WorkingWeekday, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<NHibernate.ISession, WorkingWeekday, string> updatedMethod)
		{
			UpdatedMethod = UpdatedMethod + updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, WorkingWeekday, string> updatedMethod)
		{
			UpdatedMethod = UpdatedMethod - updatedMethod;
		}
		#endregion
		#region SavedMethod, AddSavedMethod, RemoveSavedMethod

		/// <summary>
		/// Raised from OnSave once Uuid and Cuid are set.
		/// </summary>
		private static Action<NHibernate.ISession, WorkingWeekday> _savedMethod;
		public static Action<NHibernate.ISession, WorkingWeekday> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<NHibernate.ISession, WorkingWeekday> savedMethod)
		{
			SavedMethod = SavedMethod + savedMethod;
		}

		public static void RemoveSavedMethod(Action<NHibernate.ISession, WorkingWeekday> savedMethod)
		{
			SavedMethod = SavedMethod - savedMethod;
		}
		#endregion


		#region InvokeUpdatedMethod(string propertyName)
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Passes the stored session, which may still be null, along with the property name
			// given by the caller.
			if (UpdatedMethod != null) {UpdatedMethod(this._session, this, propertyName);} 
		}
		#endregion
	}
}

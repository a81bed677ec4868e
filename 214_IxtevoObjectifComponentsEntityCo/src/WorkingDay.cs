/*
 * Represents one working-day record stored through NHibernate. It holds a date range, an RTF
 * description with a derived plain-text copy, a kind and a type, and links to a user, a project
 * and a list of time intervals. NHibernate drives it through the ILifecycle callbacks, and each
 * callback stores the session it is given for later use by validators, hooks and Remove. Static
 * multicast delegates shared by all instances act as hooks: validators run on Validate and before
 * deletion, SavedMethod on save, DeletedMethod on delete, and UpdatedMethod when a tracked
 * property changes. Version encodes state: zero means transient, positive means persistent,
 * negative means deleted.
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
	[Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute(@"WorkingDay")]
	public class WorkingDay : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
	{
		#region constructors
		public WorkingDay()
			: base()
		{
		}
		#endregion
		#region attributes
		/// <summary>
		/// Nothing in this class assigns the identifier, so it stays 0 until the persistence layer
		/// sets it.
		/// </summary>
		private long _id;
		public virtual long Id { get { return _id; } }
		#region Version
		/// <summary>
		/// Drives IsEntityTransient, IsEntityPersistent and IsEntityDeleted; within this class only
		/// the OnDelete callback writes it, setting it to -1.
		/// </summary>
		private long _version;
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version { get { return _version; } }
		#endregion
		#region SemanticVersion
		private int _semanticVersion;
		/// <summary>
		/// Increments a counter that is separate from Version and exposed only through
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
    /// Filled with a new Guid by OnSave if it is still empty at save time.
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
    /// OnSave sets it to Uuid if it is still empty, so a new entity ends up with Cuid equal to
    /// Uuid.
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
    #region StartDate
    private DateTime _startDate;
		public virtual DateTime StartDate
		{
			get { return _startDate; }
			// Only a real change raises the UpdatedMethod hook; assigning the same date again
			// fires nothing.
			set { if  (_startDate != value) 
        {_startDate = value;
        InvokeUpdatedMethods("StartDate");}}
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
    #region Description
    private string _description;
		[Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormat("RTF")]
		public virtual string Description
		{
			get { return _description; }
			set { _description = value;
          // Every assignment recomputes the plain-text copy from the RTF, even when the text is
          // unchanged; Init writes the field directly and skips this step.
          DescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
			}
		}
		#endregion
    #region WorkingKind
    private WorkingKind _workingKind;
		public virtual WorkingKind WorkingKind
		{
			get { return _workingKind; }
			set {if  (_workingKind != value) 
        {_workingKind = value;
        InvokeUpdatedMethods("WorkingKind");}}
		}
		#endregion
    #region WorkingType
    private WorkingType _workingType;
		public virtual WorkingType WorkingType
		{
			// If the field holds an NHibernate lazy proxy, the proxy is initialised if needed and
			// the real WorkingType is returned instead of the proxy.
			get {if (_workingType is NHibernate.Proxy.INHibernateProxy) { NHibernate.Proxy.INHibernateProxy impl = _workingType as NHibernate.Proxy.INHibernateProxy; NHibernate.Proxy.ILazyInitializer init = impl.HibernateLazyInitializer; if (init.IsUninitialized) init.Initialize(); return (WorkingType)init.GetImplementation();  } else return _workingType; }
			// Unlike StartDate, EndDate and WorkingKind, changing this property does not call
			// InvokeUpdatedMethods.
			set {if  (_workingType != value) 
        {_workingType = value;}}
		}
		#endregion
    #region WorkingDayTimeIntervals
    private IList<WorkingDayTimeInterval> _workingDayTimeIntervals = new List<WorkingDayTimeInterval>();
		/// <summary>
		/// Builds a new list on every call, replaces each lazy proxy with its initialised
		/// implementation, and wraps the list read-only. Callers cannot edit the result, and later
		/// changes to the entity do not show up in a copy already returned.
		/// </summary>
		public virtual ReadOnlyCollection<WorkingDayTimeInterval> WorkingDayTimeIntervals {  get { var coll = new List<WorkingDayTimeInterval>();		for (int i = 0; i < _workingDayTimeIntervals.Count; i++) {var item = _workingDayTimeIntervals[i];if (item is NHibernate.Proxy.INHibernateProxy) {var impl = (NHibernate.Proxy.INHibernateProxy) item; var init = impl.HibernateLazyInitializer; if (init.IsUninitialized) init.Initialize(); item = (WorkingDayTimeInterval) init.GetImplementation(); }coll.Add(item); }return new ReadOnlyCollection<WorkingDayTimeInterval>(coll); }
		}
		#endregion
		#endregion
    /// <summary>
    /// Set by the lifecycle callbacks and null before any of them has run; Validate, the hooks and
    /// Remove all read it.
    /// </summary>
    protected NHibernate.ISession _session;
		#region Equals(object obj)
		public override bool Equals(object obj)
		{
			WorkingDay item = obj as WorkingDay;
			if (item == null)
				return false;

			// Unsaved entities all have Version 0, so two of them are equal only if they are the
			// same object. Otherwise Ids decide: two separately loaded copies with Id 42 are
			// equal.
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
		/// The object casts avoid calling this operator recursively; null == null is true, and null
		/// == instance is false.
		/// </summary>
		public static bool operator ==(WorkingDay item1, WorkingDay item2)
		{
			var obj = item1 as WorkingDay;
			if ((object)obj != null)
				return obj.Equals(item2);
			else
				return (object)item2 == null;
		}
		public static bool operator !=(WorkingDay item1, WorkingDay item2)
		{
			return !(item1 == item2);
		}
		#endregion
		#region GetHashCode()
		/// <summary>
		/// Built only from the type name and Id, so it agrees with Equals for persisted entities;
		/// all unsaved instances with Id 0 share one hash.
		/// </summary>
		public override int GetHashCode()
		{
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDay|" + Id).GetHashCode();
		}
		#endregion

		#region IsEntityTransient, IsEntityPersistent, IsEntityDeleted
		public virtual bool IsEntityTransient { get { return (Version == 0L); } }
		public virtual bool IsEntityPersistent { get { return (Version > 0L); } }
		public virtual bool IsEntityDeleted { get { return (Version < 0L); } }
		#endregion
		#region ILifeCycle
		/// <summary>
		/// Each callback first adopts the session it is given, so hooks run during this operation
		/// see the current session.
		/// </summary>
		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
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
			// Marking the entity deleted before OnDelete runs makes both
			// RemoveItemFromWorkingDayTimeIntervals and
			// InternalRemoveItemFromWorkingDayTimeIntervals do nothing while associations are torn
			// down.
			long previousVersion = _version;
			_version = -1;
			try
			{
				OnDelete();
			}
			catch
			{
				// If validation or a hook throws, the old Version is restored so the entity does
				// not look deleted, and the exception propagates.
				_version = previousVersion;
				throw;
			}
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		#endregion
		#region ValidationMethod
		/// <summary>
		/// Validator chain shared by every WorkingDay; each validator returns an error message, or
		/// null or empty for success.
		/// </summary>
		private static Func<WorkingDay, NHibernate.ISession, string> _validationMethod;
		public static Func<WorkingDay, NHibernate.ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The exchange only publishes the new delegate; the Add and Remove helpers still read,
			// combine and write in separate steps.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Adding the same delegate twice registers it twice. Removing takes out one occurrence,
		/// and removing the last one leaves the chain null.
		/// </summary>
		public static void AddValidationMethod(Func<WorkingDay, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = ValidationMethod + validationMethod;
		}

		public static void RemoveValidationMethod(Func<WorkingDay, NHibernate.ISession, string> validationMethod)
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
		/// <summary>
		/// Fills the identifiers before NHibernate writes the row, then raises SavedMethod with the
		/// current session.
		/// </summary>
		protected virtual void OnSave()
		{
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
			// Runs while Version is -1; a validation failure aborts the delete through the restore
			// step in the ILifecycle wrapper.
			Validate();

			if (DeletedMethod != null) {DeletedMethod(this._session, this);}

			// The Project and User setters call InternalRemoveItemFromWorkingDays on the old
			// owners before the fields become null.
			Project = null;

			User = null;

			WorkingType = null;

		}
		#region Validate()
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string message = string.Empty;
				// Calls each validator separately, because invoking a multicast Func returns only
				// the last result. Non-empty results are joined with newlines: "A", "" and "B"
				// become "A" + NewLine + "B" in one ValidationFailure.
				foreach (Func<WorkingDay, NHibernate.ISession, string> action in ValidationMethod.GetInvocationList())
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
			// Transient or deleted entities are left alone; a persistent one that no lifecycle
			// callback has seen throws.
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
			var keys = new List<string>(new string[] {			"EndDate",
			"StartDate",
			"Description",
			"WorkingKind",
			"Calendar",
			"WorkingType"});
			// Every key must be one of the listed names; otherwise this throws before any field is
			// set.
			foreach (var key in attributes.Keys)
				if (!keys.Contains(key))
					throw new Exception(string.Format("CreateObject: Attribute '{0}' is unknown.", key));

			// Fields are written directly, so no hook fires and DescriptionAsPlainText stays
			// unset. Date values must be strings that DateTime.Parse accepts under the current
			// culture, and WorkingKind and WorkingType must already have those types.
			object value;
			if (attributes.Find("StartDate", out value))
				_startDate = DateTime.Parse((string)value);
			if (attributes.Find("EndDate", out value))
				_endDate = DateTime.Parse((string)value);
			if (attributes.Find("Description", out value))
				_description = (string)value;
			if (attributes.Find("WorkingKind", out value))
				_workingKind = (WorkingKind)value;
			if (attributes.Find("WorkingType", out value))
				_workingType = (WorkingType)value;
		}
		#endregion

		#region WorkingDayTimeIntervals: AddItem, RemoveItem
		public virtual void AddItemToWorkingDayTimeIntervals(WorkingDayTimeInterval item)
		{
			// Only sets the interval's back-reference; the local list changes only through
			// InternalAddItemToWorkingDayTimeIntervals.
			if (item.WorkingDay != this) item.WorkingDay = this;
		}

		protected internal virtual void InternalAddItemToWorkingDayTimeIntervals(WorkingDayTimeInterval item)
		{
			_workingDayTimeIntervals.Add(item);
		}

		public virtual void RemoveItemFromWorkingDayTimeIntervals(WorkingDayTimeInterval item)
		{
			// Does nothing while this entity is deleted. A deleted interval is removed from the
			// list directly, while a live interval that points here has its back-reference
			// cleared.
			if (this.IsEntityDeleted)
				return;

			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromWorkingDayTimeIntervals(item);
				return;
			}

			if (item.WorkingDay == this)
				item.WorkingDay = null;
		}

		protected internal virtual void InternalRemoveItemFromWorkingDayTimeIntervals(WorkingDayTimeInterval item)
		{
			// Skipped while this entity is deleted, so the list stays intact during the delete
			// callback.
			if (!IsEntityDeleted)
				_workingDayTimeIntervals.Remove(item);
		}
		#endregion

    #region EndDate
    private DateTime _endDate;
		public virtual DateTime EndDate
		{
			get { return _endDate; }
			set { if  (_endDate != value) 
        {_endDate = value;
        InvokeUpdatedMethods("EndDate");}}
		}
		#endregion
    #region User
    private User _user;
		public virtual User User
		{
			get {if (_user is NHibernate.Proxy.INHibernateProxy) { NHibernate.Proxy.INHibernateProxy impl = _user as NHibernate.Proxy.INHibernateProxy; NHibernate.Proxy.ILazyInitializer init = impl.HibernateLazyInitializer; if (init.IsUninitialized) init.Initialize(); return (User)init.GetImplementation();  } else return _user; }
			// The object casts compare references. The old User is unlinked before the field
			// changes and the new one is linked afterwards, and a null on either side skips that
			// step.
			set {if  (_user != (object)value)
      {if ((object)_user != null) _user.InternalRemoveItemFromWorkingDays(this);
      _user = value;
      if ((object)_user != null) _user.InternalAddItemToWorkingDays(this);
      }}
		}
		#endregion
    #region Project
    private Project _project;
		public virtual Project Project
		{
			get {if (_project is NHibernate.Proxy.INHibernateProxy) { NHibernate.Proxy.INHibernateProxy impl = _project as NHibernate.Proxy.INHibernateProxy; NHibernate.Proxy.ILazyInitializer init = impl.HibernateLazyInitializer; if (init.IsUninitialized) init.Initialize(); return (Project)init.GetImplementation();  } else return _project; }
			// Same two-way bookkeeping as User, applied to the project's working days.
			set {if  (_project != (object)value)
      {if ((object)_project != null) _project.InternalRemoveItemFromWorkingDays(this);
      _project = value;
      if ((object)_project != null) _project.InternalAddItemToWorkingDays(this);
      }}
		}
		#endregion
    #region IsHolidayICalImport
    private bool _isHolidayICalImport;
    public virtual bool IsHolidayICalImport
    {
      get { return _isHolidayICalImport; }
      set {
        _isHolidayICalImport = value;
      }
    }
    #endregion 

    #region DeletedMethod, AddDeletedMethod, RemoveDeletedMethod
    /// <summary>
    /// Raised from OnDelete after validation passes and before the links are cleared.
    /// </summary>
    private static Action<NHibernate.ISession, WorkingDay> _deletedMethod;
		public static Action<NHibernate.ISession, WorkingDay> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<NHibernate.ISession, WorkingDay> deletedMethod)
		{
			DeletedMethod = DeletedMethod + deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<NHibernate.ISession, WorkingDay> deletedMethod)
		{
			DeletedMethod = DeletedMethod - deletedMethod;
		}
		#endregion
		#region UpdatedMethod, AddUpdatedMethod, RemoveUpdatedMethod
		/// <summary>
		/// Receives the name of the changed property, for example "StartDate".
		/// </summary>
		private static Action<NHibernate.ISession, WorkingDay, string> _updatedMethod;
		public static Action<NHibernate.ISession, WorkingDay, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<NHibernate.ISession, WorkingDay, string> updatedMethod)
		{
			UpdatedMethod = UpdatedMethod + updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, WorkingDay, string> updatedMethod)
		{
			UpdatedMethod = UpdatedMethod - updatedMethod;
		}
		#endregion
		#region SavedMethod, AddSavedMethod, RemoveSavedMethod

		/// <summary>
		/// Raised from OnSave after Uuid and Cuid have been filled in.
		/// </summary>
		private static Action<NHibernate.ISession, WorkingDay> _savedMethod;
		public static Action<NHibernate.ISession, WorkingDay> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<NHibernate.ISession, WorkingDay> savedMethod)
		{
			SavedMethod = SavedMethod + savedMethod;
		}

		public static void RemoveSavedMethod(Action<NHibernate.ISession, WorkingDay> savedMethod)
		{
			SavedMethod = SavedMethod - savedMethod;
		}
		#endregion

    #region DescriptionAsPlainText
    private string _descriptionAsPlainText;
    [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(
      Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.
    NoAccess)]
    public virtual string DescriptionAsPlainText
    {
      get { return _descriptionAsPlainText; }
      // Only this class and its subclasses can set it; the Description setter keeps it in step.
      protected set
      {
        _descriptionAsPlainText = value;
      }
    }
    #endregion

    #region InvokeUpdatedMethod(string propertyName)
    public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Passes the stored session, which is null if no lifecycle callback has run yet.
			if (UpdatedMethod != null) {UpdatedMethod(this._session, this, propertyName);} 
		}
		#endregion
	}
}

/*
 * Persisted NHibernate entity holding a start and end time, a type value and optional links to a
 * WorkingWeekday and a WorkingDay. NHibernate's classic lifecycle callbacks record the current
 * session and call protected OnLoad, OnSave, OnUpdate and OnDelete hooks, which fill in
 * identifiers, run validation and fire handler lists. The validation, saved, deleted and updated
 * handler lists are static, so a handler added once applies to every instance of the class. The
 * Version value drives identity: zero means not yet stored, positive means stored and negative
 * means deleted, and both Equals and the state properties read it.
 */
using System;
using NHibernate.Classic;
using NHibernate.Proxy;
using NHibernate;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.UtilsComponent.MTUTIL;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  [SemanticEntityName("WorkingDayTimeInterval")]
  public partial class WorkingDayTimeInterval: IValidatable, 
    ILifecycle
  {
#pragma warning disable 0169, 0649     // Disable warnings: Field 'field' is never assigned to, and will always have its default value null.
    // Mapped properties. Backing fields used by NHibernate for lazyloading and dirty checkings.
    private long _id;
    /// <summary>
    /// Readable only through Version; within this class it is written only in OnDelete, where it
    /// becomes -1 while the delete hook runs.
    /// </summary>
    private long _version;
    /// <summary>
    /// Counter raised by Touch, kept apart from _version.
    /// </summary>
    private int _semanticVersion;
    private bool _stub;
    /// <summary>
    /// _uuid and _cuid stay Guid.Empty until OnSave fills them.
    /// </summary>
    private Guid _uuid;
    private Guid _cuid;
    private DateTime _startTime;
    private Guid _ouid;
    private DateTime _endTime;
    private WorkingDayTimeIntervalType _workingDayTimeIntervalType;

    private WorkingWeekday _workingWeekday;
    private WorkingDay _workingDay;

    /// <summary>
    /// Set by each lifecycle callback from the session NHibernate passes in; it stays null on an
    /// object that has not been through one, which makes Remove throw and hands validators and
    /// handlers a null session.
    /// </summary>
    protected ISession _session;
#pragma warning restore 0169, 0649

    // Methods for mapped properties.
    public WorkingDayTimeInterval() {
    }

    public virtual long Id
    {
      get { return _id; }
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual long Version
    {
      get { return _version; }
    }

    public virtual void Touch()
    {
      // Raises only the semantic counter; Version and the entity state properties are left as they
      // were.
      ++_semanticVersion;
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    protected internal virtual int SemanticVersion
    {
      get { return _semanticVersion; }
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual bool Stub
    {
      get { return _stub; }
      set { _stub = value; }
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public virtual Guid Uuid
    {
      get { return _uuid; }
      set { _uuid = value; }
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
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

    public virtual DateTime StartTime
    {
      get { return _startTime; }
      set { _startTime = value; }
    }

    public virtual DateTime EndTime
    {
      get { return _endTime; }
      set { _endTime = value; }
    }

    public virtual Guid Ouid
    {
      get { return _ouid; }
      set { _ouid = value; }
    }

    public virtual WorkingDayTimeIntervalType WorkingDayTimeIntervalType
    {
      get { return _workingDayTimeIntervalType; }
      set { _workingDayTimeIntervalType = value; }
    }

    public virtual WorkingWeekday WorkingWeekday
    {
      get {
        // When NHibernate has loaded the link as a lazy proxy, the getter forces it to load and
        // returns the underlying instance instead of the proxy, so callers get a real
        // WorkingWeekday object.
        if (_workingWeekday as INHibernateProxy != null) {
          ILazyInitializer init = (_workingWeekday as INHibernateProxy).HibernateLazyInitializer;
          if (init.IsUninitialized) {
            init.Initialize();
          }
          return (WorkingWeekday) init.GetImplementation();
        }
        return _workingWeekday;
      }
      set {
        // Keeps both sides in step: the old parent is told to drop this interval before the field
        // changes, and the new one to add it afterwards. Assigning null only detaches; assigning
        // the current value does nothing.
        if (_workingWeekday != value) {
          if (_workingWeekday != null) {
            _workingWeekday.InternalRemoveItemFromWorkingDayTimeIntervals(this);
          }
          _workingWeekday = value;
          if (_workingWeekday != null) {
            _workingWeekday.InternalAddItemToWorkingDayTimeIntervals(this);
          }
        }
      }
    }

    public virtual WorkingDay WorkingDay
    {
      get {
        // Same proxy unwrapping as WorkingWeekday, for the WorkingDay link.
        if (_workingDay as INHibernateProxy != null) {
          ILazyInitializer init = (_workingDay as INHibernateProxy).HibernateLazyInitializer;
          if (init.IsUninitialized) {
            init.Initialize();
          }
          return (WorkingDay) init.GetImplementation();
        }
        return _workingDay;
      }
      set {
        // Same two-sided update as the WorkingWeekday setter, using WorkingDay's remove and add
        // methods.
        if (_workingDay != value) {
          if (_workingDay != null) {
            _workingDay.InternalRemoveItemFromWorkingDayTimeIntervals(this);
          }
          _workingDay = value;
          if (_workingDay != null) {
            _workingDay.InternalAddItemToWorkingDayTimeIntervals(this);
          }
        }
      }
    }

    /// <summary>
    /// Two unsaved objects are equal only if they are the same instance; in every other case Id
    /// decides. For example, two loaded copies with Id 42 are equal, and an unsaved object compared
    /// with a stored one is decided by comparing their Ids.
    /// </summary>
    public override bool Equals(object obj)
    {
      WorkingDayTimeInterval other = obj as WorkingDayTimeInterval;
      if ((object)other == null)
        return false;
      if (this.IsEntityTransient && other.IsEntityTransient)
        return this == (object)other;
      return this.Id == other.Id;
    }

    public static bool operator ==(WorkingDayTimeInterval item1, WorkingDayTimeInterval item2)
    {
      // A null left side equals only another null; otherwise the check goes to Equals, which
      // returns false for a null right side.
      if ((object)item1 != null)
        return item1.Equals(item2);
      else
        return (object)item2 == null;
    }

    public static bool operator !=(WorkingDayTimeInterval item1, WorkingDayTimeInterval item2)
    {
      return !(item1 == item2);
    }

    public override int GetHashCode()
    {
      // The hash comes from the type name and Id, so objects with the same Id, which Equals treats
      // as equal once stored, give the same hash.
      return ("Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDayTimeInterval|" + Id.ToString()).GetHashCode();
    }

    public virtual bool IsEntityTransient
    {
      get { return this.Version == 0; }
    }

    public virtual bool IsEntityPersistent
    {
      get { return this.Version > 0; }
    }

    public virtual bool IsEntityDeleted
    {
      get { return this.Version < 0; }
    }

    // Implementations of the lifecycle callback interface.
    void ILifecycle.OnLoad(ISession s, object id)
    {
      // Each callback records the session it receives before calling the matching hook, so the
      // hooks, Validate and Remove use that session.
      if (_session != s)
        _session = s;
      this.OnLoad();
    }

    LifecycleVeto ILifecycle.OnSave(ISession s)
    {
      if (_session != s)
        _session = s;
      this.OnSave();
      // Returns NoVeto whenever the hook returns normally; a hook can stop the save only by
      // throwing.
      return LifecycleVeto.NoVeto;
    }

    LifecycleVeto ILifecycle.OnUpdate(ISession s)
    {
      if (_session != s)
        _session = s;
      this.OnUpdate();
      return LifecycleVeto.NoVeto;
    }

    LifecycleVeto ILifecycle.OnDelete(ISession s)
    {
      if (_session != s)
        _session = s;
      // Last sensible SQL for this object. Might be needed in the After Transaction Completion callback.
      long previousVersion = _version;
      // Setting the version to -1 first makes IsEntityDeleted true and IsEntityPersistent false
      // while OnDelete and its handlers run; if the hook throws, the previous version is restored
      // and the exception rethrown, leaving the state as it was.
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
      return LifecycleVeto.NoVeto;
    }

    /// <summary>
    /// Static multicast delegate shared by all instances; null means no validators are registered.
    /// </summary>
    private static Func<WorkingDayTimeInterval, ISession, string> _validationMethod = null;

    /// <summary>
    /// A validation of <see cref="WorkingDayTimeInterval"/> is performed each time when such object is inserted, deleted or updated to database or on demand by 
    /// method <see cref="Validate"/>.
    /// </summary>
    public static Func<WorkingDayTimeInterval, ISession, string> ValidationMethod
    {
        get
        {
            return _validationMethod;
        }
        private set
        {
            // Interlocked.Exchange stores the new delegate as one atomic write.
            Interlocked.Exchange(ref _validationMethod, value);
        }
    }

    public static void AddValidationMethod(Func<WorkingDayTimeInterval, ISession, string> validationMethod)
    {
        // Delegate.Combine with a null current list returns the new delegate alone; adding the
        // same delegate twice makes it run twice.
        ValidationMethod = (Func<WorkingDayTimeInterval, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    public static void RemoveValidationMethod(Func<WorkingDayTimeInterval, ISession, string> validationMethod)
    {
        // Delegate.Remove drops the last matching entry and returns null once no entries remain.
        ValidationMethod = (Func<WorkingDayTimeInterval, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }

    void IValidatable.Validate()
    {
      this.Validate();
    }

    protected virtual void OnLoad()
    {
    }

    protected virtual void OnSave()
    {
        // Identifiers are filled only while still empty: a new random Uuid, then Cuid copied from
        // Uuid, so an unset Cuid ends up equal to Uuid. Values set earlier are kept.
        if (_uuid == Guid.Empty)
        {
            _uuid = Guid.NewGuid();
        }
        if (_cuid == Guid.Empty)
        {
            _cuid = _uuid;
        }

        // Saved handlers run only here on save; OnUpdate does not call them.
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
      // Validation runs before the deleted handlers, so a failing validator throws
      // ValidationFailure, no handler runs and the callback restores the version.
      this.Validate();
      if (DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
      // The links are cleared last and through the setters, so the handlers still see both parents
      // and each parent then receives its remove call.
      this.WorkingWeekday = null;

      this.WorkingDay = null;

    }

    public virtual void Validate()
    {
        if (ValidationMethod != null)
        {
            string result = string.Empty;
            // Each validator in the list is called in turn and its message appended, with a line
            // break before it only once earlier text exists. For example, validators returning "",
            // "A" and "B" give "A", a newline and "B"; if every one returns null or empty, nothing
            // is thrown.
            foreach (Func<WorkingDayTimeInterval, ISession, string> singleAttributeValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<WorkingDayTimeInterval, ISession, string>>())
            {
                result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + singleAttributeValidationMethod(this, _session);
            }
            if (!string.IsNullOrEmpty(result))
            {
                throw new ValidationFailure(result);
            }
        }
    }

    public virtual void Remove()
    {
      // Only a stored entity is handed to the session for deletion; an unsaved or already deleted
      // one is left alone without error.
      if (this.IsEntityPersistent)
      {
          if (_session == null)
          {
              throw new Exception("_session is null.");
          }
          _session.Delete(this);
      }
    }

    public virtual void Init(StringVariantMap attributes)
    {
      // Every key is checked against this list before any field is written, so an unknown key
      // throws and leaves the object unchanged.
      var attributeNames = new List<String>()
      {
        "StartTime", "EndTime", "WorkingDayTimeIntervalType", "WorkingKind", "WorkingWeekday", "WorkingDay", "WorkingType"
      };
      foreach (String key in attributes.Keys)
      {
        if (!attributeNames.Contains(key))
          throw new Exception(String.Format("CreateObject: Attribute '{0}' is unknown.", key));
      }
      Object value;
      if (attributes.Find("StartTime", out value))
      {
        // Times must arrive as strings and are parsed with DateTime.Parse under the current
        // culture; a value of another type fails the cast.
        this._startTime = DateTime.Parse((String)value);
      }
      if (attributes.Find("EndTime", out value))
      {
        this._endTime = DateTime.Parse((String)value);
      }
      if (attributes.Find("WorkingDayTimeIntervalType", out value))
      {
        this._workingDayTimeIntervalType = (WorkingDayTimeIntervalType)value;
      }
      if (attributes.Find("WorkingWeekday", out value))
      {
        // Sets the field directly and calls the parent's add method itself instead of going
        // through the property setter.
        this._workingWeekday = (WorkingWeekday)value;
        ((WorkingWeekday)value).InternalAddItemToWorkingDayTimeIntervals(this);
      }
      if (attributes.Find("WorkingDay", out value))
      {
        this._workingDay = (WorkingDay)value;
        ((WorkingDay)value).InternalAddItemToWorkingDayTimeIntervals(this);
      }
    }

    /// <summary>
    /// The deleted, updated and saved handler lists follow the ValidationMethod pattern: static,
    /// built with Delegate.Combine and Delegate.Remove, and stored with Interlocked.Exchange.
    /// </summary>
    private static Action<ISession, WorkingDayTimeInterval> _deletedMethod = null;

    public static Action<ISession, WorkingDayTimeInterval> DeletedMethod
    {
        get
        {
            return _deletedMethod;
        }
        private set
        {
            Interlocked.Exchange(ref _deletedMethod, value);
        }
    }

    public static void AddDeletedMethod(Action<ISession, WorkingDayTimeInterval> deletedMethod)
    {
        DeletedMethod = (Action<ISession, WorkingDayTimeInterval>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    public static void RemoveDeletedMethod(Action<ISession, WorkingDayTimeInterval> deletedMethod)
    {
        DeletedMethod = (Action<ISession, WorkingDayTimeInterval>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

    private static Action<ISession, WorkingDayTimeInterval, string> _updatedMethod = null;

    public static Action<ISession, WorkingDayTimeInterval, string> UpdatedMethod
    {
        get
        {
            return _updatedMethod;
        }
        private set
        {
            Interlocked.Exchange(ref _updatedMethod, value);
        }
    }

    public static void AddUpdatedMethod(Action<ISession, WorkingDayTimeInterval, string> updatedMethod)
    {
        UpdatedMethod = (Action<ISession, WorkingDayTimeInterval, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(Action<ISession, WorkingDayTimeInterval, string> updatedMethod)
    {
        UpdatedMethod = (Action<ISession, WorkingDayTimeInterval, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    private static Action<ISession, WorkingDayTimeInterval> _savedMethod = null;

    public static Action<ISession, WorkingDayTimeInterval> SavedMethod
    {
        get
        {
            return _savedMethod;
        }
        private set
        {
            Interlocked.Exchange(ref _savedMethod, value);
        }
    }

    public static void AddSavedMethod(Action<ISession, WorkingDayTimeInterval> savedMethod)
    {
        SavedMethod = (Action<ISession, WorkingDayTimeInterval>)Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(Action<ISession, WorkingDayTimeInterval> savedMethod)
    {
        SavedMethod = (Action<ISession, WorkingDayTimeInterval>)Delegate.Remove(SavedMethod, savedMethod);
    }


    /// <summary>
    /// Updated handlers run only when this method is called with the changed property's name; the
    /// update lifecycle callback does not call it.
    /// </summary>
    public virtual void InvokeUpdatedMethods(string propertyName)
    {
        if (UpdatedMethod != null)
        {
            UpdatedMethod(_session, this, propertyName);
        }
    }

  }  // class WorkingDayTimeInterval

}  // namespace Ixtevo.Objectif.Components.EntityComponent.Entities

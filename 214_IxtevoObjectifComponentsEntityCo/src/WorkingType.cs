/*
 * Persisted NHibernate entity describing a named kind of working time with a priority, an RTF
 * description, a colour, a default flag and a WorkingKind value. NHibernate's classic lifecycle
 * callbacks record the session and call protected hooks: OnSave fills empty identifiers and fires
 * saved handlers, and OnDelete validates and fires deleted handlers. Validators and saved, deleted
 * and updated handlers are held in static multicast delegates, so each registration applies to all
 * instances. Assigning Description through its property also stores a plain-text copy made by
 * RtfConverter in the read-only DescriptionAsPlainText. Version decides both the entity state
 * properties and equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Classic;
using NHibernate;
using Ixtevo.Objectif.Components.UtilsComponent.MTUTIL;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using NHibernate.Proxy;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
  [SemanticEntityName("WorkingType")]
  public partial class WorkingType: ILifecycle, 
    IValidatable
  {
#pragma warning disable 0169, 0649     // Disable warnings: Field 'field' is never assigned to, and will always have its default value null.
    // Mapped properties. Backing fields used by NHibernate for lazyloading and dirty checkings.
    private long _id;
    /// <summary>
    /// Readable only through Version; within this class it is written only in OnDelete, which sets
    /// it to -1 while the delete hook runs.
    /// </summary>
    private long _version;
    /// <summary>
    /// Counter raised by Touch, separate from _version.
    /// </summary>
    private int _semanticVersion;
    private Guid _cuid;
    private bool _stub;
    /// <summary>
    /// _uuid and _cuid stay Guid.Empty until OnSave fills them.
    /// </summary>
    private Guid _uuid;
    private Guid _ouid;
    private string _name;
    private long _priority;
    private string _description;
    private long _color;
    private bool _isDefault;
    private WorkingKind _workingKind;

    /// <summary>
    /// Set by each lifecycle callback; null until one has run, in which case Remove throws and
    /// validators and handlers receive null.
    /// </summary>
    protected ISession _session;
#pragma warning restore 0169, 0649

    // Methods for mapped properties.
    public WorkingType() {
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
      // Only the semantic counter changes; Version and the entity state stay as they were.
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

    public virtual string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public virtual Guid Ouid
    {
      get { return _ouid; }
      set { _ouid = value; }
    }

    public virtual long Priority
    {
      get { return _priority; }
      set { _priority = value; }
    }

    [LargeTextFormat("RTF")]
    public virtual string Description
    {
      get { return _description; }
      // Also refreshes DescriptionAsPlainText from RtfConverter.GetRtfAsPlainText, so the two stay
      // paired whenever Description is assigned through this property.
      set {
         _description = value;
         DescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
      }
    }

    public virtual long Color
    {
      get { return _color; }
      set { _color = value; }
    }

    public virtual bool IsDefault
    {
      get { return _isDefault; }
      set { _isDefault = value; }
    }

    public virtual WorkingKind WorkingKind
    {
      get { return _workingKind; }
      set { _workingKind = value; }
    }

    /// <summary>
    /// Two unsaved objects are equal only when they are the same instance; otherwise Id decides, so
    /// two loaded copies with Id 7 are equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      WorkingType other = obj as WorkingType;
      if ((object)other == null)
        return false;
      if (this.IsEntityTransient && other.IsEntityTransient)
        return this == (object)other;
      return this.Id == other.Id;
    }

    public static bool operator ==(WorkingType item1, WorkingType item2)
    {
      // A null left side equals only another null; otherwise Equals decides and returns false for
      // a null right side.
      if ((object)item1 != null)
        return item1.Equals(item2);
      else
        return (object)item2 == null;
    }

    public static bool operator !=(WorkingType item1, WorkingType item2)
    {
      return !(item1 == item2);
    }

    public override int GetHashCode()
    {
      // Built from the type name and Id, so objects with equal Ids produce equal hashes, matching
      // Equals for stored objects.
      return ("Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingType|" + Id.ToString()).GetHashCode();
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
      // Each callback records the session it receives before its hook runs, giving the hooks,
      // Validate and Remove a session to use.
      if (_session != s)
        _session = s;
      this.OnLoad();
    }

    LifecycleVeto ILifecycle.OnSave(ISession s)
    {
      if (_session != s)
        _session = s;
      this.OnSave();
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
      // With the version at -1, IsEntityDeleted is true during OnDelete; if the hook throws, the
      // previous version comes back and the exception is rethrown.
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
    private static Func<WorkingType, ISession, string> _validationMethod = null;

    /// <summary>
    /// A validation of <see cref="WorkingType"/> is performed each time when such object is inserted, deleted or updated to database or on demand by 
    /// method <see cref="Validate"/>.
    /// </summary>
    public static Func<WorkingType, ISession, string> ValidationMethod
    {
        get
        {
            return _validationMethod;
        }
        private set
        {
            Interlocked.Exchange(ref _validationMethod, value);
        }
    }

    public static void AddValidationMethod(Func<WorkingType, ISession, string> validationMethod)
    {
        // Delegate.Combine with a null list returns the new delegate alone; adding one delegate
        // twice makes it run twice.
        ValidationMethod = (Func<WorkingType, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    public static void RemoveValidationMethod(Func<WorkingType, ISession, string> validationMethod)
    {
        // Delegate.Remove drops the last matching entry and yields null once the list is empty.
        ValidationMethod = (Func<WorkingType, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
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
        // Only empty identifiers are filled: a new random Uuid, then Cuid taken from Uuid, so an
        // unset Cuid equals Uuid afterwards.
        if (_uuid == Guid.Empty)
        {
            _uuid = Guid.NewGuid();
        }
        if (_cuid == Guid.Empty)
        {
            _cuid = _uuid;
        }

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
      // Validation runs first, so a ValidationFailure stops the deleted handlers and the callback
      // restores the version.
      this.Validate();

      if (DeletedMethod != null)
      {
        DeletedMethod(_session, this);
      }
    }

    public virtual void Validate()
    {
        if (ValidationMethod != null)
        {
            string result = string.Empty;
            // Each validator's message is appended in order, preceded by a line break only when
            // earlier text exists; for results "X", null and "Y" the text is "X", a newline, then
            // another newline and "Y". All null or empty results mean no exception.
            foreach (Func<WorkingType, ISession, string> singleAttributeValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<WorkingType, ISession, string>>())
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
      // Only a stored entity is passed to the session for deletion; unsaved or deleted objects are
      // skipped without error.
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
      // All keys are checked against this list before any field changes, so an unknown key throws
      // and leaves the object untouched.
      var attributeNames = new List<String>()
      {
        "Name", "Priority", "Description", "Color", "IsDefault", "WorkingKind"
      };
      foreach (String key in attributes.Keys)
      {
        if (!attributeNames.Contains(key))
          throw new Exception(String.Format("CreateObject: Attribute '{0}' is unknown.", key));
      }
      Object value;
      if (attributes.Find("Name", out value))
      {
        this._name = (String)value;
      }
      if (attributes.Find("Priority", out value))
      {
        // Convert.ToInt64 accepts convertible values such as a boxed int or a numeric string; a
        // non-numeric string throws FormatException.
        this._priority = Convert.ToInt64(value);
      }
      if (attributes.Find("Description", out value))
      {
        // Writes the field directly, so the Description setter does not run and
        // DescriptionAsPlainText is not set by Init.
        this._description = (String)value;
      }
      if (attributes.Find("Color", out value))
      {
        this._color = Convert.ToInt64(value);
      }
      if (attributes.Find("IsDefault", out value))
      {
        // Unboxing to Boolean needs a boxed bool; a value of any other type throws
        // InvalidCastException.
        this._isDefault = (Boolean)value;
      }
      if (attributes.Find("WorkingKind", out value))
      {
        this._workingKind = (WorkingKind)value;
      }
    }

    /// <summary>
    /// The deleted, updated and saved handler lists follow the ValidationMethod pattern: static,
    /// built with Delegate.Combine and Delegate.Remove, stored with Interlocked.Exchange.
    /// </summary>
    private static Action<ISession, WorkingType> _deletedMethod = null;

    public static Action<ISession, WorkingType> DeletedMethod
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

    public static void AddDeletedMethod(Action<ISession, WorkingType> deletedMethod)
    {
        DeletedMethod = (Action<ISession, WorkingType>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    public static void RemoveDeletedMethod(Action<ISession, WorkingType> deletedMethod)
    {
        DeletedMethod = (Action<ISession, WorkingType>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

    private static Action<ISession, WorkingType, string> _updatedMethod = null;

    public static Action<ISession, WorkingType, string> UpdatedMethod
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

    public static void AddUpdatedMethod(Action<ISession, WorkingType, string> updatedMethod)
    {
        UpdatedMethod = (Action<ISession, WorkingType, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(Action<ISession, WorkingType, string> updatedMethod)
    {
        UpdatedMethod = (Action<ISession, WorkingType, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    private static Action<ISession, WorkingType> _savedMethod = null;

    public static Action<ISession, WorkingType> SavedMethod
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

    public static void AddSavedMethod(Action<ISession, WorkingType> savedMethod)
    {
        SavedMethod = (Action<ISession, WorkingType>)Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(Action<ISession, WorkingType> savedMethod)
    {
        SavedMethod = (Action<ISession, WorkingType>)Delegate.Remove(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Within this class only the Description setter writes it, so it stays null until Description
    /// is assigned through that property.
    /// </summary>
    private string _descriptionAsPlainText = null;
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public virtual string DescriptionAsPlainText
    {
        get { return _descriptionAsPlainText; }
        protected set
        {
            _descriptionAsPlainText = value;
        }
    }


    /// <summary>
    /// Updated handlers run only when a caller invokes this with the changed property's name;
    /// OnUpdate does not call it.
    /// </summary>
    public virtual void InvokeUpdatedMethods(string propertyName)
    {
        if (UpdatedMethod != null)
        {
            UpdatedMethod(_session, this, propertyName);
        }
    }

  }  // class WorkingType
}  // namespace Ixtevo.Objectif.Components.EntityComponent.Entities

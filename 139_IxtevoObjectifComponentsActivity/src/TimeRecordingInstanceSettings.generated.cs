/*
 * Wraps a generic domain element as a typed time-recording settings entity. Id, Version, Name,
 * StereoType and AllProperties pass straight through to the wrapped element. ViewUuid,
 * IntervalStartDate, IntervalEndDate and FirstFullyVisibleGridDate live in named property records
 * attached to that element, and every get or set looks them up by name. User maps to the element's
 * parent. Validation, update, save, delete and lifecycle callbacks are static delegate chains
 * shared by every instance; Add/Remove methods maintain them, and each call passes the wrapper's
 * session and the wrapper itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
  /// <summary>
  /// Each instance holds one session and one wrapped element. The element is created fresh by the
  /// session-only constructor, or taken from an existing element by the two-argument constructor,
  /// and all data access goes through it.
  /// </summary>
  [DomainEntityWrapper(typeof(IDomainElement))]
  [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
  [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.None)]
  public class TimeRecordingInstanceSettings : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Gets the RiaSession.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    
    /// <summary>
    /// Gets the instance.
    /// </summary>
    public IDomainElement Instance { get; private set; }
    
    /// <summary>
    /// Gets the instance as object.
    /// </summary>
    public override object GetInstance()
    {
      return this.Instance;
    }
    
    /// <summary>
    /// Determines if the entity has never been saved.
    /// </summary>
    public override bool IsEntityTransient { get { return this.Instance.IsEntityTransient; } }
    
    /// <summary>
    /// Determines if the entity is associated with persistent storage.
    /// </summary>
    public override bool IsEntityPersistent { get { return this.Instance.IsEntityPersistent; } }
    
    /// <summary>
    /// Determines if the entity has been deleted from persistent storage.
    /// </summary>
    public override bool IsEntityDeleted { get { return this.Instance.IsEntityDeleted; } }
    
    #region Id
    
    /// <summary>
    /// Gets the Id property.
    /// </summary>
    /// <returns>The Id property.</returns>
    [DomainElementInstanceProperty]
    public long Id { get { return (this.Instance != null) ? this.Instance.Id : 0; } }
    #endregion
    
    #region Version
    
    /// <summary>
    /// Gets the Version property.
    /// </summary>
    /// <returns>The Version property.</returns>
    [DomainElementInstanceProperty]
    public long Version { get { return (this.Instance != null) ? this.Instance.Version : 0; } }
    #endregion
    
    #region Validate
    
    /// <summary>
    /// Performs validation rules for this entity.
    /// </summary>
    /// <returns>The combined validation messages, or an empty string.</returns>
    public override string Validate()
    {
      // Each validator is invoked on its own through the invocation list so that every message is
      // kept; invoking the combined delegate directly would yield only the last validator's return
      // value.
      if (ValidationMethod != null)
      {
        string result = string.Empty;
        foreach (Func<RiaSession, TimeRecordingInstanceSettings, string> im in ValidationMethod.GetInvocationList())
        {
          // A newline is placed before a message only once the accumulated text is non-empty.
          // Validators returning "A" then "B" give "A", newline, "B". Returning "" then "B" gives
          // just "B", while "A" then "" gives "A" followed by a trailing newline.
          result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + im.Invoke(this.RiaSession, this);
        }
        return result;
      }
      // With no validators registered the entity counts as valid and an empty string is returned.
      return string.Empty;
    }
    
    /// <summary>
    /// Static, so one chain of validators serves every instance of this wrapper, whatever session
    /// it belongs to.
    /// </summary>
    private static Func<RiaSession, TimeRecordingInstanceSettings, string> _validationMethod;
    
    /// <summary>
    /// The setter is private, so the chain changes only through the Add and Remove methods;
    /// Interlocked.Exchange stores the new delegate reference atomically.
    /// </summary>
    public static Func<RiaSession, TimeRecordingInstanceSettings, string> ValidationMethod { get { return TimeRecordingInstanceSettings._validationMethod; } private set { Interlocked.Exchange(ref TimeRecordingInstanceSettings._validationMethod, value); } }
    public static void AddValidationMethod(Func<RiaSession, TimeRecordingInstanceSettings, string> validationMethod)
    {
      // Delegate.Combine with a null current chain returns the new delegate alone; otherwise it
      // appends, so validators run in registration order. Registering the same delegate twice
      // makes it run twice.
      TimeRecordingInstanceSettings.ValidationMethod = (Func<RiaSession, TimeRecordingInstanceSettings, string>)Delegate.Combine(TimeRecordingInstanceSettings.ValidationMethod, validationMethod);
    }
    
    public static void RemoveValidationMethod(Func<RiaSession, TimeRecordingInstanceSettings, string> validationMethod)
    {
      // Delegate.Remove drops the last occurrence of the delegate and leaves the chain unchanged
      // if it is absent. Removing the only entry leaves null, which Validate treats as no
      // validators.
      TimeRecordingInstanceSettings.ValidationMethod = (Func<RiaSession, TimeRecordingInstanceSettings, string>)Delegate.Remove(TimeRecordingInstanceSettings.ValidationMethod, validationMethod);
    }
    #endregion
    
    /// <summary>
    /// Entity has been updated.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      // This is the hook the stored-property setters below call, with the property's name, after a
      // value is created or changed.
      if (UpdatedMethod != null)
        UpdatedMethod(this.RiaSession, this, propertyName);
    }
    
    /// <summary>
    /// Shared chain of update handlers, invoked by both EntityUpdated and InvokeUpdatedMethods.
    /// </summary>
    private static Action<RiaSession, TimeRecordingInstanceSettings, string> _updatedMethod;
    
    public static Action<RiaSession, TimeRecordingInstanceSettings, string> UpdatedMethod { get { return TimeRecordingInstanceSettings._updatedMethod; } private set { Interlocked.Exchange(ref TimeRecordingInstanceSettings._updatedMethod, value); } }
    public static void AddUpdatedMethod(Action<RiaSession, TimeRecordingInstanceSettings, string> updatedMethod)
    {
      // Same combine rules as the validators: appended in order, duplicates run repeatedly, and a
      // null chain becomes the single handler.
      TimeRecordingInstanceSettings.UpdatedMethod = (Action<RiaSession, TimeRecordingInstanceSettings, string>)Delegate.Combine(TimeRecordingInstanceSettings.UpdatedMethod, updatedMethod);
    }
    
    public static void RemoveUpdatedMethod(Action<RiaSession, TimeRecordingInstanceSettings, string> updatedMethod)
    {
      TimeRecordingInstanceSettings.UpdatedMethod = (Action<RiaSession, TimeRecordingInstanceSettings, string>)Delegate.Remove(TimeRecordingInstanceSettings.UpdatedMethod, updatedMethod);
    }
    
    /// <summary>
    /// Entity has been saved.
    /// </summary>
    public override void EntitySaved()
    {
      // With no handlers registered this does nothing; otherwise every saved handler runs in
      // registration order.
      if (SavedMethod != null)
        SavedMethod(this.RiaSession, this);
    }
    
    /// <summary>
    /// Shared chain of saved handlers for all instances.
    /// </summary>
    private static Action<RiaSession, TimeRecordingInstanceSettings> _savedMethod;
    
    public static Action<RiaSession, TimeRecordingInstanceSettings> SavedMethod { get { return TimeRecordingInstanceSettings._savedMethod; } private set { Interlocked.Exchange(ref TimeRecordingInstanceSettings._savedMethod, value); } }
    public static void AddSavedMethod(Action<RiaSession, TimeRecordingInstanceSettings> savedMethod)
    {
      TimeRecordingInstanceSettings.SavedMethod = (Action<RiaSession, TimeRecordingInstanceSettings>)Delegate.Combine(TimeRecordingInstanceSettings.SavedMethod, savedMethod);
    }
    
    public static void RemoveSavedMethod(Action<RiaSession, TimeRecordingInstanceSettings> savedMethod)
    {
      TimeRecordingInstanceSettings.SavedMethod = (Action<RiaSession, TimeRecordingInstanceSettings>)Delegate.Remove(TimeRecordingInstanceSettings.SavedMethod, savedMethod);
    }
    
    /// <summary>
    /// Entity has been deleted.
    /// </summary>
    public override void EntityDeleted()
    {
      // With no handlers registered this does nothing; otherwise every deleted handler runs with
      // this wrapper and its session.
      if (DeletedMethod != null)
        DeletedMethod(this.RiaSession, this);
    }
    
    /// <summary>
    /// Shared chain of deleted handlers for all instances.
    /// </summary>
    private static Action<RiaSession, TimeRecordingInstanceSettings> _deletedMethod;
    
    public static Action<RiaSession, TimeRecordingInstanceSettings> DeletedMethod { get { return TimeRecordingInstanceSettings._deletedMethod; } private set { Interlocked.Exchange(ref TimeRecordingInstanceSettings._deletedMethod, value); } }
    public static void AddDeletedMethod(Action<RiaSession, TimeRecordingInstanceSettings> deletedMethod)
    {
      TimeRecordingInstanceSettings.DeletedMethod = (Action<RiaSession, TimeRecordingInstanceSettings>)Delegate.Combine(TimeRecordingInstanceSettings.DeletedMethod, deletedMethod);
    }
    
    public static void RemoveDeletedMethod(Action<RiaSession, TimeRecordingInstanceSettings> deletedMethod)
    {
      TimeRecordingInstanceSettings.DeletedMethod = (Action<RiaSession, TimeRecordingInstanceSettings>)Delegate.Remove(TimeRecordingInstanceSettings.DeletedMethod, deletedMethod);
    }
    #region Name
    
    /// <summary>
    /// Gets or sets the Name property.
    /// </summary>
    /// <returns>The Name property.</returns>
    [DomainElementInstanceProperty]
    public string Name { get { return this.Instance.Name; } set { this.Instance.Name = value; } }
    #endregion
    
    #region StereoType
    
    /// <summary>
    /// Gets or sets the StereoType property.
    /// </summary>
    /// <returns>The StereoType property.</returns>
    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType { get { return this.Instance.StereoType; } set { this.Instance.StereoType = value; } }
    #endregion
    
    #region AllProperties
    /// <summary>
    /// Gets the a list of all <see cref="IProperty"/> descendants of this object.
    /// </summary>
    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties { get { return this.Instance.AllProperties; } }
    /// <summary>
    /// Forwards to the wrapped element, which owns the property list that AllProperties exposes.
    /// </summary>
    public void AddItemToAllProperties(IProperty item)
    {
      this.Instance.AddItemToAllProperties(item);
    }
    public void RemoveItemFromAllProperties(IProperty item)
    {
      this.Instance.RemoveItemFromAllProperties(item);
    }
    #endregion
    
    /// <summary>
    /// Initializes a new instance of the <see cref="TimeRecordingInstanceSettings"/> class.
    /// </summary>
    /// <param name="session">The session.</param>
    public TimeRecordingInstanceSettings(RiaSession session)
    {
      // A null session is rejected up front because the session is handed to every callback chain.
      if (session == null)
        throw new ArgumentNullException("session");
      this.RiaSession = session;
      
      // A brand-new element backs this wrapper, so Id and Version report whatever a fresh element
      // carries until it is saved.
      this.Instance = new IDomainElement();
      
      // Stamps the generic element with this wrapper's full type name, which appears only in this
      // constructor.
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.TimeRecordingInstanceSettings";
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="TimeRecordingInstanceSettings"/> class.
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="instance">The instance.</param>
    public TimeRecordingInstanceSettings(RiaSession session, IDomainElement instance)
    {
      // The session is checked before the instance, so if both are null the exception names
      // "session".
      if (session == null)
        throw new ArgumentNullException("session");
      this.RiaSession = session;
      
      if (instance == null)
        throw new ArgumentNullException("instance");
      // we must un-proxy the instance here
      this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }
    
    #region ViewUuid
    
    /// <summary>
    /// Gets or sets the ViewUuid property.
    /// </summary>
    /// <returns>The ViewUuid property.</returns>
    [DomainElementProperty]
    [RemovableEntityIdentifierReference(typeof(CustomizedViewType), false, true)]
    public string ViewUuid
    {
      get
      {
        var result = "";
        // The record is found by linear search on PropertyName, and if several records share the
        // name the first one wins.
        IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
        // A missing record and a record holding null both yield "", so this getter never returns
        // null.
        if (prop != null && prop.ValueAsString != null)
          result = prop.ValueAsString;
        return result;
      }
      set
      {
        IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
        // The first write creates and attaches the record and always raises the update and touch,
        // even when the value written is null or "".
        if (prop == null)
        {
          prop = new IDomainElementProperty();
          prop.PropertyName = "ViewUuid";
          prop.DomainElement = this.Instance;
          prop.ValueAsString = value;
          this.EntityUpdated("ViewUuid");
          this.Instance.Touch();
        }
        else if (prop.ValueAsString != value)
        {
          // Writing a value equal to the stored string does nothing: no update callbacks and no
          // touch.
          prop.ValueAsString = value;
          this.EntityUpdated("ViewUuid");
          this.Instance.Touch();
        }
      }
    }
    #endregion ViewUuid
    
    #region IntervalStartDate
    
    /// <summary>
    /// Gets or sets the IntervalStartDate property.
    /// </summary>
    /// <returns>The IntervalStartDate property.</returns>
    [DomainElementProperty]
    public System.Nullable<DateTime> IntervalStartDate
    {
      get
      {
        System.Nullable<DateTime> result = null;
        // Each get re-scans the element's records; nothing is cached on the wrapper.
        IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IntervalStartDate");
        // A missing record and a stored null both give null, so callers cannot tell "never set"
        // from "cleared".
        if (prop != null && prop.ValueAsDateTime != null)
          result = prop.ValueAsDateTime;
        return result;
      }
      set
      {
        IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IntervalStartDate");
        // Creating the record counts as a change even if the value is null, so the update handlers
        // see "IntervalStartDate".
        if (prop == null)
        {
          prop = new IDomainElementProperty();
          prop.PropertyName = "IntervalStartDate";
          prop.DomainElement = this.Instance;
          prop.ValueAsDateTime = value;
          this.EntityUpdated("IntervalStartDate");
          this.Instance.Touch();
        }
        else if (prop.ValueAsDateTime != value)
        {
          // Nullable comparison treats null and a date as different, so clearing a set date, or
          // setting a cleared one, raises the update and touch.
          prop.ValueAsDateTime = value;
          this.EntityUpdated("IntervalStartDate");
          this.Instance.Touch();
        }
      }
    }
    #endregion IntervalStartDate
    
    #region IntervalEndDate
    
    /// <summary>
    /// Gets or sets the IntervalEndDate property.
    /// </summary>
    /// <returns>The IntervalEndDate property.</returns>
    [DomainElementProperty]
    public System.Nullable<DateTime> IntervalEndDate
    {
      get
      {
        System.Nullable<DateTime> result = null;
        IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IntervalEndDate");
        // Same lookup rule as the start date: the first record named "IntervalEndDate" supplies
        // the value, or null.
        if (prop != null && prop.ValueAsDateTime != null)
          result = prop.ValueAsDateTime;
        return result;
      }
      set
      {
        IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IntervalEndDate");
        // Same create-or-change rule as the start date, keyed on "IntervalEndDate".
        if (prop == null)
        {
          prop = new IDomainElementProperty();
          prop.PropertyName = "IntervalEndDate";
          prop.DomainElement = this.Instance;
          prop.ValueAsDateTime = value;
          this.EntityUpdated("IntervalEndDate");
          this.Instance.Touch();
        }
        else if (prop.ValueAsDateTime != value)
        {
          prop.ValueAsDateTime = value;
          this.EntityUpdated("IntervalEndDate");
          this.Instance.Touch();
        }
      }
    }
    #endregion IntervalEndDate
    
    #region User
    /// <summary>
    /// Gets or sets the User.
    /// </summary>
    /// <returns>The User.</returns>
    [Subsets(typeof(IElement), "Owner")]
    public virtual User User
    {
      get
      {
        // Guards against a missing wrapped element by returning null instead of throwing.
        if (this.Instance == null)
          return null;
        // The owning user is read from the element's parent, so this reflects whatever parent the
        // element currently has.
        return this.Instance.GetParentAs<User>();
      }
      set
      {
        if (this.Instance == null)
          return;
        if (value == null)
        {
          // Null detaches the element from its parent.
          this.Instance.Parent = null;
          return;
        }
        // Reassigns the parent only when it differs by Equals. Unlike the stored properties, this
        // setter raises no update callbacks and does not touch the element.
        if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
        {
          this.Instance.Parent = value;
        }
      }
    }
    #endregion User
    
    #region FirstFullyVisibleGridDate
    
    /// <summary>
    /// Gets or sets the FirstFullyVisibleGridDate property.
    /// </summary>
    /// <returns>The FirstFullyVisibleGridDate property.</returns>
    [DomainElementProperty]
    public System.Nullable<DateTime> FirstFullyVisibleGridDate
    {
      get
      {
        System.Nullable<DateTime> result = null;
        // Same named-record lookup as the interval dates, keyed on "FirstFullyVisibleGridDate".
        IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FirstFullyVisibleGridDate");
        if (prop != null && prop.ValueAsDateTime != null)
          result = prop.ValueAsDateTime;
        return result;
      }
      set
      {
        IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FirstFullyVisibleGridDate");
        // First write creates the record and always notifies; later writes notify only when the
        // nullable date actually changes.
        if (prop == null)
        {
          prop = new IDomainElementProperty();
          prop.PropertyName = "FirstFullyVisibleGridDate";
          prop.DomainElement = this.Instance;
          prop.ValueAsDateTime = value;
          this.EntityUpdated("FirstFullyVisibleGridDate");
          this.Instance.Touch();
        }
        else if (prop.ValueAsDateTime != value)
        {
          prop.ValueAsDateTime = value;
          this.EntityUpdated("FirstFullyVisibleGridDate");
          this.Instance.Touch();
        }
      }
    }
    #endregion FirstFullyVisibleGridDate
    
    /// <summary>
    /// Shared chain of lifecycle handlers, separate from the saved and deleted chains.
    /// </summary>
    private static Action<RiaSession, TimeRecordingInstanceSettings> _entityLifecycleUpdatedMethod;
    
    public static Action<RiaSession, TimeRecordingInstanceSettings> EntityLifecycleUpdatedMethod { get { return TimeRecordingInstanceSettings._entityLifecycleUpdatedMethod; } private set { Interlocked.Exchange(ref TimeRecordingInstanceSettings._entityLifecycleUpdatedMethod, value); } }
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TimeRecordingInstanceSettings> entityLifecycleUpdatedMethod)
    {
      // Same combine rules as the other chains: appended in registration order, with duplicates
      // running repeatedly.
      TimeRecordingInstanceSettings.EntityLifecycleUpdatedMethod = (Action<RiaSession, TimeRecordingInstanceSettings>)Delegate.Combine(TimeRecordingInstanceSettings.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }
    
    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TimeRecordingInstanceSettings> entityLifecycleUpdatedMethod)
    {
      // Removing the last registered handler leaves null, which EntityLifecycleUpdated checks
      // before invoking.
      TimeRecordingInstanceSettings.EntityLifecycleUpdatedMethod = (Action<RiaSession, TimeRecordingInstanceSettings>)Delegate.Remove(TimeRecordingInstanceSettings.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }
    
    public override void EntityLifecycleUpdated()
    {
      // With no lifecycle handlers this does nothing; otherwise each runs in registration order.
      if (EntityLifecycleUpdatedMethod != null)
        EntityLifecycleUpdatedMethod(this.RiaSession, this);
    }

    /// <summary>
    /// Runs the same update chain as EntityUpdated, so handlers cannot tell which of the two entry
    /// points triggered them.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      if (UpdatedMethod != null)
        UpdatedMethod(this.RiaSession, this, propertyName);
    }
  }
}

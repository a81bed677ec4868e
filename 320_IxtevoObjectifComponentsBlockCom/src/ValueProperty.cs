/*
 * Presents a generic domain element as a value property of a block and links it to the elements
 * around it. BlockValueType is resolved through ReferencedElement and Block through Parent, each
 * wrapped only when the target's SubtypeName matches. InitialValueProperties are found by querying
 * the session for elements of that subtype that reference this one. DefaultValue and Description
 * are stored as named DomainElementProperties, created on first write, and a write that changes
 * them fires the update handlers and touches the element. Static delegate chains for validation,
 * update, save, delete and lifecycle events are shared by all instances and built up through the
 * Add/Remove methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers {
  [DomainEntityWrapper(typeof(IDomainElement))]
  [AllowedCopyMoveAction(CopyMoveAction.Move, false)]
  public class ValueProperty : AbstractDomainEntityWrapper {
    /// <summary>
    /// Keeps the result of EntityService.UnproxyEntity for this session rather than the element
    /// passed in.
    /// </summary>
    public ValueProperty(RiaSession session, IDomainElement instance) {
      if (session == null) {
        throw new ArgumentNullException("session");
      }

      if (instance == null) {
        throw new ArgumentNullException("instance");
      }

      RiaSession = session;
      Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }

    /// <summary>
    /// Starts a new, unsaved element. Its SubtypeName is what InitialValueProperty.ValueProperty
    /// compares against when resolving its owner.
    /// </summary>
    public ValueProperty(RiaSession session) {
      if (session == null) {
        throw new ArgumentNullException("session");
      }

      RiaSession = session;
      Instance = new IDomainElement();
      Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty";
    }

    protected RiaSession RiaSession {
      get;
      private set;
    }

    public IDomainElement Instance {
      get;
      private set;
    }

    public override object GetInstance()
    {
      return this.Instance;
    }

    public override bool IsEntityTransient {
      get {
        return Instance.IsEntityTransient;
      }
    }

    public override bool IsEntityPersistent {
      get {
        return Instance.IsEntityPersistent;
      }
    }

    public override bool IsEntityDeleted {
      get {
        return Instance.IsEntityDeleted;
      }
    }

    [DomainElementInstanceProperty]
    public long Id {
      get {
        return Instance != null
          ? Instance.Id
          : 0;
      }
    }

    [DomainElementInstanceProperty]
    public long Version {
      get {
        return Instance != null
          ? Instance.Version
          : 0;
      }
    }

    /// <summary>
    /// Joins handler messages in invocation order, adding a newline only after text has built up.
    /// Handlers returning "" and then "X" produce just "X".
    /// </summary>
    public override string Validate() {
      if (ValidationMethod != null) {
        var validationMessages = string.Empty;
        foreach (Func<RiaSession, ValueProperty, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ValueProperty, string>>()) {
          validationMessages += (string.IsNullOrEmpty(validationMessages) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
        }
        return validationMessages;
      }
      return string.Empty;
    }

    #region Get/Set events

    /// <summary>
    /// One chain per type, not per instance. It changes only through AddValidationMethod and
    /// RemoveValidationMethod.
    /// </summary>
    public static Func<RiaSession, ValueProperty, string> ValidationMethod {
      get {
        return _validationMethod;
      }
      private set {
        Interlocked.Exchange(ref _validationMethod, value);
      }
    }

    private static Func<RiaSession, ValueProperty, string> _validationMethod;

    #endregion

    [DomainElementInstanceProperty]
    public string Name {
      get {
        return Instance.Name;
      }
      set {
        Instance.Name = value;
      }
    }

    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType {
      get {
        return Instance.StereoType;
      }
      set {
        Instance.StereoType = value;
      }
    }

    [Subsets(typeof(IElement), "AllProperties")]
    public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties {
      get {
        return Instance.AllProperties;
      }
    }

    public void AddItemToAllProperties(IProperty item) {
      Instance.AddItemToAllProperties(item);
    }

    public void RemoveItemFromAllProperties(IProperty item) {
      Instance.RemoveItemFromAllProperties(item);
    }

    [Subsets(typeof(IElement), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
    public virtual BlockValueType BlockValueType {
      get {
        if (Instance == null)
        {
          return null;
        }
        // The type comes from ReferencedElement, not Parent. Any element not stamped as
        // BlockValueType yields null.
        IDomainElement referenced = Instance.GetReferencedElementAs<IDomainElement>();

        return referenced != null && referenced.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType"
            ? new BlockValueType(RiaSession, referenced)
            : null;
      }
      set {
        if (Instance == null)
        {
          return;
        }
        // Null clears the reference. A different target replaces it, and the same target leaves it
        // unchanged.
        if (value == null)
        {
          Instance.ReferencedElement = null;
        }
        else
        {
          if (Instance.ReferencedElement == null || Instance.ReferencedElement.Equals(value.Instance) == false)
          {
            Instance.ReferencedElement = value.Instance;
          }
        }
      }
    }

    [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    public virtual Block Block {
      get {
        if (Instance == null)
        {
          return null;
        }
        // Block occupies the same Parent slot that InitialValueProperty uses for its owner. A
        // parent of another subtype therefore reads here as null.
        IDomainElement subtype = Instance.GetParentAs<IDomainElement>();

        return subtype != null && subtype.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block"
            ? new Block(RiaSession, subtype)
            : null;
      }
      set {
        if (Instance == null)
        {
          return;
        }
        // Assigning a Block replaces any existing parent. Null removes the parent altogether.
        if (value == null)
        {
          Instance.Parent = null;
        }
        else
        {
          if (Instance.Parent == null || Instance.Parent.Equals(value.Instance) == false)
          {
            Instance.Parent = value.Instance;
          }
        }
      }
    }

    [DomainElementProperty]
    public string DefaultValue {
      get {
        // A missing property or a null stored value both read as "", so callers never get null
        // here.
        string result = "";
        IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultValue");
        if (property != null && property.ValueAsString != null) {
          result = property.ValueAsString;
        }
        return result;
      }
      set {
        // On the first write the property record is created and tied to Instance through
        // DomainElement. That path notifies and touches unconditionally, even when the value is
        // null or "".
        IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DefaultValue");
        if (property == null) {
          property = new IDomainElementProperty();
          property.PropertyName = "DefaultValue";
          property.DomainElement = Instance;
          property.ValueAsString = value;
          EntityUpdated("DefaultValue");
          Instance.Touch();
          return;
        }
        // Later writes notify and touch only when the string actually changes, so repeating the
        // current value triggers no handlers.
        if (property.ValueAsString != value) {
          property.ValueAsString = value;
          EntityUpdated("DefaultValue");
          Instance.Touch();
        }
      }
    }

    public virtual IList<InitialValueProperty> InitialValueProperties {
      get {
        // A new list and new wrappers are built on every read, so results are not cached and
        // wrapper identity differs between calls. When Instance is null the list is empty, not
        // null.
        IList<InitialValueProperty> result = new List<InitialValueProperty>();
        if (Instance == null) {
          return result;
        }
        // Asks the session for elements of the InitialValueProperty subtype that reference this
        // element, and wraps each one.
        foreach (IDomainElement element in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty", RiaSession)) {
          result.Add(new InitialValueProperty(RiaSession, element));
        }
        return result;
      }
    }

    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public string Description {
      get {
        string result = "";
        IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        // Read through ValueAsRtf. Missing or null content reads as "".
        if (property != null && property.ValueAsRtf != null) {
          result = property.ValueAsRtf;
        }
        return result;
      }
      set {
        IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        if (property == null) {
          property = new IDomainElementProperty();
          property.PropertyName = "Description";
          property.DomainElement = Instance;
          property.ValueAsRtf = value;
          EntityUpdated("Description");
          Instance.Touch();
          return;
        }
        if (property.ValueAsRtf != value) {
          property.ValueAsRtf = value;
          EntityUpdated("Description");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Forwards the property name to every registered update handler. With none registered it does
    /// nothing.
    /// </summary>
    public override void EntityUpdated(string propertyName) {
      if (UpdatedMethod != null) {
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }

    /// <summary>
    /// Shared by all instances. The chain is changed only through AddUpdatedMethod and
    /// RemoveUpdatedMethod.
    /// </summary>
    public static Action<RiaSession, ValueProperty, string> UpdatedMethod {
      get {
        return _updatedMethod;
      }
      private set {
        Interlocked.Exchange(ref _updatedMethod, value);
      }
    }

    private static Action<RiaSession, ValueProperty, string> _updatedMethod;

    /// <summary>
    /// Runs the delete handlers, or nothing when the chain is null.
    /// </summary>
    public override void EntityDeleted() {
      if (DeletedMethod != null) {
        DeletedMethod(RiaSession, this);
      }
    }

    public static Action<RiaSession, ValueProperty> DeletedMethod {
      get {
        return _deletedMethod;
      }
      private set {
        Interlocked.Exchange(ref _deletedMethod, value);
      }
    }

    private static Action<RiaSession, ValueProperty> _deletedMethod;

    /// <summary>
    /// Delegate.Combine appends the handler and also works when the chain is still null. Adding a
    /// handler twice makes it run twice.
    /// </summary>
    public static void AddValidationMethod(Func<RiaSession, ValueProperty, string> validationMethod) {
      ValidationMethod = (Func<RiaSession, ValueProperty, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Delegate.Remove drops the last matching entry. An unregistered handler leaves the chain as
    /// it is, and removing the only handler makes the chain null.
    /// </summary>
    public static void RemoveValidationMethod(Func<RiaSession, ValueProperty, string> validationMethod) {
      ValidationMethod = (Func<RiaSession, ValueProperty, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }

    public static void AddUpdatedMethod(Action<RiaSession, ValueProperty, string> updatedMethod) {
      UpdatedMethod = (Action<RiaSession, ValueProperty, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(Action<RiaSession, ValueProperty, string> updatedMethod) {
      UpdatedMethod = (Action<RiaSession, ValueProperty, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Runs the save handlers with this wrapper and its session, or nothing if none are registered.
    /// </summary>
    public override void EntitySaved() {
      if (SavedMethod != null) {
        SavedMethod(RiaSession, this);
      }
    }

    public static Action<RiaSession, ValueProperty> SavedMethod {
      get {
        return _savedMethod;
      }
      private set {
        Interlocked.Exchange(ref _savedMethod, value);
      }
    }

    private static Action<RiaSession, ValueProperty> _savedMethod;

    public static void AddSavedMethod(Action<RiaSession, ValueProperty> savedMethod) {
      SavedMethod = (Action<RiaSession, ValueProperty>)Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(Action<RiaSession, ValueProperty> savedMethod) {
      SavedMethod = (Action<RiaSession, ValueProperty>)Delegate.Remove(SavedMethod, savedMethod);
    }

    public static void AddDeletedMethod(Action<RiaSession, ValueProperty> deletedMethod) {
      DeletedMethod = (Action<RiaSession, ValueProperty>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    public static void RemoveDeletedMethod(Action<RiaSession, ValueProperty> deletedMethod) {
      DeletedMethod = (Action<RiaSession, ValueProperty>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Handlers for lifecycle changes, shared by every instance and raised through
    /// EntityLifecycleUpdated.
    /// </summary>
    public static Action<RiaSession, ValueProperty> EntityLifecycleUpdatedMethod {
      get {
        return _entityLifecycleUpdatedMethod;
      }
      private set {
        Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
      }
    }

    private static Action<RiaSession, ValueProperty> _entityLifecycleUpdatedMethod;

    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ValueProperty> entityLifecycleUpdatedMethod) {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, ValueProperty>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ValueProperty> entityLifecycleUpdatedMethod) {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, ValueProperty>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    public override void EntityLifecycleUpdated() {
      if (EntityLifecycleUpdatedMethod != null) {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }

    /// <summary>
    /// Has the same effect as EntityUpdated, using the null-conditional call instead of an explicit
    /// check.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName) {
      UpdatedMethod?.Invoke(RiaSession, this, propertyName);
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public string DescriptionAsPlainText {
      get {
        // Reads the same "Description" property as the RTF accessor, converted to plain text.
        // Unlike the other accessors, it returns null when Instance is null.
        IDomainElement instance = Instance;
        return instance != null
          ? instance.GetDomainPropertyValueAsPlainText("Description")
          : null;
      }
    }

  }
}

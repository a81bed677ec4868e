/*
 * Defines a persisted view-type entity that carries view identifiers, filter text, several large
 * settings payloads and an icon, together with its links to an owner, a context element and two
 * stereotypes. Several read-only lists are rebuilt on every read by filtering the inherited
 * OwnedElements or Servers collections by element type. Path and attribute children are kept in
 * private lists that are filled only through the internal add and remove methods. Lazy-loaded
 * references are turned into real objects before they are handed out. Static delegate chains,
 * shared by every instance, let outside code hook in at validate, save, delete and property-update
 * time.
 */
using System;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaEntityAttributes;
#pragma warning disable 1591,0108
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
/// <summary>Description of CustomizedViewType.</summary>
[SemanticEntityName("CustomizedViewType")]
[AllowedCopyMoveAction(CopyMoveAction.Link, false)]
public class CustomizedViewType : IElement
{
  private System.Guid _viewUuid;
  private System.Guid _customizedViewUuid;
  private string _filter;
  /// <summary>
  /// Gets or sets CustomizedViewType.ViewUuid
  /// </summary>
  public virtual System.Guid ViewUuid { get { return _viewUuid; } set { _viewUuid = value; } }
  
  /// <summary>
  /// Gets or sets CustomizedViewType.CustomizedViewUuid
  /// </summary>
  public virtual System.Guid CustomizedViewUuid { get { return _customizedViewUuid; } set { _customizedViewUuid = value; } }
  
  /// <summary>
  /// Gets or sets CustomizedViewType.Filter
  /// </summary>
  [LargeTextFormat("Undefined")]
  public virtual string Filter { get { return _filter; } set { _filter = value; } }
  
  /// <summary>
  /// Gets CustomizedViewType.ExtendedCustomizedViewTypes
  /// </summary>
  [Subsets(typeof(IElement),"OwnedElements")]
  public virtual ReadOnlyCollection<CustomizedViewTypeExtension> ExtendedCustomizedViewTypes { get {
      // The getter builds a new list on each call, so the returned collection is a snapshot: later
      // changes to OwnedElements are not reflected in a collection already handed out.
      IList<CustomizedViewTypeExtension> values = new List<CustomizedViewTypeExtension>();
      // When OwnedElements is null, the loop is skipped and an empty read-only collection is
      // returned, never null.
      if (OwnedElements != null)
      {
        foreach (IElement nameElement in OwnedElements)
        {
          // The 'as' cast acts as a type filter: owned elements of any other type become null and
          // are left out.
          CustomizedViewTypeExtension subsettingItem = nameElement as CustomizedViewTypeExtension;
          if (subsettingItem != null)
          {
            values.Add(subsettingItem);
            continue;
          }
        }
      }
      // The wrapper sits over the private copy, so callers cannot add to it or change
      // OwnedElements through it.
      return new ReadOnlyCollection<CustomizedViewTypeExtension>(values);
    }
  }
  
  /// <summary>
  /// Gets CustomizedViewType.ChildCustomizedViewTypeCompositions
  /// </summary>
  [Subsets(typeof(IElement),"OwnedElements")]
  public virtual ReadOnlyCollection<CustomizedViewTypeComposition> ChildCustomizedViewTypeCompositions { get {
      // Uses the same filter-and-snapshot pattern as ExtendedCustomizedViewTypes, but keeps only
      // CustomizedViewTypeComposition elements.
      IList<CustomizedViewTypeComposition> values = new List<CustomizedViewTypeComposition>();
      if (OwnedElements != null)
      {
        foreach (IElement nameElement in OwnedElements)
        {
          CustomizedViewTypeComposition subsettingItem = nameElement as CustomizedViewTypeComposition;
          if (subsettingItem != null)
          {
            values.Add(subsettingItem);
            continue;
          }
        }
      }
      return new ReadOnlyCollection<CustomizedViewTypeComposition>(values);
    }
  }
  
  /// <summary>
  /// Backing list for the path children, starting empty so Count is always valid. It is changed
  /// only by InternalAddItemToCustomizedViewTypePaths and
  /// InternalRemoveItemFromCustomizedViewTypePaths.
  /// </summary>
  private IList<CustomizedViewTypePath> _customizedViewTypePaths = new List<CustomizedViewTypePath>();
  /// <summary>
  /// Gets CustomizedViewType.CustomizedViewTypePaths
  /// </summary>
  public virtual ReadOnlyCollection<CustomizedViewTypePath> CustomizedViewTypePaths
  {
    get
    {
      // Copies the backing list item by item so each NHibernate proxy can be swapped for its
      // loaded implementation. Callers then always receive real CustomizedViewTypePath objects
      // rather than proxies.
      IList<CustomizedViewTypePath> values = new List<CustomizedViewTypePath>();
      for (int itemIndex = 0; itemIndex < _customizedViewTypePaths.Count; itemIndex++)
      {
        CustomizedViewTypePath item = _customizedViewTypePaths[itemIndex];
        NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
        if (proxy != null)
        {
          NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
          // An uninitialized proxy is loaded first, because GetImplementation needs the underlying
          // object to be present.
          if (initializer.IsUninitialized)
          {
            initializer.Initialize();
          }
          // The unwrapped object replaces the proxy in the copy only; the backing list keeps the
          // proxy.
          item = (CustomizedViewTypePath)initializer.GetImplementation();
        }
        values.Add(item);
      }
      return new ReadOnlyCollection<CustomizedViewTypePath>(values);
    }
  }

  /// <summary>
  /// Backing list for attribute children, handled exactly like _customizedViewTypePaths: changed
  /// only through the internal add and remove methods, and unwrapped from proxies on read.
  /// </summary>
  private IList<CustomizedViewAttribute> _customizedViewAttributes = new List<CustomizedViewAttribute>();
  /// <summary>
  /// Gets CustomizedViewType.CustomizedViewAttributes
  /// </summary>
  public virtual ReadOnlyCollection<CustomizedViewAttribute> CustomizedViewAttributes
  {
    get
    {
      IList<CustomizedViewAttribute> values = new List<CustomizedViewAttribute>();
      for (int itemIndex = 0; itemIndex < _customizedViewAttributes.Count; itemIndex++)
      {
        CustomizedViewAttribute item = _customizedViewAttributes[itemIndex];
        NHibernate.Proxy.INHibernateProxy proxy = item as NHibernate.Proxy.INHibernateProxy;
        if (proxy != null)
        {
          NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
          if (initializer.IsUninitialized)
          {
            initializer.Initialize();
          }
          item = (CustomizedViewAttribute)initializer.GetImplementation();
        }
        values.Add(item);
      }
      return new ReadOnlyCollection<CustomizedViewAttribute>(values);
    }
  }

  /// <summary>
  /// Static, so one handler chain is shared by every CustomizedViewType in the process. The
  /// property setter swaps the reference with Interlocked.Exchange.
  /// </summary>
  private static Func<CustomizedViewType, NHibernate.ISession, string> _validationMethod;
  /// <summary>ValidationMethod static handlers/methods</summary>
  /// <remarks>These handlers are called before the entity is going to be validated.</remarks>
  public static Func<CustomizedViewType, NHibernate.ISession, string> ValidationMethod { get { return _validationMethod; } private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); } }
  
  /// <summary>Add a ValidationMethod static handler</summary>
  public static void AddValidationMethod(Func<CustomizedViewType, NHibernate.ISession, string> validationMethod)
  {
    // Delegate.Combine with a null chain returns just the new handler, so the first registration
    // needs no special case. Adding the same handler twice makes it run twice.
    ValidationMethod = (Func<CustomizedViewType, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
  }
  
  /// <summary>Remove a ValidationMethod static handler</summary>
  public static void RemoveValidationMethod(Func<CustomizedViewType, NHibernate.ISession, string> validationMethod)
  {
    // Delegate.Remove drops the last matching entry from the chain; when the last handler is
    // removed, the chain becomes null, and Validate then skips the handler step.
    ValidationMethod = (Func<CustomizedViewType, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
  }
  

  /// <summary>Loaded method</summary>
  protected override void OnLoad()
  {
    base.OnLoad();
    
  }
  

  /// <summary>Save method</summary>
  protected override void OnSave()
  {
    base.OnSave();
    // Handlers run only after base.OnSave has finished, and they receive the entity's current
    // session.
    if (SavedMethod != null)
    {
      SavedMethod(base._session, this);
    }
  }
  
  /// <summary>Update method</summary>
  protected override void OnUpdate()
  {
    base.OnUpdate();
  }
  
  /// <summary>Deleted method</summary>
  protected override void OnDelete()
  {
    // Delete handlers run first, while ContextElement and both stereotype references are still
    // set, so handlers can read them. The references are then cleared before base.OnDelete runs.
    if (DeletedMethod != null)
    {
      DeletedMethod(base._session, this);
    }
    // <proxies>
    this.ContextElement = null;
    this.SourceContextElementStereoType = null;
    this.TargetContextElementStereoType = null;
    // </proxies>
    base.OnDelete();
  }

  /// <summary>
  /// Validate entity. If the entity cannot be validated, a ValidationFailure-Exception will be thrown
  /// </summary>
  public override void Validate()
  {
    // Base validation runs first; if it throws, the registered handlers are never called.
    base.Validate();
    if (ValidationMethod != null)
    {
      string returnValue = string.Empty;
      // GetInvocationList lets each handler be called on its own, so every handler's text is
      // collected; invoking the chain directly would return only the last handler's result.
      foreach (Func<CustomizedViewType, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<Func<CustomizedViewType, NHibernate.ISession, string>>())
      {
        // Messages are joined with a newline, with no leading separator. For example, handlers
        // returning "A" and then "B" give "A", followed by a newline, followed by "B".
        returnValue += (string.IsNullOrEmpty(returnValue) ? "" : System.Environment.NewLine) + item(this, base._session);
      }
      // Any non-empty combined text fails validation with a ValidationFailure. If every handler
      // returns null or an empty string, the entity passes.
      if (!string.IsNullOrEmpty(returnValue))
      {
        throw new NHibernate.Classic.ValidationFailure(returnValue);
      }
    }
  }
  /// <summary>
  /// Gets or sets CustomizedViewType.ParentAsPackage
  /// </summary>
  [Subsets(typeof(IElement), "Owner")]
  public virtual IPackage ParentAsPackage
  {
    get
    {
      // The parent properties below all read the same owner reference and differ only in the type
      // they ask for.
      IElement owner = InternalGetOwner();
      // A proxied owner is reloaded by Id as IPackage through the session and then unproxied, so
      // the type test below checks the real object, not the proxy class.
      if (owner is NHibernate.Proxy.INHibernateProxy
          && _session != null)
      {
        // Get returns null when no IPackage with this Id exists, and the unproxy step is then
        // skipped.
        owner = _session.Get<IPackage>(owner.Id);
        if (owner != null)
        {
          owner = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
        }
      }
      // Returns null when the owner is of another type, for example a Pattern, so at most one of
      // the ParentAs properties is non-null for a given owner.
      return owner as IPackage;
    }
    set
    {
      // Owner is assigned only when it differs from the value. Setting this property replaces the
      // owner whatever kind it was, which also changes the results of the other ParentAs
      // properties.
      if (this.Owner == null || 
          !this.Owner.Equals(value))
      {
        this.Owner = value;
      }
    }
  }
  
  /// <summary>
  /// Adds an item to CustomizedViewType.CustomizedViewTypePaths
  /// </summary>
  public virtual void AddItemToCustomizedViewTypePaths(CustomizedViewTypePath item)
  {
    // Only the item's back-reference is set here; the private list is changed only by
    // InternalAddItemToCustomizedViewTypePaths. A null item throws NullReferenceException.
    if (item.CustomizedViewType != this)
    {
      item.CustomizedViewType = this;
    }
  }
  
  /// <summary>
  /// Internal method used by nhibernate. Only use the public AddItemToCustomizedViewTypePaths() method.
  /// </summary>
  protected internal virtual void InternalAddItemToCustomizedViewTypePaths(CustomizedViewTypePath item)
  {
    // Adds without a duplicate check, so calling it twice with one item lists that item twice.
    this._customizedViewTypePaths.Add(item);
  }

  /// <summary>
  /// Removes an item from CustomizedViewType.CustomizedViewTypePaths
  /// </summary>
  public virtual void RemoveItemFromCustomizedViewTypePaths(CustomizedViewTypePath item)
  {
    // Once this entity is deleted, removal does nothing, so its list stays as it was.
    if (IsEntityDeleted) return;
    // A deleted item is taken out of the list directly, and its back-reference is left untouched.
    if (item.IsEntityDeleted)
    {
      InternalRemoveItemFromCustomizedViewTypePaths(item);
      return;
    }

    // The back-reference is cleared only when it points to this entity, so an item already moved
    // to another view type is not affected.
    if (item.CustomizedViewType == this)
    {
      item.CustomizedViewType = null;
    }
  }

  /// <summary>
  /// Internal method used by nhibernate. Only use the public RemoveItemFromCustomizedViewTypePaths() method.
  /// </summary>
  protected internal virtual void InternalRemoveItemFromCustomizedViewTypePaths(CustomizedViewTypePath item)
  {
    // This guard matches the early return in RemoveItemFromCustomizedViewTypePaths: a deleted
    // owner keeps its list.
    if (!IsEntityDeleted) this._customizedViewTypePaths.Remove(item);
  }

  /// <summary>
  /// Adds an item to CustomizedViewType.CustomizedViewAttributes
  /// </summary>
  public virtual void AddItemToCustomizedViewAttributes(CustomizedViewAttribute item)
  {
    // Sets only the item's back-reference, in the same way as AddItemToCustomizedViewTypePaths.
    if (item.CustomizedViewType != this)
    {
      item.CustomizedViewType = this;
    }
  }
  
  /// <summary>
  /// Internal method used by nhibernate. Only use the public AddItemToCustomizedViewAttributes() method.
  /// </summary>
  protected internal virtual void InternalAddItemToCustomizedViewAttributes(CustomizedViewAttribute item)
  {
    // Appends with no duplicate check.
    this._customizedViewAttributes.Add(item);
  }

  /// <summary>
  /// Removes an item from CustomizedViewType.CustomizedViewAttributes
  /// </summary>
  public virtual void RemoveItemFromCustomizedViewAttributes(CustomizedViewAttribute item)
  {
    // The same three cases as RemoveItemFromCustomizedViewTypePaths: a deleted owner does nothing,
    // a deleted item is removed from the list, otherwise the back-reference is cleared if it
    // points here.
    if (IsEntityDeleted) return;
    if (item.IsEntityDeleted)
    {
      InternalRemoveItemFromCustomizedViewAttributes(item);
      return;
    }

    if (item.CustomizedViewType == this)
    {
      item.CustomizedViewType = null;
    }
  }


  /// <summary>
  /// Gets or sets CustomizedViewType.ParentAsCustomizedViewTypeComposition
  /// </summary>
  [Subsets(typeof(IElement), "Owner")]
  public virtual CustomizedViewTypeComposition ParentAsCustomizedViewTypeComposition
  {
    get
    {
      // Resolves the owner in the same way as ParentAsPackage, but as a
      // CustomizedViewTypeComposition.
      IElement owner = InternalGetOwner();
      if (owner is NHibernate.Proxy.INHibernateProxy
          && _session != null)
      {
        owner = _session.Get<CustomizedViewTypeComposition>(owner.Id);
        if (owner != null)
        {
          owner = (CustomizedViewTypeComposition)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
        }
      }
      return owner as CustomizedViewTypeComposition;
    }
    set
    {
      if (this.Owner == null || 
          !this.Owner.Equals(value))
      {
        this.Owner = value;
      }
    }
  }

  /// <summary>
  /// Internal method used by nhibernate. Only use the public RemoveItemFromCustomizedViewAttributes() method.
  /// </summary>
  protected internal virtual void InternalRemoveItemFromCustomizedViewAttributes(CustomizedViewAttribute item)
  {
    // A deleted owner keeps its attribute list unchanged.
    if (!IsEntityDeleted) this._customizedViewAttributes.Remove(item);
  }

  /// <summary>
  /// Gets or sets CustomizedViewType.ParentAsCustomizedViewTypeExtension
  /// </summary>
  [Subsets(typeof(IElement), "Owner")]
  public virtual CustomizedViewTypeExtension ParentAsCustomizedViewTypeExtension
  {
    get
    {
      // Resolves the owner in the same way as ParentAsPackage, but as a
      // CustomizedViewTypeExtension.
      IElement owner = InternalGetOwner();
      if (owner is NHibernate.Proxy.INHibernateProxy
          && _session != null)
      {
        owner = _session.Get<CustomizedViewTypeExtension>(owner.Id);
        if (owner != null)
        {
          owner = (CustomizedViewTypeExtension)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
        }
      }
      return owner as CustomizedViewTypeExtension;
    }
    set
    {
      if (this.Owner == null || 
          !this.Owner.Equals(value))
      {
        this.Owner = value;
      }
    }
  }
  /// <summary>
  /// Holds either a real element or an NHibernate proxy. OnDelete clears it after the delete
  /// handlers have run.
  /// </summary>
  private IElement _contextElement;
  /// <summary>
  /// Gets or sets CustomizedViewType.ContextElement
  /// </summary>
  public virtual IElement ContextElement
  {
    get
    {
      // A proxy is loaded if needed and its implementation is returned, so callers never receive
      // the proxy. The field itself keeps the proxy.
      NHibernate.Proxy.INHibernateProxy proxy = _contextElement as NHibernate.Proxy.INHibernateProxy;
      if (proxy != null)
      {
        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
        if (initializer.IsUninitialized)
        {
          initializer.Initialize();
        }
        return (IElement)initializer.GetImplementation();
      }
      return _contextElement;
    }
    set
    {
      // The assignment is skipped when the same reference is already stored; no handlers are
      // raised either way.
      if (_contextElement != value)
      {
        _contextElement = value;
      }
    }
  }
  
  /// <summary>
  /// Get ContextElement as particular type
  /// </summary>
  public virtual T GetContextElementAs<T>()
  {
    // Reads the field directly rather than through ContextElement, so the lazy proxy is not forced
    // to load before the session lookup.
    IElement state = _contextElement;
    object returnValue = state;
    // With a proxy and a live session, the element is fetched by Id as T and unproxied. Without a
    // session, the proxy object itself goes on to the type test.
    if (state is NHibernate.Proxy.INHibernateProxy
          && _session != null)
    {
      // Get returns null when no T with that Id exists, which leads to default(T) below.
      returnValue = _session.Get<T>(state.Id);
      if (returnValue != null)
      {
        returnValue = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(returnValue);
      }
    }
    // When the element is not a T, default(T) is returned instead of throwing. For example, asking
    // for Pattern when the context element is an IPackage gives null.
    if (returnValue is T)
    {
      return (T)returnValue;
    }
    return default(T);    
  }  
  /// <summary>
  /// The setters of WorkloadUnit, TimeUnit, AdditionalSettings, ContextMenuConfiguration and Icon
  /// store the value and then call InvokeUpdatedMethods with the property name, even when the new
  /// value equals the old one.
  /// </summary>
  private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit _workloadUnit;
  /// <summary>
  /// Gets or sets CustomizedViewType.WorkloadUnit
  /// </summary>
  public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit WorkloadUnit { get { return _workloadUnit; } set { _workloadUnit = value; InvokeUpdatedMethods("WorkloadUnit"); } }
  
  private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit _timeUnit;
  /// <summary>
  /// Gets or sets CustomizedViewType.TimeUnit
  /// </summary>
  public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit TimeUnit { get { return _timeUnit; } set { _timeUnit = value; InvokeUpdatedMethods("TimeUnit"); } }
  
  /// <summary>
  /// Static chain shared by all instances. OnDelete calls it with the session before the references
  /// are cleared.
  /// </summary>
  private static Action<NHibernate.ISession, CustomizedViewType> _deletedMethod;
  /// <summary>DeletedMethod static handlers/methods</summary>
  /// <remarks>These handlers are called just before the entity is removed from (deleted in) the database.</remarks>
  public static Action<NHibernate.ISession, CustomizedViewType> DeletedMethod { get { return _deletedMethod; } private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); } }
  
  /// <summary>Add a DeletedMethod static handler</summary>
  public static void AddDeletedMethod(Action<NHibernate.ISession, CustomizedViewType> deletedMethod)
  {
    DeletedMethod = (Action<NHibernate.ISession, CustomizedViewType>)Delegate.Combine(DeletedMethod, deletedMethod);
  }
  
  /// <summary>
  /// Gets CustomizedViewType.ChildContextElements
  /// </summary>
  [Subsets(typeof(IElement),"OwnedElements")]
  public virtual ReadOnlyCollection<CustomizedViewTypeContext> ChildContextElements { get {
      // Same filter-and-snapshot pattern, keeping CustomizedViewTypeContext elements from
      // OwnedElements.
      IList<CustomizedViewTypeContext> values = new List<CustomizedViewTypeContext>();
      if (OwnedElements != null)
      {
        foreach (IElement nameElement in OwnedElements)
        {
          // ChildContextElements and ContextElements can both hold CustomizedViewTypeContext
          // items, but they read different sources: owned elements here, Servers relationships
          // below.
          CustomizedViewTypeContext subsettingItem = nameElement as CustomizedViewTypeContext;
          if (subsettingItem != null)
          {
            values.Add(subsettingItem);
            continue;
          }
        }
      }
      return new ReadOnlyCollection<CustomizedViewTypeContext>(values);
    }
  }
  
  /// <summary>Remove a DeletedMethod static handler</summary>
  public static void RemoveDeletedMethod(Action<NHibernate.ISession, CustomizedViewType> deletedMethod)
  {
    DeletedMethod = (Action<NHibernate.ISession, CustomizedViewType>)Delegate.Remove(DeletedMethod, deletedMethod);
  }
  
  /// <summary>
  /// Static chain that InvokeUpdatedMethods calls with the session, the entity and the changed
  /// property's name.
  /// </summary>
  private static Action<NHibernate.ISession, CustomizedViewType, string> _updatedMethod;
  /// <summary>UpdatedMethod static handlers/methods</summary>
  /// <remarks>These handlers are called every time an update is done to specified properties of entity CustomizedViewType.</remarks>
  public static Action<NHibernate.ISession, CustomizedViewType, string> UpdatedMethod { get { return _updatedMethod; } private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); } }
  
  /// <summary>
  /// Gets CustomizedViewType.ContextElements
  /// </summary>
  [Subsets(typeof(IElement),"Servers")]
  public virtual ReadOnlyCollection<CustomizedViewTypeContext> ContextElements { get {
      // Filters the inherited Servers dependency relationships, keeping only
      // CustomizedViewTypeContext instances. A null Servers gives an empty collection.
      IList<CustomizedViewTypeContext> values = new List<CustomizedViewTypeContext>();
      if (Servers != null)
      {
        foreach (IDependsRelationship nameElement in Servers)
        {
          CustomizedViewTypeContext subsettingItem = nameElement as CustomizedViewTypeContext;
          if (subsettingItem != null)
          {
            values.Add(subsettingItem);
            continue;
          }
        }
      }
      return new ReadOnlyCollection<CustomizedViewTypeContext>(values);
    }
  }
  
  /// <summary>Add a UpdatedMethod static handler</summary>
  public static void AddUpdatedMethod(Action<NHibernate.ISession, CustomizedViewType, string> updatedMethod)
  {
    UpdatedMethod = (Action<NHibernate.ISession, CustomizedViewType, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
  }
  
  /// <summary>
  /// Settings text; the setter reports a change under the name "AdditionalSettings".
  /// </summary>
  private string _additionalSettings;
  /// <summary>
  /// Gets or sets CustomizedViewType.AdditionalSettings
  /// </summary>
  [LargeTextFormat("XML")]
  public virtual string AdditionalSettings { get { return _additionalSettings; } set { _additionalSettings = value; InvokeUpdatedMethods("AdditionalSettings"); } }
  
  /// <summary>Remove a UpdatedMethod static handler</summary>
  public static void RemoveUpdatedMethod(Action<NHibernate.ISession, CustomizedViewType, string> updatedMethod)
  {
    UpdatedMethod = (Action<NHibernate.ISession, CustomizedViewType, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
  }
  
  /// <summary>
  /// Static chain called by OnSave after base.OnSave has completed.
  /// </summary>
  private static Action<NHibernate.ISession, CustomizedViewType> _savedMethod;
  /// <summary>SavedMethod static handlers/methods</summary>
  /// <remarks>These handlers are called just after the entity has been saved in the database.</remarks>
  public static Action<NHibernate.ISession, CustomizedViewType> SavedMethod { get { return _savedMethod; } private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); } }
  
  /// <summary>
  /// Configuration text marked with QueryAccessRestrictionKind.NoAccess. Its setter reports
  /// "ContextMenuConfiguration".
  /// </summary>
  private string _contextMenuConfiguration;
  /// <summary>
  /// Gets or sets CustomizedViewType.ContextMenuConfiguration
  /// </summary>
  [LargeTextFormat("XML")]
  [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
  public virtual string ContextMenuConfiguration { get { return _contextMenuConfiguration; } set { _contextMenuConfiguration = value; InvokeUpdatedMethods("ContextMenuConfiguration"); } }
  
  /// <summary>
  /// The setter stores the array reference it is given and reports "Icon". Changing the array's
  /// contents afterwards does not raise an update.
  /// </summary>
  private byte[] _icon;
  /// <summary>
  /// Gets or sets CustomizedViewType.Icon
  /// </summary>
  [ByteArrayFormat("Icon")]
  public virtual byte[] Icon { get { return _icon; } set { _icon = value; InvokeUpdatedMethods("Icon"); } }
  
  /// <summary>Add a SavedMethod static handler</summary>
  public static void AddSavedMethod(Action<NHibernate.ISession, CustomizedViewType> savedMethod)
  {
    SavedMethod = (Action<NHibernate.ISession, CustomizedViewType>)Delegate.Combine(SavedMethod, savedMethod);
  }
  
  /// <summary>
  /// Gets or sets CustomizedViewType.ParentAsPattern
  /// </summary>
  [Subsets(typeof(IElement), "Owner")]
  public virtual Pattern ParentAsPattern
  {
    get
    {
      // Resolves the owner in the same way as ParentAsPackage, but as a Pattern.
      IElement owner = InternalGetOwner();
      if (owner is NHibernate.Proxy.INHibernateProxy
          && _session != null)
      {
        owner = _session.Get<Pattern>(owner.Id);
        if (owner != null)
        {
          owner = (Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
        }
      }
      return owner as Pattern;
    }
    set
    {
      if (this.Owner == null || 
          !this.Owner.Equals(value))
      {
        this.Owner = value;
      }
    }
  }
  
  /// <summary>Remove a SavedMethod static handler</summary>
  public static void RemoveSavedMethod(Action<NHibernate.ISession, CustomizedViewType> savedMethod)
  {
    SavedMethod = (Action<NHibernate.ISession, CustomizedViewType>)Delegate.Remove(SavedMethod, savedMethod);
  }
  
  /// <summary>
  /// Invoke methods which are listed as update methods for the specified property name.
  /// </summary>
  /// <param name="propertyName">property name</param>
  public override void InvokeUpdatedMethods(string propertyName)
  {
    // Handlers for this type run before the base class's update handling. They get the raw
    // property name, so one handler can serve every property.
    if (UpdatedMethod != null)
    {
      UpdatedMethod(base._session, this, propertyName);
    }
    // Base handling always runs, with or without registered handlers.
    base.InvokeUpdatedMethods(propertyName);
  }
  
  /// <summary>
  /// Handled the same way as _contextElement: the getter unwraps proxies, the setter skips
  /// identical references, and OnDelete clears the field.
  /// </summary>
  private IStereoType _sourceContextElementStereoType;
  /// <summary>
  /// Gets or sets CustomizedViewType.SourceContextElementStereoType
  /// </summary>
  public virtual IStereoType SourceContextElementStereoType
  {
    get
    {
      NHibernate.Proxy.INHibernateProxy proxy = _sourceContextElementStereoType as NHibernate.Proxy.INHibernateProxy;
      if (proxy != null)
      {
        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
        if (initializer.IsUninitialized)
        {
          initializer.Initialize();
        }
        return (IStereoType)initializer.GetImplementation();
      }
      return _sourceContextElementStereoType;
    }
    set
    {
      if (_sourceContextElementStereoType != value)
      {
        _sourceContextElementStereoType = value;
      }
    }
  }
  /// <summary>
  /// Same proxy and set behaviour as _sourceContextElementStereoType, and also cleared in OnDelete.
  /// </summary>
  private IStereoType _targetContextElementStereoType;
  /// <summary>
  /// Gets or sets CustomizedViewType.TargetContextElementStereoType
  /// </summary>
  public virtual IStereoType TargetContextElementStereoType
  {
    get
    {
      NHibernate.Proxy.INHibernateProxy proxy = _targetContextElementStereoType as NHibernate.Proxy.INHibernateProxy;
      if (proxy != null)
      {
        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
        if (initializer.IsUninitialized)
        {
          initializer.Initialize();
        }
        return (IStereoType)initializer.GetImplementation();
      }
      return _targetContextElementStereoType;
    }
    set
    {
      if (_targetContextElementStereoType != value)
      {
        _targetContextElementStereoType = value;
      }
    }
  }

}
}

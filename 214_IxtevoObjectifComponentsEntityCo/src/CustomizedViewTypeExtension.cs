/*
 * Defines a persisted extension element that holds two identifiers and links to two
 * CustomizedViewType entities. One link is the view type that owns this extension; the other is
 * the single view type this extension owns. Both links are worked out from the inherited owner and
 * owned-element relations rather than kept in fields of their own. Static delegate chains, shared
 * by all instances, run at validate, save, delete and property-update time, in the same order as
 * in CustomizedViewType.
 */
using System;
using System.Linq;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaEntityAttributes;
#pragma warning disable 1591,0108
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
/// <summary>Description of CustomizedViewTypeExtension.</summary>
[SemanticEntityName("CustomizedViewTypeExtension")]
public class CustomizedViewTypeExtension : IElement
{
  /// <summary>
  /// Plain identifier values with no change notification: unlike the hooked properties of
  /// CustomizedViewType, their setters do not call InvokeUpdatedMethods.
  /// </summary>
  private System.Guid _extensionUuid;
  private System.Guid _customizedExtensionUuid;
  /// <summary>
  /// Gets or sets CustomizedViewTypeExtension.ExtensionUuid
  /// </summary>
  public virtual System.Guid ExtensionUuid { get { return _extensionUuid; } set { _extensionUuid = value; } }
  
  /// <summary>
  /// Gets or sets CustomizedViewTypeExtension.CustomizedExtensionUuid
  /// </summary>
  public virtual System.Guid CustomizedExtensionUuid { get { return _customizedExtensionUuid; } set { _customizedExtensionUuid = value; } }
  
  /// <summary>
  /// Static, so one handler chain serves every extension in the process. The setter swaps the
  /// reference with Interlocked.Exchange.
  /// </summary>
  private static Func<CustomizedViewTypeExtension, NHibernate.ISession, string> _validationMethod;
  /// <summary>ValidationMethod static handlers/methods</summary>
  /// <remarks>These handlers are called before the entity is going to be validated.</remarks>
  public static Func<CustomizedViewTypeExtension, NHibernate.ISession, string> ValidationMethod { get { return _validationMethod; } private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); } }
  

  /// <summary>
  /// Gets or sets CustomizedViewTypeExtension.ExtendingCustomizedViewType
  /// </summary>
  [Subsets(typeof(IElement), "Owner")]
  public virtual CustomizedViewType ExtendingCustomizedViewType
  {
    get
    {
      // A proxied owner is reloaded by Id through the session and unproxied before the type test.
      // An owner that is not a CustomizedViewType gives null.
      IElement owner = InternalGetOwner();
      if (owner is NHibernate.Proxy.INHibernateProxy
          && _session != null)
      {
        owner = _session.Get<CustomizedViewType>(owner.Id);
        if (owner != null)
        {
          owner = (CustomizedViewType)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
        }
      }
      return owner as CustomizedViewType;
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
  /// Invoke methods which are listed as update methods for the specified property name.
  /// </summary>
  /// <param name="propertyName">property name</param>
  public override void InvokeUpdatedMethods(string propertyName)
  {
    // Handlers for this type run first, then the base class's update handling, always in that
    // order.
    if (UpdatedMethod != null)
    {
      UpdatedMethod(base._session, this, propertyName);
    }
    base.InvokeUpdatedMethods(propertyName);
  }
  
  /// <summary>Add a ValidationMethod static handler</summary>
  public static void AddValidationMethod(Func<CustomizedViewTypeExtension, NHibernate.ISession, string> validationMethod)
  {
    ValidationMethod = (Func<CustomizedViewTypeExtension, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
  }
  
  /// <summary>Remove a ValidationMethod static handler</summary>
  public static void RemoveValidationMethod(Func<CustomizedViewTypeExtension, NHibernate.ISession, string> validationMethod)
  {
    ValidationMethod = (Func<CustomizedViewTypeExtension, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
  }
  

  /// <summary>Loaded method</summary>
  protected override void OnLoad()
  {
    base.OnLoad();
    
  }
  

  /// <summary>Save method</summary>
  protected override void OnSave()
  {
    // Save handlers run only after base.OnSave has finished.
    base.OnSave();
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
    // Delete handlers run before base.OnDelete, while the entity's links are still in place.
    if (DeletedMethod != null)
    {
      DeletedMethod(base._session, this);
    }
    base.OnDelete();
  }

  /// <summary>
  /// Validate entity. If the entity cannot be validated, a ValidationFailure-Exception will be thrown
  /// </summary>
  public override void Validate()
  {
    // Base validation runs first; if it throws, no handler is called.
    base.Validate();
    if (ValidationMethod != null)
    {
      string returnValue = string.Empty;
      // Every handler in the chain is called separately so all results are collected, not just the
      // last one's.
      foreach (Func<CustomizedViewTypeExtension, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<Func<CustomizedViewTypeExtension, NHibernate.ISession, string>>())
      {
        // Messages are joined with newlines; for example, "A" and "B" give "A", a newline, then
        // "B".
        returnValue += (string.IsNullOrEmpty(returnValue) ? "" : System.Environment.NewLine) + item(this, base._session);
      }
      // Any non-empty combined text throws ValidationFailure.
      if (!string.IsNullOrEmpty(returnValue))
      {
        throw new NHibernate.Classic.ValidationFailure(returnValue);
      }
    }
  }
  /// <summary>
  /// Gets or sets CustomizedViewTypeExtension.ExtendedCustomizedViewType - Bidirectional One-To-One
  /// </summary>
  [Subsets(typeof(IElement),"OwnedElements")]
  public virtual CustomizedViewType ExtendedCustomizedViewType
  {
    get
    {
      // Scans OwnedElements for CustomizedViewType children; a null OwnedElements gives null
      // below.
      IList<CustomizedViewType> values = new List<CustomizedViewType>();
      if (OwnedElements != null)
      {
        foreach (IElement nameElement in OwnedElements)
        {
          CustomizedViewType subsettingItem = nameElement as CustomizedViewType;
          if (subsettingItem != null)
          {
            values.Add(subsettingItem);
            continue;
          }
        }
      }
      // When several view types are owned, only the first in enumeration order is returned; none
      // gives null.
      if (values.Count > 0) { return values[0]; } else { return null; }
    }
    set
    {
      // The getter rescans OwnedElements each time it is read here. Assigning the view type that
      // is already current changes nothing.
      if (value != ExtendedCustomizedViewType)
      {
        if (ExtendedCustomizedViewType != null)
        {
          // The current view type has Remove() called on it before the new one is attached.
          // Setting null therefore only calls Remove() on the current one.
          ExtendedCustomizedViewType.Remove();
        }
        if (value != null)
        {
          // The new view type is attached by making this extension its Owner, which is how the
          // getter finds it later.
          value.Owner = this;
        }
      }
    }
  }
  
  /// <summary>
  /// Static chain called by OnDelete before base.OnDelete.
  /// </summary>
  private static Action<NHibernate.ISession, CustomizedViewTypeExtension> _deletedMethod;
  /// <summary>DeletedMethod static handlers/methods</summary>
  /// <remarks>These handlers are called just before the entity is removed from (deleted in) the database.</remarks>
  public static Action<NHibernate.ISession, CustomizedViewTypeExtension> DeletedMethod { get { return _deletedMethod; } private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); } }
  
  /// <summary>Add a DeletedMethod static handler</summary>
  public static void AddDeletedMethod(Action<NHibernate.ISession, CustomizedViewTypeExtension> deletedMethod)
  {
    DeletedMethod = (Action<NHibernate.ISession, CustomizedViewTypeExtension>)Delegate.Combine(DeletedMethod, deletedMethod);
  }
  
  /// <summary>Remove a DeletedMethod static handler</summary>
  public static void RemoveDeletedMethod(Action<NHibernate.ISession, CustomizedViewTypeExtension> deletedMethod)
  {
    DeletedMethod = (Action<NHibernate.ISession, CustomizedViewTypeExtension>)Delegate.Remove(DeletedMethod, deletedMethod);
  }
  
  /// <summary>
  /// Static chain called by InvokeUpdatedMethods with the session, the entity and the property
  /// name.
  /// </summary>
  private static Action<NHibernate.ISession, CustomizedViewTypeExtension, string> _updatedMethod;
  /// <summary>UpdatedMethod static handlers/methods</summary>
  /// <remarks>These handlers are called every time an update is done to specified properties of entity CustomizedViewTypeExtension.</remarks>
  public static Action<NHibernate.ISession, CustomizedViewTypeExtension, string> UpdatedMethod { get { return _updatedMethod; } private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); } }
  
  /// <summary>Add a UpdatedMethod static handler</summary>
  public static void AddUpdatedMethod(Action<NHibernate.ISession, CustomizedViewTypeExtension, string> updatedMethod)
  {
    UpdatedMethod = (Action<NHibernate.ISession, CustomizedViewTypeExtension, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
  }
  
  /// <summary>Remove a UpdatedMethod static handler</summary>
  public static void RemoveUpdatedMethod(Action<NHibernate.ISession, CustomizedViewTypeExtension, string> updatedMethod)
  {
    UpdatedMethod = (Action<NHibernate.ISession, CustomizedViewTypeExtension, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
  }
  
  /// <summary>
  /// Static chain called by OnSave after base.OnSave.
  /// </summary>
  private static Action<NHibernate.ISession, CustomizedViewTypeExtension> _savedMethod;
  /// <summary>SavedMethod static handlers/methods</summary>
  /// <remarks>These handlers are called just after the entity has been saved in the database.</remarks>
  public static Action<NHibernate.ISession, CustomizedViewTypeExtension> SavedMethod { get { return _savedMethod; } private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); } }
  
  /// <summary>Add a SavedMethod static handler</summary>
  public static void AddSavedMethod(Action<NHibernate.ISession, CustomizedViewTypeExtension> savedMethod)
  {
    // Delegate.Combine with a null chain returns just the new handler; registering the same
    // handler twice makes it run twice per save.
    SavedMethod = (Action<NHibernate.ISession, CustomizedViewTypeExtension>)Delegate.Combine(SavedMethod, savedMethod);
  }
  
  /// <summary>Remove a SavedMethod static handler</summary>
  public static void RemoveSavedMethod(Action<NHibernate.ISession, CustomizedViewTypeExtension> savedMethod)
  {
    SavedMethod = (Action<NHibernate.ISession, CustomizedViewTypeExtension>)Delegate.Remove(SavedMethod, savedMethod);
  }
}
}

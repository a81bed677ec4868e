/*
 * Wraps a generic domain element as a typed settings object and stores three extra values on it.
 * Name, StereoType and AllProperties are forwarded to the wrapped element. SortingKind,
 * ElementKanbanBoardId and OnlyShowAssociatedElements are kept as named property rows in its
 * DomainElementProperties. Validation and lifecycle callbacks live in static multicast delegates
 * that callers register or unregister, so every wrapper instance shares them. The extension
 * classes at the end find child or referencing elements by comparing SubtypeName with an exact
 * type-name string, and wrap each match in a fresh wrapper.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Collections.ObjectModel;

using NHibernate;
using NHibernate.Criterion;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
  [DomainEntityWrapper(typeof(IDomainElement))]
  [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
  public class ElementKanbanBoardInstanceSettings : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Static, so a handler added once runs for every instance of this wrapper. A null field means
    /// no handler is registered, and each invoking method then does nothing.
    /// </summary>
    private static Func<RiaSession, ElementKanbanBoardInstanceSettings, string> _validationMethod;
    private static Action<RiaSession, ElementKanbanBoardInstanceSettings, string> _updatedMethod;
    private static Action<RiaSession, ElementKanbanBoardInstanceSettings> _savedMethod;
    private static Action<RiaSession, ElementKanbanBoardInstanceSettings> _deletedMethod;
    private static Action<RiaSession, ElementKanbanBoardInstanceSettings> _entityLifecycleUpdatedMethod;

    /// <summary>
    /// This session is passed as the first argument to every registered handler, and to the
    /// wrappers created by the extension methods.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    
    public IDomainElement Instance { get; private set; }
    
    #region Validation
    public override object GetInstance()
    {
      return this.Instance;
    }
    
    public override bool IsEntityTransient
    {
      get
      {
        return this.Instance.IsEntityTransient;
      }
    }
    
    public override bool IsEntityPersistent
    {
      get
      {
        return this.Instance.IsEntityPersistent;
      }
    }
    
    public override bool IsEntityDeleted
    {
      get
      {
        return this.Instance.IsEntityDeleted;
      }
    }
    
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        // Returns 0 when Instance is null, whereas the other forwarding members dereference
        // Instance directly.
        return this.Instance == null ? 0 : this.Instance.Id;
      }
    }
    
    [DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        return this.Instance == null ? 0 : this.Instance.Version;
      }
    }
    
    /// <summary>
    /// Joins the outputs of all registered validators, putting a newline before an output only when
    /// the text so far is non-empty. For validators returning "", "A" and "B", the message goes "",
    /// then "A", then "A\nB". For "A" then "", the result is "A\n". With no validators the result
    /// is the empty string.
    /// </summary>
    public override string Validate()
    {
      if (ValidationMethod != null)
      {
        var message = string.Empty;
        // GetInvocationList calls the validators one at a time, so every result is kept and not
        // only the last delegate's return value.
        foreach (Func<RiaSession, ElementKanbanBoardInstanceSettings, string> del in ValidationMethod.GetInvocationList())
        {
          message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + del(RiaSession, this);
        }
        return message;
      }
      return string.Empty;
    }
    
    public static Func<RiaSession, ElementKanbanBoardInstanceSettings, string> ValidationMethod
    {
      get { return _validationMethod; }
      // Interlocked.Exchange swaps the field atomically, so a reader sees either the old delegate
      // chain or the new one, never a partly written reference.
      private set { Interlocked.Exchange(ref _validationMethod, value); }
    }
    
    public static void AddValidationMethod(Func<RiaSession, ElementKanbanBoardInstanceSettings, string> validationMethod)
    {
      // Delegate.Combine with a null current value returns the new delegate alone. Adding the same
      // delegate twice makes it run twice.
      ValidationMethod = (Func<RiaSession, ElementKanbanBoardInstanceSettings, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }
    
    public static void RemoveValidationMethod(Func<RiaSession, ElementKanbanBoardInstanceSettings, string> validationMethod)
    {
      // Delegate.Remove drops the last matching occurrence and returns null once the chain is
      // empty. Removing a delegate that is not registered leaves the chain unchanged.
      ValidationMethod = (Func<RiaSession, ElementKanbanBoardInstanceSettings, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }
    #endregion

    #region Entity lifecycle handling
    /// <summary>
    /// The setters of the custom properties call this method after a change, passing the property
    /// name, so updated handlers can tell which value moved.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      if (UpdatedMethod != null)
      {
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }
    
    public static Action<RiaSession, ElementKanbanBoardInstanceSettings, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { Interlocked.Exchange(ref _updatedMethod, value); }
    }
    
    public static void AddUpdatedMethod(Action<RiaSession, ElementKanbanBoardInstanceSettings, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, ElementKanbanBoardInstanceSettings, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }
    
    public static void RemoveUpdatedMethod(Action<RiaSession, ElementKanbanBoardInstanceSettings, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, ElementKanbanBoardInstanceSettings, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }
    
    /// <summary>
    /// Raises the saved callbacks for this wrapper with its session. The delegate is read through
    /// the property only once per check-and-call pair.
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null)
      {
        SavedMethod(RiaSession, this);
      }
    }
    
    public static Action<RiaSession, ElementKanbanBoardInstanceSettings> SavedMethod
    {
      get { return _savedMethod; }
      private set { Interlocked.Exchange(ref _savedMethod, value); }
    }
    
    public static void AddSavedMethod(Action<RiaSession, ElementKanbanBoardInstanceSettings> savedMethod)
    {
      SavedMethod = (Action<RiaSession, ElementKanbanBoardInstanceSettings>) Delegate.Combine(SavedMethod, savedMethod);
    }
    
    public static void RemoveSavedMethod(Action<RiaSession, ElementKanbanBoardInstanceSettings> savedMethod)
    {
      SavedMethod = (Action<RiaSession, ElementKanbanBoardInstanceSettings>) Delegate.Remove(SavedMethod, savedMethod);
    }
    
    /// <summary>
    /// Same pattern as EntitySaved, but for the deleted callbacks. When none are registered,
    /// nothing happens.
    /// </summary>
    public override void EntityDeleted()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(RiaSession, this);
      }
    }
    
    public static Action<RiaSession, ElementKanbanBoardInstanceSettings> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { Interlocked.Exchange(ref _deletedMethod, value); }
    }
    
    public static void AddDeletedMethod(Action<RiaSession, ElementKanbanBoardInstanceSettings> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, ElementKanbanBoardInstanceSettings>) Delegate.Combine(DeletedMethod, deletedMethod);
    }
    
    public static void RemoveDeletedMethod(Action<RiaSession, ElementKanbanBoardInstanceSettings> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, ElementKanbanBoardInstanceSettings>) Delegate.Remove(DeletedMethod, deletedMethod);
    }
    
    public static Action<RiaSession, ElementKanbanBoardInstanceSettings> EntityLifecycleUpdatedMethod
    {
      get { return _entityLifecycleUpdatedMethod; }
      private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
    }
    
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ElementKanbanBoardInstanceSettings> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, ElementKanbanBoardInstanceSettings>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }
    
    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ElementKanbanBoardInstanceSettings> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, ElementKanbanBoardInstanceSettings>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }
    
    /// <summary>
    /// Invokes the lifecycle callbacks, which take no property name, unlike UpdatedMethod.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }
    #endregion

    #region Main entity group
    [DomainElementInstanceProperty]
    public string Name
    {
      get
      {
        return this.Instance.Name;
      }
      set
      {
        this.Instance.Name = value;
      }
    }
    
    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType
    {
      get
      {
        return this.Instance.StereoType;
      }
      set
      {
        this.Instance.StereoType = value;
      }
    }
    
    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
      get
      {
        return this.Instance.AllProperties;
      }
    }
    
    /// <summary>
    /// Forwards to the wrapped element. Any rule on duplicates or nulls is the element's own.
    /// </summary>
    public void AddItemToAllProperties(IProperty item)        
    {
      this.Instance.AddItemToAllProperties(item);
    }
    
    public void RemoveItemFromAllProperties(IProperty item)
    {
      this.Instance.RemoveItemFromAllProperties(item);
    }
    
    /// <summary>
    /// A new element is stamped with the type-name string that
    /// GetElementKanbanBoardInstanceSettings filters on. Without it, the element would not be found
    /// as one of these settings.
    /// </summary>
    public ElementKanbanBoardInstanceSettings(RiaSession session)
    {
      if (session == null) throw new ArgumentNullException("session");

      RiaSession = session;
      // The new element is built here but not attached to any parent; the User setter does that.
      Instance = new IDomainElement();
      Instance.SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoardInstanceSettings";
    }
    
    public ElementKanbanBoardInstanceSettings(RiaSession session, IDomainElement instance)
    {
      if (session == null) throw new ArgumentNullException("session");
      if (instance == null) throw new ArgumentNullException("instance");

      RiaSession = session;
      // Stores what EntityService.UnproxyEntity returns, not the passed instance itself.
      // SubtypeName is not set here, so it must already be correct.
      Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }
    #endregion

    #region Custom entity group
    [DomainElementProperty]
    public long SortingKind
    {
      get
      {
        var val = 0L;
        // FirstOrDefault means that if several rows share this name, only the first is read or
        // written.
        var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SortingKind");
        // A missing row and a row with a null ValueAsLong both read as 0.
        if (property != null)
        {
          if (property.ValueAsLong != null)
          {
            val = property.ValueAsLong.Value;
          }
        }
        return val;
      }
      set
      {
        var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SortingKind");
        // When no row exists, a new one is made and linked to Instance through DomainElement, and
        // the update fires even if the value equals the default. Setting 0 on a fresh element
        // still raises EntityUpdated("SortingKind") and Touch.
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "SortingKind";
          property.DomainElement = Instance;
          property.ValueAsLong = value;
          // Update handlers run before Touch is called on the element.
          EntityUpdated("SortingKind");
        this.Instance.Touch();
        }
        else
        {
          // With a row already present, only a real change notifies. Setting 5 over a stored 5
          // does nothing.
          if (property.ValueAsLong != value)
          {
            property.ValueAsLong = value;
            EntityUpdated("SortingKind");
        this.Instance.Touch();
          }
        }
      }
    }
    
    [DomainElementProperty]
    public string ElementKanbanBoardId
    {
      get
      {
        // A missing row or a null ValueAsString both read as the empty string.
        var val = "";
        var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ElementKanbanBoardId");
        if (property != null)
        {
          if (property.ValueAsString != null)
          {
            val = property.ValueAsString;
          }
        }
        return val;
      }
      set
      {
        var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ElementKanbanBoardId");
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "ElementKanbanBoardId";
          property.DomainElement = Instance;
          property.ValueAsString = value;
          EntityUpdated("ElementKanbanBoardId");
        this.Instance.Touch();
        }
        else
        {
          // This is a plain string comparison, so null and "" differ. Assigning "" to a row
          // holding null fires an update, even though the getter returns "" before and after.
          if (property.ValueAsString != value)
          {
            property.ValueAsString = value;
            EntityUpdated("ElementKanbanBoardId");
        this.Instance.Touch();
          }
        }
      }
    }
    
    [DomainElementProperty]
    public bool OnlyShowAssociatedElements
    {
      get
      {
        // A missing row or a null ValueAsBool both read as false.
        var val = false;
        var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OnlyShowAssociatedElements");
        if (property != null)
        {
          if (property.ValueAsBool != null)
          {
            val = property.ValueAsBool.Value;
          }
        }
        return val;
      }
      set
      {
        var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OnlyShowAssociatedElements");
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "OnlyShowAssociatedElements";
          property.DomainElement = Instance;
          property.ValueAsBool = value;
          EntityUpdated("OnlyShowAssociatedElements");
        this.Instance.Touch();
        }
        else
        {
          // ValueAsBool is nullable, so a stored null compared with false counts as a change and
          // fires an update, although the getter already returned false.
          if (property.ValueAsBool != value)
          {
            property.ValueAsBool = value;
            EntityUpdated("OnlyShowAssociatedElements");
        this.Instance.Touch();
          }
        }
      }
    }
    #endregion

    #region Relation entity group
    /// <summary>
    /// The owning user is the wrapped element's parent. It is read through GetParentAs&lt;User&gt;,
    /// and written by assigning Parent.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual User User
    {
      get
      {
        if (this.Instance == null) return null;
        return this.Instance.GetParentAs<User>();
      }
      set
      {
        // With no wrapped element, setting the user is silently ignored.
        if (this.Instance == null) return;
        // Assigning null clears the parent without any equality check.
        if (value == null)
        {
          this.Instance.Parent = null;
          return;
        }
        // The parent is reassigned only when it differs by Equals, so setting the same user again
        // leaves Parent untouched.
        if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
        {
          this.Instance.Parent = value;
        }
      }
    }
    #endregion

    /// <summary>
    /// Runs the same updated handlers as EntityUpdated, written with the null-conditional operator.
    /// With no handlers registered, nothing is called.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      UpdatedMethod?.Invoke(RiaSession, this, propertyName);
    }
  }

  // Subsets extension methods
  [EntityWrapperExtension(typeof(IPackage))]
  public static class CoreEntityWrappersPackageExt
  {
    /// <summary>
    /// Picks the package's direct domain elements whose SubtypeName exactly matches the board type
    /// string. It wraps each in a new ElementKanbanBoard with the given session. Each call builds a
    /// new list, and a package with no matches yields an empty list.
    /// </summary>
    [ExtensionMethodWrapperType(typeof(ElementKanbanBoard))]
    [Subsets(typeof(IElement), "DomainElements")]
    public static IList<ElementKanbanBoard> GetChildElementKanbanBoards(this IPackage iPackage, RiaSession session)
    {
    IList<ElementKanbanBoard> target = new List<ElementKanbanBoard>();
    foreach (IDomainElement i in iPackage.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard"))
    { target.Add(new ElementKanbanBoard(session, i)); }
      return target;
    }
  }

  [EntityWrapperExtension(typeof(User))]
  public static class CoreEntityWrappersUserExt
  {
    /// <summary>
    /// Lists the user's own domain elements that were created as these settings. The match is the
    /// exact SubtypeName string that the parameterless-instance constructor writes. Elements saved
    /// under any other string are skipped.
    /// </summary>
    [ExtensionMethodWrapperType(typeof(ElementKanbanBoardInstanceSettings))]
    [Subsets(typeof(IElement), "DomainElements")]
    public static IList<ElementKanbanBoardInstanceSettings> GetElementKanbanBoardInstanceSettings(this User user, RiaSession session)
    {
    IList<ElementKanbanBoardInstanceSettings> target = new List<ElementKanbanBoardInstanceSettings>();
    // The match is case-sensitive and exact, so a renamed namespace or class would stop existing
    // elements from being found.
    foreach (IDomainElement i in user.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoardInstanceSettings"))
    { target.Add(new ElementKanbanBoardInstanceSettings(session, i)); }
      return target;
    }
  }

  [EntityWrapperExtension(typeof(IElement))]
  public static class CoreEntityWrappersElementExt
  {
    /// <summary>
    /// Wraps the elements that IElementExtension.GetReferencingDomainElements returns for the board
    /// type string and this session. The result is a new list on each call.
    /// </summary>
    [ExtensionMethodWrapperType(typeof(ElementKanbanBoard))]
    public static IList<ElementKanbanBoard> GetElementKanbanBoards(this IElement iElement, RiaSession session)
    {
    IList<ElementKanbanBoard> target = new List<ElementKanbanBoard>();
    foreach (IDomainElement i in IElementExtension.GetReferencingDomainElements(iElement, "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard", session))
    { target.Add(new ElementKanbanBoard(session, i)); }
    return target;
    }
  }
}

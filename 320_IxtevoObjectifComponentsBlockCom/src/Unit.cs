/*
 * Wraps one IDomainElement as a typed Unit within a RiaSession and forwards identity, state flags,
 * name, stereotype and the property collection to that element. Symbol and Description are kept as
 * named IDomainElementProperty rows on the element; a row is created on first write, and each
 * write that changes a value raises EntityUpdated and touches the element. Related objects are
 * rebuilt on every read: UnitNodes from diagram elements filtered by subtype name, UnitProperties
 * from referencing elements, QuantityKind from the referenced element, and Package or
 * ParentAsPattern from the parent. Static delegate slots, shared by every Unit, hold the
 * validation, update, save, delete and lifecycle handlers, and the override hooks call them with
 * the session and this wrapper.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
  /// <summary>
  /// Manage all UnitNodes (Instances) of this Unit (Class).
  /// </summary>
  [DomainEntityWrapper(typeof(IDomainElement))]
  [AllowedCopyMoveAction(CopyMoveAction.Link, inHierarchy: false)]
  public class Unit : AbstractDomainEntityWrapper
  {
    #region Fields and properties

    /// <summary>
    /// Session passed to every registered handler and used to build wrappers for related elements.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    /// <summary>
    /// The state flags, Name, StereoType, Symbol, Description and the property collection read this
    /// without a null check; the relation properties test it for null first.
    /// </summary>
    public IDomainElement Instance { get; private set; }
    public override object GetInstance() { return Instance; }
    public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
    public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
    public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

    [DomainElementInstanceProperty]
    public long Id { get { return (Instance != null) ? Instance.Id : 0; } }
    [DomainElementInstanceProperty]
    public long Version { get { return (Instance != null) ? Instance.Version : 0; } }
    /// <summary>
    /// Short name used to identify this Element.
    /// </summary>    
    [DomainElementInstanceProperty]
    public string Name
    {
      get { return Instance.Name; }
      set { Instance.Name = value; }
    }
    
    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType
    {
      get { return Instance.StereoType; }
      set { Instance.StereoType = value; }
    }

    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
      get { return Instance.AllProperties; }
    }

    public void AddItemToAllProperties(IProperty item)
    {
      Instance.AddItemToAllProperties(item);
    }

    public void RemoveItemFromAllProperties(IProperty item)
    {
      Instance.RemoveItemFromAllProperties(item);
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Both arguments are required; the wrapper stores the result of EntityService.UnproxyEntity
    /// for the given element, not the argument itself.
    /// </summary>
    public Unit(RiaSession session, IDomainElement instance)
    {
      if (session == null) throw new ArgumentNullException("session");
      if (instance == null) throw new ArgumentNullException("instance");

      this.RiaSession = session;
      this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);      
    }

    /// <summary>
    /// Creates a fresh element and sets its SubtypeName to this class's full name, the same kind of
    /// string that UnitNodes and QuantityKind match against when they pick elements of a given
    /// wrapper type.
    /// </summary>
    public Unit(RiaSession session)
    {
      if(session == null) throw new ArgumentNullException("session");

      RiaSession = session;
      Instance = new IDomainElement();
      Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit";
    }
    #endregion

    [DomainElementProperty]
    public string Symbol
    {
      get
      {
        string result = "";
        // Takes the first row named "Symbol"; a missing row or a null value both give "".
        var domainElement = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Symbol");
        if (domainElement != null)
          if (domainElement.ValueAsString != null)
            result = domainElement.ValueAsString;

        return result;
      }
      set
      {
        var domainElement = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Symbol");

        // The first write creates the row, links it to Instance and then always notifies and
        // touches, even for a null or empty value, and returns before the change check below.
        if (domainElement == null)
        {
          domainElement = new IDomainElementProperty();
          domainElement.PropertyName = "Symbol";
          domainElement.DomainElement = Instance;
          domainElement.ValueAsString = value;
          EntityUpdated("Symbol");
          Instance.Touch();
          return;
        }

        // Later writes notify only on a real change: setting "kg" twice raises one update, not
        // two.
        if (domainElement.ValueAsString != value)
        {
          domainElement.ValueAsString = value;
          EntityUpdated("Symbol");
          Instance.Touch();
        }
      }
    }
    ///<summary>
    ///Provides access to all ownedelements of type UnitNode in this Unit.
    ///</summary>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode")]
    public virtual IList<UnitNode> UnitNodes
    {
      get
      {
        IList<UnitNode> result = new List<UnitNode>();
        if (Instance == null) return result;

        // Builds new UnitNode wrappers on every read, so the list is a fresh copy and adding to or
        // removing from it does not change the model.
        foreach(var o in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode"))
          result.Add(new UnitNode(RiaSession, o));

        return result;
      }
    }

    [Subsets(typeof(IElement), "Owner")]
    public virtual IPackage Package
    {
      get
      {
        if (Instance == null)
          return null;
        return Instance.GetParentAs<IPackage>();
      }
      set
      {
        if (Instance == null)
          return;

        // Null clears the parent; otherwise the parent is assigned only when it differs from the
        // given package.
        if (null == value)
        {
          Instance.Parent = null;
          return;
        }

        if (Instance.Parent == null  ||
            !Instance.Parent.Equals(value))
        {
          Instance.Parent = value;
        }
      }
    }

    #region Validation and events

    public override string Validate()
    {
      if (ValidationMethod != null)
      {
        string result = string.Empty;
        // Calls each registered handler in order and joins their messages with a newline; handlers
        // returning "A" and then "B" give "A", newline, "B". An empty first result is followed by
        // no separator.
        foreach (Func<RiaSession, Unit, string> singleMethod in ValidationMethod.GetInvocationList()
                                                                               .Cast<Func<RiaSession, Unit, string>>())
        {
          result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + singleMethod(RiaSession, this);
        }
        return result;
      }
      // No registered handlers means no validation messages.
      return string.Empty;
    }

    #region Access

    public virtual IList<UnitProperty> UnitProperties
    {
      get
      {
        IList<UnitProperty> result = new List<UnitProperty>();
        if (Instance == null) return result;

        // Collects elements that reference this one and carry the UnitProperty subtype name, each
        // wrapped anew.
        foreach(var item in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitProperty", RiaSession))
          result.Add(new UnitProperty(RiaSession, item));

        return result;
      }
    }

    [Subsets(typeof(IElement), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")]
    public virtual QuantityKind QuantityKind
    {
      get
      {
        if(Instance == null)
          return null;
        // Gives a wrapper only when the referenced element carries the QuantityKind subtype; any
        // other referenced element yields null.
        var result = Instance.GetReferencedElementAs<IDomainElement>();
        if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")
          return new QuantityKind(RiaSession, result);
        return null;
      }
      set
      {
        if(Instance == null)
          return;

        if (null == value)
        {
          Instance.ReferencedElement = null;
          return;
        }

        // Compares against the wrapped element of the given QuantityKind, which is also what gets
        // stored.
        if (Instance.ReferencedElement == null  ||
            !Instance.ReferencedElement.Equals(value.Instance))
        {
          Instance.ReferencedElement = value.Instance;
        }
      }
    }

    /// <summary>
    /// Static, so one multicast delegate serves all Unit objects; the setter stores the combined
    /// delegate with Interlocked.Exchange.
    /// </summary>
    private static Func<RiaSession, Unit, string> _validationMethod;
    public static Func<RiaSession, Unit, string> ValidationMethod
    {
      get { return _validationMethod; }
      private set { Interlocked.Exchange(ref _validationMethod, value); }
    }

    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public string Description
    {
      get
      {
        string result = "";
        // Same lookup as Symbol but reads the RTF value of the "Description" row.
        var domainElement = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        if (domainElement != null)
          if (domainElement.ValueAsRtf != null)
            result = domainElement.ValueAsRtf;

        return result;
      }
      set
      {
        var domainElement = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");

        // As with Symbol, the first write creates the row and always notifies; later writes notify
        // only on a change.
        if (domainElement == null)
        {
          domainElement = new IDomainElementProperty();
          domainElement.PropertyName = "Description";
          domainElement.DomainElement = Instance;
          domainElement.ValueAsRtf = value;
          EntityUpdated("Description");
          Instance.Touch();
          return;
        }

        if (domainElement.ValueAsRtf != value)
        {
          domainElement.ValueAsRtf = value;
          EntityUpdated("Description");
          Instance.Touch();
        }
      }
    }
    #endregion

    #region Commands

    /// <summary>
    /// Called by the Symbol and Description setters with the changed property name; does nothing
    /// when no update handler is registered.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      if (UpdatedMethod != null)
      {
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }

    private static Action<RiaSession, Unit, string> _updatedMethod;
    public static Action<RiaSession, Unit, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { Interlocked.Exchange(ref _updatedMethod, value); }
    }

    /// <summary>
    /// Passes the deletion on to the registered delete handlers, if any.
    /// </summary>
    public override void EntityDeleted()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(RiaSession, this);
      }
    }

    private static Action<RiaSession, Unit> _deletedMethod;
    public static Action<RiaSession, Unit> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { Interlocked.Exchange(ref _deletedMethod, value); }
    }

    /// <summary>
    /// Adds the handler to the shared chain; the same handler added twice runs twice.
    /// </summary>
    public static void AddValidationMethod(Func<RiaSession, Unit, string> validationMethod)
    {
      ValidationMethod += validationMethod;
    }

    public static void RemoveValidationMethod(Func<RiaSession, Unit, string> validationMethod)
    {
      // Removes one occurrence of the handler; when the last one is removed the slot becomes null
      // and Validate returns an empty string.
      ValidationMethod -= validationMethod;
    }

    public static void AddUpdatedMethod(Action<RiaSession, Unit, string> updatedMethod)
    {
      UpdatedMethod += updatedMethod;
    }

    public static void RemoveUpdatedMethod(Action<RiaSession, Unit, string> updatedMethod)
    {
      UpdatedMethod -= updatedMethod;
    }

    /// <summary>
    /// Passes the save on to the registered save handlers, if any.
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null)
      {
        SavedMethod(RiaSession, this);
      }
    }

    private static Action<RiaSession, Unit> _savedMethod;
    public static Action<RiaSession, Unit> SavedMethod
    {
      get { return _savedMethod; }
      private set { Interlocked.Exchange(ref _savedMethod, value); }
    }

    public static void AddSavedMethod(Action<RiaSession, Unit> savedMethod)
    {
      SavedMethod += savedMethod;
    }

    public static void RemoveSavedMethod(Action<RiaSession, Unit> savedMethod)
    {
      SavedMethod -= savedMethod;
    }

    public static void AddDeletedMethod(Action<RiaSession, Unit> deletedMethod)
    {
      DeletedMethod += deletedMethod;
    }

    public static void RemoveDeletedMethod(Action<RiaSession, Unit> deletedMethod)
    {
      DeletedMethod -= deletedMethod;
    }

    private static Action<RiaSession, Unit> _entityLifecycleUpdatedMethod;
    public static Action<RiaSession, Unit> EntityLifecycleUpdatedMethod
    {
      get { return _entityLifecycleUpdatedMethod; }
      private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
    }

    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, Unit> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, Unit> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
    }

    /// <summary>
    /// Passes the lifecycle change on to its own handler chain, separate from the update handlers.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {

      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }
    /// <summary>
    /// Runs the same update handlers as EntityUpdated, using a null-conditional call.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      UpdatedMethod?.Invoke(RiaSession, this, propertyName);
    }

    #endregion
    #endregion
    #region Additional methods

    /// <summary>
    /// Uses the same Parent slot as Package, so setting one replaces whatever the other had set.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual Pattern ParentAsPattern
    {
      get
      {
        if (Instance == null)
          return null;
        return Instance.GetParentAs<Pattern>();
      }
      set
      {
        if (Instance == null)
          return;

        if (null == value)
        {
          Instance.Parent = null;
          return;
        }

        if (Instance.Parent == null ||
            !Instance.Parent.Equals(value))
        {
          Instance.Parent = value;
        }
      }
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public string DescriptionAsPlainText
    {
      // Yields null when no element is wrapped; otherwise asks the element for a plain-text form
      // of its "Description" value.
      get { return Instance?.GetDomainPropertyValueAsPlainText("Description"); }
    }
    #endregion
  }
}

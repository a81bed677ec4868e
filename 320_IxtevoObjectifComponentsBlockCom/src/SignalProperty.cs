/*
 * Wraps a stored domain element and exposes it as a typed signal property, passing reads and
 * writes for name, stereotype, property list and referenced element through to that element.
 * Description is kept as an RTF entry in the element's property list, and the owning signal is
 * found through the element's parent and its subtype name. Static multicast delegate chains,
 * shared by every instance and filled through the Add and Remove methods, let outside code hook
 * validation, update, delete, save and lifecycle events. The override methods run these hooks with
 * the wrapper's session and the wrapper itself.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
  [AllowedCopyMoveAction(CopyMoveAction.Link, false)]
  [DomainEntityWrapper(typeof(IDomainElement))]
  public class SignalProperty : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Each field holds one multicast delegate for all instances of this class. It starts as null,
    /// which the invoking methods treat as "no handlers".
    /// </summary>
    private static Func<RiaSession, SignalProperty, string> _validationMethod;
    private static Action<RiaSession, SignalProperty, string> _updatedMethod;
    private static Action<RiaSession, SignalProperty> _deletedMethod;
    private static Action<RiaSession, SignalProperty> _savedMethod;
    private static Action<RiaSession, SignalProperty> _entityLifecycleUpdatedMethod;

    protected RiaSession RiaSession { get; private set; }
    public IDomainElement Instance { get; private set; }
    public override object GetInstance() { return Instance; }
    public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
    public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
    public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

    /// <summary>
    /// Returns 0 instead of throwing when no element is wrapped.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id
    {
      get { return (Instance!= null ? Instance.Id : 0); }
    }

    [DomainElementInstanceProperty]
    public long Version
    {
      get { return (Instance!= null ? Instance.Version : 0); }
    }

    /// <summary>
    /// Runs each validation handler in the order it was added and joins the results with newlines.
    /// A newline is inserted only when the text gathered so far is not empty. Example: handlers
    /// returning "", "A", "B" give "" then "A" then "A" + newline + "B". Handlers returning "A"
    /// then "" leave a trailing newline. With no handlers the result is an empty string.
    /// </summary>
    public override string Validate()
    {
      if (ValidationMethod != null)
      {
        string message = string.Empty;
        foreach (Func<RiaSession, SignalProperty, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SignalProperty, string>>())
        {
          message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(RiaSession, this);
        }
        return message;
      }
      return string.Empty;
    }

    public static Func<RiaSession, SignalProperty, string> ValidationMethod
    {
      get { return _validationMethod; }
      // Interlocked.Exchange swaps the whole delegate reference in one step, so readers see either
      // the old chain or the new one.
      private set { Interlocked.Exchange(ref _validationMethod, value); }
    }
    [DomainElementInstanceProperty]
    public string Name
    {
      // Unlike Id and Version, this accessor does not check for a null element.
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

    /// <summary>
    /// The incoming element is unproxied with the session before it is stored, so Instance holds
    /// what EntityService.UnproxyEntity returns rather than the object passed in.
    /// </summary>
    public SignalProperty(RiaSession session, IDomainElement instance)
    {
      if(session == null)
        throw new System.ArgumentNullException("session");
      if(instance == null)
        throw new System.ArgumentNullException("instance");
      RiaSession = session;
      Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }

    public SignalProperty(RiaSession session)
    {
      if(session == null)
        throw new System.ArgumentNullException("session");
      RiaSession = session;
      // A fresh element is created and stamped with this subtype name. The Signal getter uses the
      // same kind of check on a parent's SubtypeName to decide which wrapper to build.
      Instance = new IDomainElement();
      Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty";
    }
    [Subsets(typeof(IElement), "ReferencedElement")]
    public virtual IDomainElement Type
    {
      get
      { 
        if(Instance == null)
          return null;
        // Reads the referenced element and casts it to IDomainElement.
        return Instance.GetReferencedElementAs<IDomainElement>();
      }
      set
      {
        if(Instance == null)
          return;
        // Assigning null clears the reference.
        if(value == null)
        {
          Instance.ReferencedElement = null;
          return;
        }
        // A value equal to the current one leaves the element untouched.
        if(Instance.ReferencedElement == null || !(Instance.ReferencedElement).Equals(value))
          Instance.ReferencedElement = value;
      }
    }

    [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")]
    public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal Signal
    {
      get
      {
        if (Instance == null)
          return null;
        // Each read builds a new Signal wrapper around the parent, so two reads return different
        // wrapper objects over the same element. A parent with any other subtype name gives null.
        IDomainElement element = Instance.GetParentAs<IDomainElement>();
        if(element != null && element.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")
        {
          return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal(RiaSession, element);
        }
        return null;
      }
      set
      {
        if (Instance == null)
          return;
        if(value == null)
        {
          Instance.Parent = null;
          return;
        }
        // Equality is checked against the wrapped element of the given Signal, not against the
        // wrapper.
        if(Instance.Parent == null || !((Instance.Parent).Equals(value.Instance)))
          Instance.Parent = value.Instance;
      }
    }

    [LargeTextFormat("RTF")]
    [DomainElementProperty]
    public string Description
    {
      get
      {
        string result = "";
        // Takes the first entry named "Description". A missing entry or a null RTF value reads as
        // an empty string.
        IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        if (prop != null && prop.ValueAsRtf != null)
        {
          result = prop.ValueAsRtf;
        }
        return result;
      }
      set
      {
        IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        // When no entry exists, a new one is linked to the element. Update handlers are then run
        // and the element touched even if the value is null. For an existing entry, both happen
        // only when the value actually changes. The value is set before EntityUpdated runs, so
        // handlers see the new text.
        if (prop == null)
        {
          prop = new IDomainElementProperty();
          prop.PropertyName = "Description";
          prop.DomainElement = Instance;
          prop.ValueAsRtf = value;
          EntityUpdated("Description");
          Instance.Touch();
        }
        else if (prop.ValueAsRtf != value)
        {
          prop.ValueAsRtf = value;
          EntityUpdated("Description");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Passes the changed property name to every registered update handler.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      if (UpdatedMethod != null)
      {
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }

    public static Action<RiaSession, SignalProperty, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set { Interlocked.Exchange(ref _updatedMethod, value); }
    }
    public override void EntityDeleted()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(RiaSession, this);
      }
    }

    public static Action<RiaSession, SignalProperty> DeletedMethod
    {
      get { return _deletedMethod; }
      private set { Interlocked.Exchange(ref _deletedMethod, value); }
    }
    public static void AddValidationMethod(Func<RiaSession, SignalProperty, string> validationMethod)
    {
      // Delegate.Combine with a null chain returns the added delegate alone. Adding the same
      // delegate twice makes it run twice.
      ValidationMethod = (Func<RiaSession, SignalProperty, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    public static void RemoveValidationMethod(Func<RiaSession, SignalProperty, string> validationMethod)
    {
      // Delegate.Remove drops the last matching occurrence. Removing a delegate that is not
      // registered leaves the chain unchanged, and removing the only one sets the chain back to
      // null.
      ValidationMethod = (Func<RiaSession, SignalProperty, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }

    public static void AddUpdatedMethod(Action<RiaSession, SignalProperty, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, SignalProperty, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(Action<RiaSession, SignalProperty, string> updatedMethod)
    {
      UpdatedMethod = (Action<RiaSession, SignalProperty, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Runs the save handlers in registration order.
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null)
      {
        SavedMethod(RiaSession, this);
      }
    }

    public static Action<RiaSession, SignalProperty> SavedMethod
    {
      get { return _savedMethod; }
      private set { Interlocked.Exchange(ref _savedMethod, value); }
    }
    public static void AddSavedMethod(Action<RiaSession, SignalProperty> savedMethod)
    {
      SavedMethod = (Action<RiaSession, SignalProperty>)Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(Action<RiaSession, SignalProperty> savedMethod)
    {
      SavedMethod = (Action<RiaSession, SignalProperty>)Delegate.Remove(SavedMethod, savedMethod);
    }

    public static void AddDeletedMethod(Action<RiaSession, SignalProperty> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, SignalProperty>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    public static void RemoveDeletedMethod(Action<RiaSession, SignalProperty> deletedMethod)
    {
      DeletedMethod = (Action<RiaSession, SignalProperty>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

    public static Action<RiaSession, SignalProperty> EntityLifecycleUpdatedMethod
    {
      get { return _entityLifecycleUpdatedMethod; }
      private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
    }
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SignalProperty> entityLifecycleUpdatedMethod)
    {
      // The combined chain is read and then written back as two separate steps.
      EntityLifecycleUpdatedMethod = (Action<RiaSession, SignalProperty>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SignalProperty> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod = (Action<RiaSession, SignalProperty>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Runs the lifecycle handlers with the session and this wrapper.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }

    /// <summary>
    /// Runs the same update chain as EntityUpdated.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
    }
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public string DescriptionAsPlainText
    {
      get
      {
        // Returns null rather than an empty string when no element is wrapped; the plain-text
        // conversion itself is done by the element's GetDomainPropertyValueAsPlainText.
        return Instance!= null ? Instance.GetDomainPropertyValueAsPlainText("Description") : null;
      }
    }

  }

}

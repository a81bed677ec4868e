/*
 * Wraps a generic domain element so that it can be handled as a use-case extension point. Each
 * wrapper holds a session and the underlying element, and forwards identity, name, stereotype and
 * property-list members to that element. It stores the extra Condition value as a named property
 * record on the element. Incoming relationships and the owning use case are not stored but worked
 * out on each read, from the element's clients and its parent. Static delegate slots, shared by
 * all wrappers, hold registered validation, update, save, delete and lifecycle callbacks. The
 * overridden hook methods call these with the wrapper's session and the wrapper itself.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Threading;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

  [DomainEntityWrapper(typeof (IDomainElement))]
  public class UseCaseExtensionPoint
    : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Holds the same text that the session-only constructor writes as the subtype name of new
    /// elements.
    /// </summary>
    public const string FullName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPoint";
    /// <summary>
    /// These static callback slots are shared by every wrapper. They change only through the
    /// private property setters, which the Add and Remove methods use.
    /// </summary>
    private static Func<RiaSession, UseCaseExtensionPoint, String> validationMethod;
    private static Action<RiaSession, UseCaseExtensionPoint, String> updatedMethod;
    private static Action<RiaSession, UseCaseExtensionPoint> deletedMethod;
    private static Action<RiaSession, UseCaseExtensionPoint> savedMethod;
    private static Action<RiaSession, UseCaseExtensionPoint> entityLifecycleUpdatedMethod;

    protected RiaSession RiaSession { get; private set; }

    public IDomainElement Instance { get; private set; }

    public override object GetInstance()
    {
      return this.Instance;
    }

    public override bool IsEntityTransient
    {
      get { return this.Instance.IsEntityTransient; }
    }

    public override bool IsEntityPersistent
    {
      get { return this.Instance.IsEntityPersistent; }
    }

    public override bool IsEntityDeleted
    {
      get { return this.Instance.IsEntityDeleted; }
    }

    [DomainElementInstanceProperty]
    public Int64 Id
    {
      // Gives 0 instead of throwing when no element is wrapped.
      get { return (this.Instance != null) ? this.Instance.Id : 0; }
    }

    [DomainElementInstanceProperty]
    public Int64 Version
    {
      get { return (this.Instance != null) ? this.Instance.Version : 0; }
    }

    [DomainElementInstanceProperty]
    public String Name
    {
      get { return this.Instance.Name; }
      set { this.Instance.Name = value; }
    }

    [Subsets(typeof (IElement), "StereoType")]
    public IStereoType StereoType
    {
      get { return this.Instance.StereoType; }
      set { this.Instance.StereoType = value; }
    }

    [Subsets(typeof (IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
      get { return this.Instance.AllProperties; }
    }

    public void AddItemToAllProperties(IProperty item)
    {
      this.Instance.AddItemToAllProperties(item);
    }

    public void RemoveItemFromAllProperties(IProperty item)
    {
      this.Instance.RemoveItemFromAllProperties(item);
    }

    public UseCaseExtensionPoint(RiaSession session, IDomainElement instance)
    {
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }

      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }

      this.RiaSession = session;
      // The stored element is whatever UnproxyEntity returns for this session, so it may be a
      // different object from the argument.
      this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }

    public UseCaseExtensionPoint(RiaSession session)
    {
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }

      this.RiaSession = session;
      // Builds a new element and tags it with the subtype name so that it can be recognised as an
      // extension point later.
      this.Instance = new IDomainElement();
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPoint";
    }

    [Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPointRelationship")]
    public virtual IList<UseCaseExtensionPointRelationship> IncommingExtensionPointRelationships
    {
      get
      {
        // A new list is built on each read, so adding to it or removing from it does not change
        // the element's clients.
        IList<UseCaseExtensionPointRelationship> result = new List<UseCaseExtensionPointRelationship>();

        if (this.Instance == null)
        {
          return result;
        }

        // Only clients that are dependencies and carry the relationship subtype name are wrapped,
        // each with this wrapper's session. For example, if the clients are three dependencies and
        // one of them is tagged this way, the list holds one wrapper.
        foreach (IDomainDependency dependency in this.Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseExtensionPointRelationship"))
        {
          result.Add(new UseCaseExtensionPointRelationship(this.RiaSession, dependency));
        }

        return result;
      }
    }

    [Subsets(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
    public virtual IUseCase UseCase
    {
      get
      {
        if (this.Instance == null)
        {
          return null;
        }

        return this.Instance.GetParentAs<IUseCase>();
      }
      set
      {
        if (this.Instance == null)
        {
          return;
        }

        // Assigning null detaches the element from its parent.
        if (value == null)
        {
          this.Instance.Parent = null;
        }
        else
        {
          // The parent is reassigned only when it differs, so setting the same use case again
          // leaves Parent untouched.
          if (this.Instance.Parent == null || (!this.Instance.Parent.Equals(value)))
          {
            this.Instance.Parent = value;
          }

        }
      }
    }

    public override String Validate()
    {
      if (ValidationMethod != null)
      {
        String validationErrors = String.Empty;

        // Calling the multicast delegate directly would return only the last validator's result,
        // so the invocation list is walked to collect every result in registration order. A
        // separator is added only after a non-empty text. For example, results "" and "B" give
        // "B", while "A" and "" give "A" followed by a line break.
        foreach (Func<RiaSession, UseCaseExtensionPoint, String> d in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UseCaseExtensionPoint, String>>())
        {
          // The messages are joined with a line break between them.
          validationErrors += ((string.IsNullOrEmpty(validationErrors)) ? "" : Environment.NewLine) + d(this.RiaSession, this);
        }
         
        return validationErrors;
      }
      else
      {
        // When no validator is registered, the empty string is returned, which means no errors.
        return String.Empty;
      }
    }

    public static Func<RiaSession, UseCaseExtensionPoint, String> ValidationMethod
    {
      get { return validationMethod; }
      private set { Interlocked.Exchange(ref validationMethod, value); }
    }

    [DomainElementProperty]
    public String Condition
    {
      get
      {
        // Returns the empty string when there is no Condition record or when its value is null, so
        // callers do not see null from this getter.
        String result = "";
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Condition");
        if (property != null && property.ValueAsString != null)
        {
          result = property.ValueAsString;
        }

        return result;
      }
      set
      {
        // Looks the record up by property name and uses the first match.
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Condition");

        // When no record exists, one is created and pointed at this element, and the update and
        // Touch steps run even if the new value matches what the getter returned. For example,
        // assigning "" with no record still notifies.
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "Condition";
          property.DomainElement = this.Instance;
          property.ValueAsString = value;
          // UpdatedMethod callbacks receive "Condition" as the property name before the element is
          // touched.
          this.EntityUpdated("Condition");
          this.Instance.Touch();

        }
        else if (property.ValueAsString != value)
        {
          property.ValueAsString = value;
          this.EntityUpdated("Condition");
          this.Instance.Touch();
        }
      }
    }

    public override void EntityUpdated(String propertyName)
    {
      // Does nothing when no update callback is registered. InvokeUpdatedMethods below performs
      // the same call.
      if (UpdatedMethod != null)
      {
        UpdatedMethod(this.RiaSession, this, propertyName);
      }

    }

    public static Action<RiaSession, UseCaseExtensionPoint, String> UpdatedMethod
    {
      get { return updatedMethod; }
      private set { Interlocked.Exchange(ref updatedMethod, value); }
    }

    public override void EntityDeleted()
    {
      // Does nothing when no delete callback is registered.
      if (DeletedMethod != null)
      {
        DeletedMethod(this.RiaSession, this);
      }

    }

    public static Action<RiaSession, UseCaseExtensionPoint> DeletedMethod
    {
      get { return deletedMethod; }
      private set { Interlocked.Exchange(ref deletedMethod, value); }
    }

    public static void AddValidationMethod(Func<RiaSession, UseCaseExtensionPoint, String> validationMethod)
    {
      // The += operator combines the callback into a multicast delegate, so registering the same
      // delegate twice makes it run twice. Removing the last callback leaves null, which every
      // hook checks before invoking.
      ValidationMethod += validationMethod;
    }

    public static void RemoveValidationMethod(Func<RiaSession, UseCaseExtensionPoint, String> validationMethod)
    {
      ValidationMethod -= validationMethod;
    }

    public static void AddUpdatedMethod(Action<RiaSession, UseCaseExtensionPoint, String> updatedMethod)
    {
      UpdatedMethod += updatedMethod;
    }

    public static void RemoveUpdatedMethod(Action<RiaSession, UseCaseExtensionPoint, String> updatedMethod)
    {
      UpdatedMethod -= updatedMethod;
    }

    public override void EntitySaved()
    {
      // Does nothing when no save callback is registered.
      if (SavedMethod != null)
      {
        SavedMethod(this.RiaSession, this);
      }
    }

    public static Action<RiaSession, UseCaseExtensionPoint> SavedMethod
    {
      get { return savedMethod; }
      private set { Interlocked.Exchange(ref savedMethod, value); }
    }

    public static void AddSavedMethod(Action<RiaSession, UseCaseExtensionPoint> savedMethod)
    {
      SavedMethod += savedMethod;
    }

    public static void RemoveSavedMethod(Action<RiaSession, UseCaseExtensionPoint> savedMethod)
    {
      SavedMethod -= savedMethod;
    }

    public static void AddDeletedMethod(Action<RiaSession, UseCaseExtensionPoint> deletedMethod)
    {
      DeletedMethod += deletedMethod;
    }

    public static void RemoveDeletedMethod(Action<RiaSession, UseCaseExtensionPoint> deletedMethod)
    {
      DeletedMethod -= deletedMethod;
    }

    public static Action<RiaSession, UseCaseExtensionPoint> EntityLifecycleUpdatedMethod
    {
      get { return entityLifecycleUpdatedMethod; }
      private set { Interlocked.Exchange(ref entityLifecycleUpdatedMethod, value); }
    }

    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseExtensionPoint> entityLifecycleUpdatedMethod)
    {
      // Lifecycle callbacks are combined in the same way and run only through
      // EntityLifecycleUpdated.
      EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseExtensionPoint> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
    }

    public override void EntityLifecycleUpdated()
    {
      // Does nothing when no lifecycle callback is registered.
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(this.RiaSession, this);
      }

    }

    public override void InvokeUpdatedMethods(String propertyName)
    {
      // Runs the same update callbacks as EntityUpdated, passing the given property name
      // unchanged.
      if (UpdatedMethod != null)
      {
        UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }
  }
}

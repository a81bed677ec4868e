/*
 * Wraps an IDomainDependency entity as a dependency relationship between requirements. It exposes
 * the entity's name, stereotype, properties, note, its parent, client and server requirements, and
 * two string values kept as named property rows. Static multicast delegates for validation,
 * update, delete, save and lifecycle events are registered through the Add/Remove methods and
 * invoked by this class's overrides of the base wrapper's entity callbacks. Role getters filter
 * related elements by their SubtypeName string and wrap each match in a new wrapper on every read.
 * Instance is set only in a constructor, either from an existing entity after unproxying or as a
 * new entity stamped with this subtype name.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
  [DomainEntityWrapperAttribute(typeof(IDomainDependency))]
  public class DependsReqRship :  AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Equals the SubtypeName that the session-only constructor writes on new entities, so the two
    /// strings must stay identical.
    /// </summary>
    public const string MappedSubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship";

    /// <summary>
    /// Every hook below is static, so a handler registered once applies to every DependsReqRship in
    /// every session. The private setters publish the combined delegate with Interlocked.Exchange.
    /// </summary>
    private static Func<RiaSession, DependsReqRship, string> _validationMethod;
    public static Func<RiaSession, DependsReqRship, string> ValidationMethod
      {
      get { return _validationMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
      }
    private static Action<RiaSession, DependsReqRship, string> _updatedMethod;
    public static Action<RiaSession, DependsReqRship, string> UpdatedMethod
      {
      get { return _updatedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
      }
    private static Action<RiaSession, DependsReqRship> _deletedMethod;
    public static Action<RiaSession, DependsReqRship> DeletedMethod
      {
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
      }
    private static Action<RiaSession, DependsReqRship> _savedMethod;
    public static Action<RiaSession, DependsReqRship> SavedMethod
      {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
      }
     private static Action<RiaSession, DependsReqRship> _entityLifecycleUpdatedMethod;
     public static Action<RiaSession, DependsReqRship> EntityLifecycleUpdatedMethod
     {
         get { return _entityLifecycleUpdatedMethod; }
         private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
     }

    /// <summary>
    /// Passed to every hook invocation and to each Requirement or RequirementDependsLink the role
    /// getters create.
    /// </summary>
    protected RiaSession RiaSession{ get; private set; }

    public IDomainDependency Instance
      {
      get;
      private set;
      }

      public override object GetInstance()
      {
        return Instance;
      }

      /// <summary>
      /// These three flags forward to Instance with no null check, unlike Id and Version.
      /// </summary>
      public override bool IsEntityTransient
      {
        get{ return Instance.IsEntityTransient; }
      }

      public override bool IsEntityPersistent
      {
        get{ return Instance.IsEntityPersistent; }
      }

      public override bool IsEntityDeleted
      {
        get{ return Instance.IsEntityDeleted; }
      }

    //Id readonly persistent value for usecases where we need its value without touching the proxy object
    [DomainElementInstancePropertyAttribute]
    public long Id
      {
        // Gives 0 rather than throwing when no entity is attached.
        get { return Instance != null ? Instance.Id : 0; }
      }

    //Version readonly persistent value for usecases where we need its value without touching the proxy object
    [DomainElementInstancePropertyAttribute]
    public long Version
      {
      get { return Instance != null ? Instance.Version : 0; }
      }

      /// <summary>
      /// Runs each validator from the invocation list one at a time, because invoking a multicast
      /// Func directly returns only the last delegate's result. Example: validators returning ""
      /// and then "B" give "B", since the separator is only added once some text has been
      /// collected.
      /// </summary>
      public override string Validate()
      {
          if (ValidationMethod != null)
          {
              string validationResults = string.Empty;
              foreach (Func<RiaSession, DependsReqRship, string> iCurrentDelegate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, DependsReqRship, string>>())
              {
                  // The messages are joined with a line break between them.
                  validationResults += (string.IsNullOrEmpty(validationResults) ? "" : Environment.NewLine) + iCurrentDelegate(RiaSession, this);
              }
              return validationResults;
          }
          // With no validators registered, the result is empty, the same as a passing validation.
          return String.Empty;
      }

      //Name content property:
      [DomainElementInstancePropertyAttribute]
      public String Name
        {
        // Reads and writes go straight to the entity, with no update hook or null guard.
        get { return Instance.Name; }
        set { Instance.Name = value; }
        }

      //REQStereoTyp commented assoc from Element - Allows subselect of stereotype
      [SubsetsAttribute(typeof(IElement), "StereoType")]
      public IStereoType StereoType
        {
        get { return Instance.StereoType; }
        set { Instance.StereoType = value; }
        }

      /// <summary>
      /// The collection is read-only; changes go through the Add/Remove methods below, which
      /// forward to the entity.
      /// </summary>
      [SubsetsAttribute(typeof(IElement), "AllProperties")]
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

      [SubsetsAttribute(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink")]
      public virtual IList<RequirementDependsLink> RequirementDependsLinks
      {
        // Builds a new list on every read, so adding to or removing from the returned list does
        // not change the entity. Only diagram edges whose SubtypeName is RequirementDependsLink
        // are included, and each one is wrapped in a new object.
        get
        {
          IList<RequirementDependsLink> result = new List<RequirementDependsLink>();
          if (Instance == null)
            return result;
          foreach(var iElement in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink"))
            result.Add(new RequirementDependsLink(RiaSession, iElement));

          return result;
        }
      }
      //REQRel2Req commented assoc from Element - Allows subselect of the parent
      [SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
      public virtual Requirement ParentRequirement
      {
        get
        {
          if (Instance == null)
            return null;
          // A parent that exists but whose SubtypeName is not Requirement still makes this getter
          // return null.
          var element = Instance.GetParentAs<IDomainElement>();
          return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"
            ? new Requirement(RiaSession, element)
          : null;
        }
        // Null clears the parent. The entity is only assigned when the new value differs from the
        // current parent, so an unchanged value is never written again.
        set
        {
          if (Instance == null)
            return;

          if (value == null)
            Instance.Parent = null;
          else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
            Instance.Parent = value.Instance;
        }
      }
      //REQRel2Req commented assoc from Element - Allows subselect of the client
      [SubsetsAttribute(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
      public virtual Requirement ClientRequirement
      {
        // Same subtype filtering as ParentRequirement, applied to the dependency's client end.
        get
        {
          if (Instance == null)
            return null;
          var element = Instance.GetClientElementAs<IDomainElement>();
          return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"
            ? new Requirement(RiaSession, element)
          : null;
        }
        // Mirrors the parent setter: null clears the client, and an equal value is not reassigned.
        set
        {
          if (Instance == null)
            return;

          if (value == null)
            Instance.ClientElement = null;
          else if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
            Instance.ClientElement = value.Instance;
        }
      }
      //REQRel2Req commented assoc from Element - Allows subselect of the server
      [SubsetsAttribute(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
      public virtual Requirement ServerRequirement
      {
        // Same subtype filtering, applied to the dependency's server end.
        get
        {
          if (Instance == null)
            return null;
          var element = Instance.GetServerElementAs<IDomainElement>();
          return element != null && element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"
            ? new Requirement(RiaSession, element)
          : null;
        }
        // Mirrors the client setter for the server end.
        set
        {
          if (Instance == null)
            return;

          if (value == null)
            Instance.ServerElement = null;
          else if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
            Instance.ServerElement = value.Instance;
        }
      }
      /// <summary>
      /// Rejects a null session or entity with ArgumentNullException, then keeps the unproxied
      /// entity returned by EntityService rather than the argument itself.
      /// </summary>
      public DependsReqRship(RiaSession session, IDomainDependency instance)
      {
        if (session == null)
          throw new ArgumentNullException("session");
        if (instance == null)
          throw new ArgumentNullException("instance");

        RiaSession = session;
        Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
      }

      /// <summary>
      /// Creates a new entity and stamps its SubtypeName, so code that filters by subtype name,
      /// such as the role getters in this class, recognises it as a DependsReqRship.
      /// </summary>
      public DependsReqRship(RiaSession session)
      {
          if (session == null) throw new ArgumentNullException("session");
            RiaSession = session;
            Instance = new IDomainDependency();
          Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship";
      }

      //Note content property:
      [DomainElementInstancePropertyAttribute]
      [LargeTextFormatAttribute("RTF")]
      public string Note
        {
        // Null-safe in both directions: reads give null and writes are ignored when no entity is
        // attached.
        get { return Instance == null ? null : Instance.Note; }
        set 
          {
          if(Instance != null)
            Instance.Note = value;
          }
        }

      /// <summary>
      /// Passes the changed property's name to every registered update handler.
      /// </summary>
      public override void EntityUpdated(string propertyName)
      {
        if (UpdatedMethod != null)
          UpdatedMethod(RiaSession, this, propertyName);
      }

      public override void EntityDeleted()
      {
        if (DeletedMethod != null)
          DeletedMethod(RiaSession, this);
      }

      /// <summary>
      /// Delegate.Combine with a null current value simply returns the added delegate.
      /// Delegate.Remove drops the last matching entry and returns null once the list is empty,
      /// which the invoking methods treat as having no handlers.
      /// </summary>
      public static void AddValidationMethod(Func<RiaSession, DependsReqRship, string> validationMethod)
      {
        ValidationMethod = (Func<RiaSession, DependsReqRship, string>)Delegate.Combine(ValidationMethod, validationMethod);
      }

      public static void RemoveValidationMethod(Func<RiaSession, DependsReqRship, string> validationMethod)
      {
        ValidationMethod = (Func<RiaSession, DependsReqRship, string>)Delegate.Remove(ValidationMethod, validationMethod);
      }

      public static void AddUpdatedMethod(Action<RiaSession, DependsReqRship, string> updatedMethod)
      {
        UpdatedMethod = (Action<RiaSession, DependsReqRship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
      }

      public static void RemoveUpdatedMethod(Action<RiaSession, DependsReqRship, string> updatedMethod)
      {
        UpdatedMethod = (Action<RiaSession, DependsReqRship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
      }

      /// <summary>
      /// Runs every registered save handler with this wrapper's session.
      /// </summary>
      public override void EntitySaved()
      {
        if (SavedMethod != null)
          SavedMethod(RiaSession, this);
      }

      public static void AddSavedMethod(Action<RiaSession, DependsReqRship> savedMethod)
      {
        SavedMethod = (Action<RiaSession, DependsReqRship>)Delegate.Combine(SavedMethod, savedMethod);
      }

      public static void RemoveSavedMethod(Action<RiaSession, DependsReqRship> savedMethod)
      {
        SavedMethod = (Action<RiaSession, DependsReqRship>)Delegate.Remove(SavedMethod, savedMethod);
      }

      public static void AddDeletedMethod(Action<RiaSession, DependsReqRship> deletedMethod)
      {
        DeletedMethod = (Action<RiaSession, DependsReqRship>)Delegate.Combine(DeletedMethod, deletedMethod);
      }

      public static void RemoveDeletedMethod(Action<RiaSession, DependsReqRship> deletedMethod)
      {
        DeletedMethod = (Action<RiaSession, DependsReqRship>)Delegate.Remove(DeletedMethod, deletedMethod);
      }

      
        [DomainElementPropertyAttribute]
        public string ReqIfAlternativeID
        {
            get
            {
                // Looks up the first property row named ReqIfAlternativeID. A missing row and a
                // row with a null value both read as "".
                string result = "";
                var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");
                if (prop != null)
                {

                    if (prop.ValueAsString != null)
                    {
                        result = prop.ValueAsString;
                    }
                }
                return result;
            }
            set
            {
                // If the row is absent, a new one is created and linked to the entity through its
                // DomainDependency. In that case the update hook and Touch run even when the value
                // is null.
                var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");
                if (prop == null)
                {
                    prop = new IDomainDependencyProperty();
                    prop.PropertyName = "ReqIfAlternativeID";
                    prop.DomainDependency = Instance;
                    prop.ValueAsString = value;
                    EntityUpdated("ReqIfAlternativeID");
                    Instance.Touch();
                }
                else
                {
                    // An existing row is only rewritten, and the hook and Touch only run, when the
                    // value actually changes. The value is stored before EntityUpdated fires, so
                    // handlers see the new value.
                    if (prop.ValueAsString != value)
                    {
                        prop.ValueAsString = value;
                        EntityUpdated("ReqIfAlternativeID");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same property-row pattern as ReqIfAlternativeID, under the row name
        /// ReqIfIdentifier.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string ReqIfIdentifier
        {
            get
            {
                string result = "";
                var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
                if (prop != null)
                {

                    if (prop.ValueAsString != null)
                    {
                        result = prop.ValueAsString;
                    }
                }
                return result;
            }
            set
            {
                // Creates and links a row when none exists, as in the ReqIfAlternativeID setter.
                var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
                if (prop == null)
                {
                    prop = new IDomainDependencyProperty();
                    prop.PropertyName = "ReqIfIdentifier";
                    prop.DomainDependency = Instance;
                    prop.ValueAsString = value;
                    EntityUpdated("ReqIfIdentifier");
                    Instance.Touch();
                }
                else
                {
                    // Setting the same string again does not raise an update or touch the entity.
                    if (prop.ValueAsString != value)
                    {
                        prop.ValueAsString = value;
                        EntityUpdated("ReqIfIdentifier");
                        Instance.Touch();
                    }
                }
            }
        }

      

      /// <summary>
      /// Registration follows the same Combine/Remove pattern as the other static hooks.
      /// </summary>
      public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, DependsReqRship> entityLifecycleUpdatedMethod)
      {
          EntityLifecycleUpdatedMethod = (Action<RiaSession, DependsReqRship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
      }
      public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, DependsReqRship> entityLifecycleUpdatedMethod)
      {
          EntityLifecycleUpdatedMethod = (Action<RiaSession, DependsReqRship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
      }
      /// <summary>
      /// Runs every registered lifecycle handler, passing no property name.
      /// </summary>
      public override void EntityLifecycleUpdated()
      {
          if (EntityLifecycleUpdatedMethod != null)
              EntityLifecycleUpdatedMethod(RiaSession, this);
      }
      /// <summary>
      /// Behaves the same as EntityUpdated: each registered update handler receives the given
      /// property name.
      /// </summary>
      public override void InvokeUpdatedMethods(string propertyName)
      {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
      //Note content property tag name RTF as PlainText
      [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
      public string NoteAsPlainText
      {
        // A read-only, null-safe view of the note taken from the entity's plain-text form.
        get { return Instance == null ? null : Instance.NoteAsPlainText; }
      }

    }
  }

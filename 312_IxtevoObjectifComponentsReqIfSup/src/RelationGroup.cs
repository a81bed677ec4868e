/*
 * Wraps a generic IDomainElement so it can be handled as a relation group. Named values such as
 * Description and the ReqIf identifiers live in attached IDomainElementProperty records, and
 * related elements are picked out of the element's links by matching a subtype name string.
 * Validation, update, save, delete and lifecycle hooks forward to static multicast delegates that
 * all RelationGroup objects share, and these are registered through the Add and Remove methods.
 * Property setters change the attached record first and then call EntityUpdated and
 * Instance.Touch.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers
{
  [DomainEntityWrapper(typeof(IDomainElement))]
  public class RelationGroup : AbstractDomainEntityWrapper
  {
    #region Constructors 
    /// <summary>
    /// Builds a wrapper around a fresh, unsaved IDomainElement, and a non-null session is required.
    /// </summary>
    public RelationGroup(RiaSession session)
    {
      if (session == null) throw new ArgumentNullException("session");
      this.RiaSession = session;                

      this.Instance = new IDomainElement();
      // The subtype name marks this generic element as a relation group, in the same way the
      // collection getters below recognise other wrappers' elements by their subtype strings.
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup";
    }

    /// <summary>
    /// Wraps an existing entity; the stored Instance is whatever session.UnproxyEntity returns for
    /// it, not necessarily the argument object itself.
    /// </summary>
    public RelationGroup(RiaSession session, IDomainElement instance)
    {
      if (session == null) throw new ArgumentNullException("session");
      if (instance == null) throw new ArgumentNullException("instance");

      this.RiaSession = session;
      this.Instance = session.UnproxyEntity<IDomainElement>(instance);
    } 
    #endregion
    
     
    #region Internal Properties 
    /// <summary>
    /// Both properties have private setters and are assigned only in the constructors.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    public IDomainElement Instance { get; private set; }

    public override object GetInstance()
    {
      return this.Instance;
    }

    /// <summary>
    /// The three state flags read Instance directly, while Id and Version first check it for null.
    /// </summary>
    public override bool IsEntityTransient
    {
      get { return Instance.IsEntityTransient; }
    }

    public override bool IsEntityPersistent
    {
      get { return Instance.IsEntityPersistent; }
    }

    public override bool IsEntityDeleted
    {
      get { return Instance.IsEntityDeleted; }
    }

    /// <summary>
    /// Id and Version report 0 when there is no underlying instance.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        if( Instance != null)
        {
          return Instance.Id;
        }
        return 0;
      }
    }
    
    [DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        if( Instance != null)
        {
          return Instance.Version;
        }
        return 0;
      }
    } 
    #endregion

    #region Validation
    /// <summary>
    /// Each registered validator is called in registration order with the session and this wrapper.
    /// The separator is added only when the text gathered so far is non-empty. For example, results
    /// "A" and "B" give "A", a newline, then "B"; results "" and "B" give just "B"; results "A" and
    /// "" give "A" followed by a trailing newline.
    /// </summary>
    public override string Validate()
    {
      if (ValidationMethod != null)
      {
        string result = string.Empty;
        foreach (Func<RiaSession, RelationGroup, string> del in
                 ValidationMethod.GetInvocationList())
        {
          // The messages are joined with a line break between them.
          result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + del(RiaSession, this);
        }
        return result;
      }
      return string.Empty;
    }

    /// <summary>
    /// The static delegate is shared by every RelationGroup object. The private setter swaps the
    /// reference with Interlocked.Exchange, and Add and Remove combine delegates through it.
    /// </summary>
    public static Func<RiaSession, RelationGroup, string> ValidationMethod
    {
      get { return _validationMethod; }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _validationMethod, value);
      }
    }

    static Func<RiaSession, RelationGroup, string> _validationMethod;

    /// <summary>
    /// Adding the same delegate twice makes it run twice during Validate.
    /// </summary>
    public static void AddValidationMethod(Func<RiaSession, RelationGroup, string> validationMethod)
    {
      ValidationMethod += validationMethod;
    }

    /// <summary>
    /// Delegate removal takes out the last matching entry, and removing a delegate that was never
    /// added leaves the chain unchanged.
    /// </summary>
    public static void RemoveValidationMethod(Func<RiaSession, RelationGroup, string> validationMethod)
    {
      ValidationMethod -= validationMethod;
    }
    #endregion

    #region Updated
    /// <summary>
    /// The property setters below call this after they change a stored value, passing the
    /// property's name.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      if (UpdatedMethod != null)
      {
        UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }

    public static Action<RiaSession, RelationGroup, string> UpdatedMethod
    {
      get { return _updatedMethod; }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
      }
    }

    static Action<RiaSession, RelationGroup, string> _updatedMethod;

    public static void AddUpdatedMethod(Action<RiaSession, RelationGroup, string> updatedMethod)
    {
      UpdatedMethod += updatedMethod;
    }

    public static void RemoveUpdatedMethod(Action<RiaSession, RelationGroup, string> updatedMethod)
    {
      UpdatedMethod -= updatedMethod;
    }
    #endregion

    #region Saved
    /// <summary>
    /// Runs every registered save handler with the session and this wrapper; nothing happens when
    /// none are registered.
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null)
      {
        SavedMethod(this.RiaSession, this);
      }
    }

    public static Action<RiaSession, RelationGroup> SavedMethod
    {
      get { return _savedMethod; }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _savedMethod, value);
      }
    }

    static Action<RiaSession, RelationGroup> _savedMethod;

    public static void AddSavedMethod(Action<RiaSession, RelationGroup> savedMethod)
    {
      SavedMethod += savedMethod;
    }

    public static void RemoveSavedMethod(Action<RiaSession, RelationGroup> savedMethod)
    {
      SavedMethod -= savedMethod;
    }
    #endregion

    #region Deleted
    /// <summary>
    /// Deleted handlers are invoked the same way as save handlers.
    /// </summary>
    public override void EntityDeleted()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(this.RiaSession, this);
      }
    }

    public static Action<RiaSession, RelationGroup> DeletedMethod
    {
      get { return _deletedMethod; }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
      }
    }

    static Action<RiaSession, RelationGroup> _deletedMethod;

    public static void AddDeletedMethod(Action<RiaSession, RelationGroup> deletedMethod)
    {
      DeletedMethod += deletedMethod;
    }

    public static void RemoveDeletedMethod(Action<RiaSession, RelationGroup> deletedMethod)
    {
      DeletedMethod -= deletedMethod;
    }
    #endregion

    #region AutoProperties 
    /// <summary>
    /// Name is stored directly on the instance, so its setter raises no EntityUpdated and calls no
    /// Touch.
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name
    {
      get { return this.Instance.Name; }
      set { this.Instance.Name = value; }
    }

    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType
    {
      get { return this.Instance.StereoType; }
      set { this.Instance.StereoType = value; }
    }

    /// <summary>
    /// The collection is read-only; membership changes go through the two methods below, which pass
    /// them straight to Instance.
    /// </summary>
    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
      get
      {
        return this.Instance.AllProperties;
      }
    }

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
    /// Description is kept as an attached property record named "Description", in its RTF field.
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public string Description
    {
      get
      {
        // A missing record and a record with a null RTF value both read as an empty string.
        String result = "";

        IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        if (domainElementProperty != null &&
            domainElementProperty.ValueAsRtf != null) 
        {
          result = domainElementProperty.ValueAsRtf;
        }

        return result;
      }
      set
      {
        IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
     
        // When no record exists, a new one is linked to the instance through DomainElement. The
        // update and Touch run here without comparing values, so setting null on an element
        // without a record still creates a record and raises an update.
        if (domainElementProperty == null)
        {
          domainElementProperty = new IDomainElementProperty();
          domainElementProperty.PropertyName = "Description";
          domainElementProperty.DomainElement = Instance;
          domainElementProperty.ValueAsRtf = value;
          EntityUpdated("Description");
          Instance.Touch();
          return;
        }

        // For an existing record, string != compares content, so assigning the same text again
        // raises no update and no Touch.
        if (domainElementProperty.ValueAsRtf != value)
        {
          domainElementProperty.ValueAsRtf = value;
          EntityUpdated("Description");
          Instance.Touch();
        }
      }
    }


    /// <summary>
    /// A new list is built on each read, wrapping every dependency whose subtype name matches.
    /// Adding to or removing from the returned list does not change the entity.
    /// </summary>
    [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecRelationReference")]
    public virtual IList<SpecRelationReference> SpecRelationReferences
    {
      get
      {
        IList<SpecRelationReference> result = new List<SpecRelationReference>();

        if (Instance == null)
        {
          return result;
        }

        foreach (IDomainDependency entity in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecRelationReference"))
        {
          result.Add(new SpecRelationReference(this.RiaSession, entity));
        }
        return result;
      }
    }

    /// <summary>
    /// The getter asks the instance for its parent as an IPackage.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual IPackage Package
    {
      get
      {
        if (Instance == null)
        {
          return null;
        }

        return Instance.GetParentAs<IPackage>();
      }
      // The setter raises no EntityUpdated and calls no Touch, unlike the record-backed setters.
      set
      {
        if (Instance == null)
        {
          return;
        }

        // A null value clears the parent.
        if (value == null)
        {
          Instance.Parent = null;
          return;
        }

        // The parent is reassigned only when it is unset or differs from the value according to
        // Equals.
        if (Instance.Parent == null || !Instance.Parent.Equals(value))
        {
          Instance.Parent = value;
        }
      }
    }


    /// <summary>
    /// Same construction as SpecRelationReferences, but it reads the instance's Servers links
    /// instead of its Dependencies.
    /// </summary>
    [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecRelationReference")]
    public virtual IList<SpecRelationReference> OutgoingSpecRelationReferences
    {
      get
      {
        IList<SpecRelationReference> result = new List<SpecRelationReference>();

        if (Instance == null)
        {
          return result;
        }

        foreach (IDomainDependency entity in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecRelationReference"))
        {
          result.Add(new SpecRelationReference(this.RiaSession, entity));
        }
        return result;
      }
    }


    /// <summary>
    /// Uses the same record pattern as Description, keyed "ReqIfIdentifier", but stores the value
    /// in ValueAsString. Missing or null values read as "".
    /// </summary>
    [DomainElementProperty]
    public System.String ReqIfIdentifier
    {
      get
      {
          String result = "";

          IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
          if (domainElementProperty != null &&
              domainElementProperty.ValueAsString != null) 
          {
            result = domainElementProperty.ValueAsString;
          }

          return result;
      }
      set
      {
        IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
     
        if (domainElementProperty == null)
        {
          domainElementProperty = new IDomainElementProperty();
          domainElementProperty.PropertyName = "ReqIfIdentifier";
          domainElementProperty.DomainElement = Instance;
          domainElementProperty.ValueAsString = value;
          EntityUpdated("ReqIfIdentifier");
          Instance.Touch();
          return;
        }

        // Only a changed value triggers EntityUpdated and Touch.
        if (domainElementProperty.ValueAsString != value)
        {
          domainElementProperty.ValueAsString = value;
          EntityUpdated("ReqIfIdentifier");
          Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Same record pattern as ReqIfIdentifier, keyed "ReqIfAlternativeID".
    /// </summary>
    [DomainElementProperty]
    public System.String ReqIfAlternativeID
    {
      get
      {
          String result = "";

          IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");
          if (domainElementProperty != null &&
              domainElementProperty.ValueAsString != null) 
          {
            result = domainElementProperty.ValueAsString;
          }

          return result;
      }
      set
      {
        IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");
     
        if (domainElementProperty == null)
        {
          domainElementProperty = new IDomainElementProperty();
          domainElementProperty.PropertyName = "ReqIfAlternativeID";
          domainElementProperty.DomainElement = Instance;
          domainElementProperty.ValueAsString = value;
          EntityUpdated("ReqIfAlternativeID");
          Instance.Touch();
          return;
        }

        if (domainElementProperty.ValueAsString != value)
        {
          domainElementProperty.ValueAsString = value;
          EntityUpdated("ReqIfAlternativeID");
          Instance.Touch();
        }
      }
    }


    /// <summary>
    /// Filters the element's own DomainElements by subtype name and wraps each match in a freshly
    /// built list.
    /// </summary>
    [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SourceSpecificationReference")]
    public virtual IList<SourceSpecificationReference> SourceSpecificationReference
    {
      get
      {
        IList<SourceSpecificationReference> result = new List<SourceSpecificationReference>();

        if (Instance == null)
        {
          return result;
        }

        foreach (IDomainElement entity in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SourceSpecificationReference"))
        {
          result.Add(new SourceSpecificationReference(this.RiaSession, entity));
        }
        return result;
      }
    }

    /// <summary>
    /// Unlike the other collections, this one has no Subsets attribute. Its entries come from
    /// GetReferencingDomainElements, which is given the subtype string and the session, rather than
    /// from a collection held on the instance.
    /// </summary>
    public virtual IList<ReqIfExchangeReference> ReqIfExchangeReference
    {
      get
      {
        IList<ReqIfExchangeReference> result = new List<ReqIfExchangeReference>();

        if (Instance == null)
        {
          return result;
        }

        foreach (IDomainElement entity in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference", this.RiaSession))
        {
          result.Add(new ReqIfExchangeReference(this.RiaSession, entity));
        }
        return result;
      }
    }

    /// <summary>
    /// Same construction as SourceSpecificationReference, with the target subtype string.
    /// </summary>
    [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.TargetSpecificationReference")]
    public virtual IList<TargetSpecificationReference> TargetSpecificationReference
    {
      get
      {
        IList<TargetSpecificationReference> result = new List<TargetSpecificationReference>();

        if (Instance == null)
        {
          return result;
        }

        foreach (IDomainElement entity in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.TargetSpecificationReference"))
        {
          result.Add(new TargetSpecificationReference(this.RiaSession, entity));
        }
        return result;
      }
    }

    #region EntityLifecycleUpdated
    /// <summary>
    /// This is a shared static delegate like the others; EntityLifecycleUpdated below is what
    /// invokes it.
    /// </summary>
    public static Action<RiaSession, RelationGroup> EntityLifecycleUpdatedMethod
    {
      get { return _entityLifecycleUpdatedMethod; }
      private set
      {
        System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
      }
    }

    static Action<RiaSession, RelationGroup> _entityLifecycleUpdatedMethod;

    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RelationGroup> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RelationGroup> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
    }

    /// <summary>
    /// Runs the lifecycle handlers with the session and this wrapper when any are registered.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(this.RiaSession, this);
      }
    }
    #endregion
    /// <summary>
    /// Has the same effect as EntityUpdated; the null-conditional call reads the delegate once and
    /// invokes it only when it is non-null.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
    }

    /// <summary>
    /// Returns null, not "", when there is no instance. The text comes from the instance's own
    /// conversion of the "Description" property value.
    /// </summary>
    [QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
    public string DescriptionAsPlainText
    {
      get
      {
        return this.Instance?.GetDomainPropertyValueAsPlainText("Description");
      }
    }
  }
}

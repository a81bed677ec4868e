/*
 * Wraps an IDomainElement entity as a Specification. Name, StereoType and AllProperties pass
 * straight through to the entity, while Description, ReqIfAlternativeID and ReqIfIdentifier are
 * kept as separate property records that are looked up by PropertyName. The relation getters build
 * a new list on each call: they filter the entity's children, servers or referencing elements by
 * an exact SubtypeName string and wrap each match with the same RiaSession. Static delegates hold
 * validation, update, save, delete and lifecycle hooks that every instance shares; Add/Remove
 * methods combine them, and the Entity* overrides invoke them with this wrapper's session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers
{
#region Wrapper classes
#region Specification
/// <summary>
/// Wrapper class; one instance belongs to one RiaSession and one underlying domain element, and
/// both are fixed once a constructor has run.
/// </summary>
[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
public class Specification: AbstractDomainEntityWrapper
{
#region Private fields
/// <summary>
/// Hook delegates are static, so a hook added here runs for every Specification wrapper in the
/// process; each field stays null until a method is added.
/// </summary>
static Func<RiaSession, ReqIfSupportEntityWrappers.Specification, string> _validationMethod;
static Action<RiaSession, ReqIfSupportEntityWrappers.Specification, string> _updatedMethod;
static Action<RiaSession, ReqIfSupportEntityWrappers.Specification> _savedMethod;
static Action<RiaSession, ReqIfSupportEntityWrappers.Specification> _deletedMethod;
#endregion
#region Protected fields
/// <summary>
/// Session passed to every hook invocation and to every child or referencing wrapper this class
/// creates.
/// </summary>
protected RiaSession RiaSession {get; private set;}
#endregion
#region IDomainEntityWrapper Members
/// <summary>
/// The first constructor sets this to a new entity; the second sets it to whatever UnproxyEntity
/// returns for the given instance.
/// </summary>
public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance {get; private set;}

/// <summary>
/// Method to return the instance of the wrapped entity
/// </summary>
public override object GetInstance()
{
    return Instance;
}

/// <summary>
/// Returns true if the entity instance is transient
/// </summary>
public override bool IsEntityTransient
{
    get
    {
        return Instance.IsEntityTransient;
    }
}

/// <summary>
/// Returns true if the entity instance is persistent
/// </summary>
public override bool IsEntityPersistent
{
    get
    {
        return Instance.IsEntityPersistent;
    }
}

/// <summary>
/// Returns true if the entity instance is deleted
/// </summary>
public override bool IsEntityDeleted
{
    get
    {
        return Instance.IsEntityDeleted;
    }
}

#endregion
#region Properties from entity

/// <summary>
/// Getter for element oid
/// </summary>
[DomainElementInstanceProperty]
public long Id
{
    get
    {
        // Returns 0 instead of throwing when no entity is wrapped; Version below follows the same
        // rule.
        return Instance == null? 0:Instance.Id;
    }
}

/// <summary>
/// Getter for entity version
/// </summary>
[DomainElementInstanceProperty]
public long Version
{
    get
    {
        return Instance == null? 0:Instance.Version;
    }
}

/// <summary>
/// Validate method that can be used to apply domain element validation methods on this wrapper entity
/// </summary>
public override string Validate()
{
    // With no validation hooks added, the result is an empty string.
    if (ValidationMethod != null)
    {
        string validationResult = string.Empty;
        // Each delegate in the invocation list is called on its own, because calling a multicast
        // Func directly would return only the last delegate's string and drop the others.
        foreach (Func<RiaSession, ReqIfSupportEntityWrappers.Specification, string> validationMethod in ValidationMethod.GetInvocationList())
        {
            // A newline is added only once the accumulated text is non-empty. For example, results
            // "", "A", "B" give "A", newline, "B". Results "A", "" give "A" followed by a newline,
            // and a null result adds nothing.
            validationResult += (string.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
        }

        return validationResult;
    }

    return string.Empty;
}

/// <summary>
/// Defines a method for domain entity validations defined in generated entity wrapper classes
/// </summary>
public static Func<RiaSession, ReqIfSupportEntityWrappers.Specification, string> ValidationMethod
{
    get { return _validationMethod; }
    // Private setter: only the Add/Remove methods replace the delegate, and the new combined value
    // is stored with an atomic exchange.
    private set { Interlocked.Exchange(ref _validationMethod, value); }
}

/// <summary>
/// Adds a technical component entity validation method
/// </summary>
public static void AddValidationMethod(Func<RiaSession, ReqIfSupportEntityWrappers.Specification, string> validationMethod)
{
    // += combines delegates, so adding the same method twice makes it run twice. -= removes one
    // occurrence, leaves the value unchanged if the method was never added, and yields null once
    // the last method is removed.
    ValidationMethod += validationMethod;
}

/// <summary>
/// Removes a technical component entity validation method
/// </summary>
public static void RemoveValidationMethod(Func<RiaSession, ReqIfSupportEntityWrappers.Specification, string> validationMethod)
{
    ValidationMethod -= validationMethod;
}

/// <summary>
/// Implement IWrapperEntity's entity event "Updated"
/// </summary>
public override void EntityUpdated(string propertyName)
{
    // Every update hook runs in the order it was added; an exception thrown by one stops the hooks
    // after it.
    if (UpdatedMethod != null)
    {
        UpdatedMethod(RiaSession, this, propertyName);
    }
}

/// <summary>
/// Receives the session, this wrapper and the name of the changed property; the property setters
/// below supply that name.
/// </summary>
public static Action<RiaSession, ReqIfSupportEntityWrappers.Specification, string> UpdatedMethod
{
    get { return _updatedMethod; }
    private set { Interlocked.Exchange(ref _updatedMethod, value); }
}

/// <summary>
/// Adds a technical component entity change notification method, that's called when a property defined in class's partial is set to a new value.
/// </summary>
public static void AddUpdatedMethod(Action<RiaSession, ReqIfSupportEntityWrappers.Specification, string> updatedMethod)
{
    UpdatedMethod += updatedMethod;
}

/// <summary>
/// Removes a technical component entity change notification method
/// </summary>
public static void RemoveUpdatedMethod(Action<RiaSession, ReqIfSupportEntityWrappers.Specification, string> updatedMethod)
{
    UpdatedMethod -= updatedMethod;
}

/// <summary>
/// Implement IEntityWrapper's entity event "Saved"
/// </summary>
public override void EntitySaved()
{
    // Invokes all save hooks with this wrapper's session, or does nothing when none are added.
    if (SavedMethod != null)
    {
        SavedMethod(RiaSession, this);
    }
}

public static Action<RiaSession, ReqIfSupportEntityWrappers.Specification> SavedMethod
{
    get { return _savedMethod; }
    private set { Interlocked.Exchange(ref _savedMethod, value); }
}

/// <summary>
/// Adds a technical component entity save notification method
/// </summary>
public static void AddSavedMethod(Action<RiaSession, ReqIfSupportEntityWrappers.Specification> savedMethod)
{
    SavedMethod += savedMethod;
}

/// <summary>
/// Removes a technical component entity save notification method
/// </summary>
public static void RemoveSavedMethod(Action<RiaSession, ReqIfSupportEntityWrappers.Specification> savedMethod)
{
    SavedMethod -= savedMethod;
}

/// <summary>
/// Implement IEntityWrapper's entity event "Deleted"
/// </summary>
public override void EntityDeleted()
{
    // Invokes all delete hooks with this wrapper's session, or does nothing when none are added.
    if (DeletedMethod != null)
    {
        DeletedMethod(RiaSession, this);
    }
}

public static Action<RiaSession, ReqIfSupportEntityWrappers.Specification> DeletedMethod
{
    get { return _deletedMethod; }
    private set { Interlocked.Exchange(ref _deletedMethod, value); }
}

/// <summary>
/// Adds a technical component entity deletion notification method
/// </summary>
public static void AddDeletedMethod(Action<RiaSession, ReqIfSupportEntityWrappers.Specification> deletedMethod)
{
    DeletedMethod += deletedMethod;
}

/// <summary>
/// Removes a technical component entity deletion notification method
/// </summary>
public static void RemoveDeletedMethod(Action<RiaSession, ReqIfSupportEntityWrappers.Specification> deletedMethod)
{
    DeletedMethod -= deletedMethod;
}

/// <summary>
/// Getter and setter for 'Name' field.
/// </summary>
[DomainElementInstanceProperty]
public string Name
{
    get
    {
        // Plain pass-through to the entity; unlike the record-backed properties below, this setter
        // does not call EntityUpdated or Touch.
        return Instance.Name;
    }
    set
    {
        Instance.Name = value;
    }
}

/// <summary>
/// Getter and setter for relationship 'StereoType'.
/// </summary>
[Subsets(typeof(IElement), "StereoType")]
public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
{
    get
    {
        // Pass-through in both directions; the wrapper adds no change notification for the
        // stereotype.
        return Instance.StereoType;
    }
    set
    {
        Instance.StereoType = value;
    }
}

/// <summary>
/// Getter for derived property 'AllProperties'
/// </summary>
[Subsets(typeof(IElement), "AllProperties")]
public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
{
    get
    {
        // Read-only view; the collection is changed only through AddItemToAllProperties and
        // RemoveItemFromAllProperties, which go straight to the entity.
        return Instance.AllProperties;
    }
}

/// <summary>
/// Adds an item to the collection of 'AllProperties'
/// </summary>
public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
{
    Instance.AddItemToAllProperties(item);
}

/// <summary>
/// Removes an item from the collection of 'AllProperties'
/// </summary>
public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
{
    Instance.RemoveItemFromAllProperties(item);
}

#endregion
#region Constructors
/// <summary>
/// Creates a new entity for the session; session must not be null.
/// </summary>
public Specification(RiaSession session)
{
    if (session == null)
    {
        throw new ArgumentNullException("session");
    }

    RiaSession = session;
    Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
    // Stamps the new element with this class's full type name; the list getters recognise element
    // kinds by the same kind of SubtypeName string.
    Instance.SubtypeName = typeof(ReqIfSupportEntityWrappers.Specification).FullName;
    
}

/// <summary>
/// Wraps an existing element; both session and instance are required, and SubtypeName is left as
/// the element already has it.
/// </summary>
public Specification(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
{
    if (session == null)
    {
        throw new ArgumentNullException("session");
    }

    if (instance == null)
    {
        throw new ArgumentNullException("instance");
    }

    RiaSession = session;
    // Stores the unproxied entity returned for this session rather than the passed reference.
    Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
}
#endregion
#region Properties from partial

/// <summary>
/// Getter and setter for the property 'Description'.
/// </summary>
[DomainElementProperty]
[LargeTextFormat("RTF")]
public string Description
{
    get
    {
        // Starts as "" so the getter returns an empty string, never null, when no record exists or
        // its RTF value is null.
        string retVal = "";
        // Finds the first record named "Description"; the value is held in the record's RTF slot,
        // matching the RTF LargeTextFormat attribute.
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty instanceProp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        if (instanceProp != null && instanceProp.ValueAsRtf != null)
        {
            retVal = instanceProp.ValueAsRtf;
        }

        return retVal;
    }
    set
    {
        // Looks up the same record by name so the getter and setter agree on which record holds
        // the value.
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty instanceProp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        if (instanceProp == null)
        {
            // With no record yet, a new one is created and linked to the entity through
            // DomainElement; in this branch hooks and Touch always run, even when the value is
            // null or empty.
            instanceProp = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
            instanceProp.PropertyName = "Description";
            instanceProp.DomainElement = Instance;
            instanceProp.ValueAsRtf = value;
            // Hooks run after the value is assigned, then Touch marks the entity changed.
            EntityUpdated("Description");
            Instance.Touch();
        }
        else
        {
            // String != compares text by value, so setting the same text twice stores and notifies
            // only once; for example "x" then "x" fires one update.
            if (instanceProp.ValueAsRtf != value)
            {
                instanceProp.ValueAsRtf = value;
                EntityUpdated("Description");
                Instance.Touch();
            }
        }
    }
}

/// <summary>
/// Getter for the child 'SpecHierarchies' relation.
/// </summary>
[Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
public virtual IList<ReqIfSupportEntityWrappers.SpecHierarchy> SpecHierarchies
{
    get
    {
        // A fresh list on each call; adding to or removing from it does not change the entity.
        IList<ReqIfSupportEntityWrappers.SpecHierarchy> retVal = new List<ReqIfSupportEntityWrappers.SpecHierarchy>();
        if (Instance == null)
            return retVal;
        
        // Only direct children whose SubtypeName equals this exact string are included, and each
        // is wrapped anew with this session.
        foreach(var instanceObj in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy"))
        {
            retVal.Add(new ReqIfSupportEntityWrappers.SpecHierarchy(RiaSession, instanceObj));
        }

        return retVal;
    }
}

/// <summary>
/// Getter and setter for the property 'ReqIfAlternativeID'.
/// </summary>
[DomainElementProperty]
public string ReqIfAlternativeID
{
    get
    {
        // Same record pattern as Description, but the value is read from ValueAsString, and "" is
        // returned for a missing record or null value.
        string retVal = "";
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty instanceProp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");
        if (instanceProp != null && instanceProp.ValueAsString != null)
        {
            retVal = instanceProp.ValueAsString;
        }

        return retVal;
    }
    set
    {
        // Creates the record on first set and notifies; after that, hooks run and Touch is called
        // only when the stored string differs.
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty instanceProp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfAlternativeID");
        if (instanceProp == null)
        {
            instanceProp = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
            instanceProp.PropertyName = "ReqIfAlternativeID";
            instanceProp.DomainElement = Instance;
            instanceProp.ValueAsString = value;
            EntityUpdated("ReqIfAlternativeID");
            Instance.Touch();
        }
        else
        {
            if (instanceProp.ValueAsString != value)
            {
                instanceProp.ValueAsString = value;
                EntityUpdated("ReqIfAlternativeID");
                Instance.Touch();
            }
        }
    }
}

/// <summary>
/// Getter and setter for the parent 'Package' relation.
/// </summary>
[Subsets(typeof(IElement), "Owner")]
public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage Package
{
    get
    {
        if (Instance == null)
            return null;

        // Reads the parent through GetParentAs typed as IPackage; returns null when no entity is
        // wrapped.
        return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>();
    }
    set
    {
        // Setting a package on a wrapper without an entity is silently ignored.
        if (Instance == null)
            return;

        if (value == null)
        {
            // Null clears the parent.
            Instance.Parent = null;
        }
        else
        {
            // Assigns only when the current parent is null or differs by Equals, so setting the
            // same package again leaves Parent untouched.
            if (Instance.Parent == null || !Instance.Parent.Equals(value))
            {
                Instance.Parent = value;
            }
        }
    }
}

/// <summary>
/// Getter and setter for the property 'ReqIfIdentifier'.
/// </summary>
[DomainElementProperty]
public string ReqIfIdentifier
{
    get
    {
        // Same record pattern as ReqIfAlternativeID, using the "ReqIfIdentifier" name and
        // ValueAsString, with "" for a missing or null value.
        string retVal = "";
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty instanceProp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
        if (instanceProp != null && instanceProp.ValueAsString != null)
        {
            retVal = instanceProp.ValueAsString;
        }

        return retVal;
    }
    set
    {
        // First set creates the linked record and notifies; later sets notify and Touch only when
        // the string changes.
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty instanceProp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfIdentifier");
        if (instanceProp == null)
        {
            instanceProp = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
            instanceProp.PropertyName = "ReqIfIdentifier";
            instanceProp.DomainElement = Instance;
            instanceProp.ValueAsString = value;
            EntityUpdated("ReqIfIdentifier");
            Instance.Touch();
        }
        else
        {
            if (instanceProp.ValueAsString != value)
            {
                instanceProp.ValueAsString = value;
                EntityUpdated("ReqIfIdentifier");
                Instance.Touch();
            }
        }
    }
}

/// <summary>
/// Getter for the referencing 'ReqIfExchangeReference' relation.
/// </summary>
public virtual IList<ReqIfSupportEntityWrappers.ReqIfExchangeReference> ReqIfExchangeReference
{
    get
    {
        // Empty list, not null, when no entity is wrapped.
        IList<ReqIfSupportEntityWrappers.ReqIfExchangeReference> retVal = new List<ReqIfSupportEntityWrappers.ReqIfExchangeReference>();
        if (Instance == null)
            return retVal;

        // Asks the entity, through the session, for elements of this subtype that reference it;
        // the resulting list is rebuilt and rewrapped on every get.
        IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement> referencing = Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference", RiaSession);
        foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instanceObj in referencing)
        {
            retVal.Add(new ReqIfSupportEntityWrappers.ReqIfExchangeReference(RiaSession, instanceObj));
        }

        return retVal;
    }
}

/// <summary>
/// Getter for the referencing 'SourceSpecificationReferences' relation.
/// </summary>
public virtual IList<ReqIfSupportEntityWrappers.SourceSpecificationReference> SourceSpecificationReferences
{
    get
    {
        IList<ReqIfSupportEntityWrappers.SourceSpecificationReference> retVal = new List<ReqIfSupportEntityWrappers.SourceSpecificationReference>();
        if (Instance == null)
            return retVal;

        // Same lookup as ReqIfExchangeReference, restricted to the SourceSpecificationReference
        // subtype.
        IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement> referencing = Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SourceSpecificationReference", RiaSession);
        foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instanceObj in referencing)
        {
            retVal.Add(new ReqIfSupportEntityWrappers.SourceSpecificationReference(RiaSession, instanceObj));
        }

        return retVal;
    }
}

/// <summary>
/// Getter for the referencing 'TargetSpecificationReferences' relation.
/// </summary>
public virtual IList<ReqIfSupportEntityWrappers.TargetSpecificationReference> TargetSpecificationReferences
{
    get
    {
        IList<ReqIfSupportEntityWrappers.TargetSpecificationReference> retVal = new List<ReqIfSupportEntityWrappers.TargetSpecificationReference>();
        if (Instance == null)
            return retVal;

        // Same lookup, restricted to the TargetSpecificationReference subtype.
        IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement> referencing = Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.TargetSpecificationReference", RiaSession);
        foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instanceObj in referencing)
        {
            retVal.Add(new ReqIfSupportEntityWrappers.TargetSpecificationReference(RiaSession, instanceObj));
        }

        return retVal;
    }
}

/// <summary>
/// Getter for the reference 'SpecificationAttachRship' relation.
/// </summary>
[Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecificationAttachRship")]
public virtual IList<ReqIfSupportEntityWrappers.SpecificationAttachRship> SpecificationAttachRship
{
    get
    {
        // New list on each call; empty when no entity is wrapped.
        IList<ReqIfSupportEntityWrappers.SpecificationAttachRship> retVal = new List<ReqIfSupportEntityWrappers.SpecificationAttachRship>();
        if (Instance == null)
            return retVal;

        // Servers are first narrowed to IDomainDependency and then to this exact SubtypeName, so
        // servers of any other type or subtype are skipped.
        foreach(var instanceObj in Instance.Servers.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecificationAttachRship"))
        {
            retVal.Add(new ReqIfSupportEntityWrappers.SpecificationAttachRship(RiaSession, instanceObj));
        }

        return retVal;
    }
}
#endregion
#region Methods invoked by EntityService
#region Method: EntityLifecycleUpdated
/// <summary>
/// Lifecycle hook store, shared by all instances and null until a method is added.
/// </summary>
private static Action<RiaSession, ReqIfSupportEntityWrappers.Specification> _entityLifecycleUpdatedMethod;
public static Action<RiaSession, ReqIfSupportEntityWrappers.Specification> EntityLifecycleUpdatedMethod
{
    get { return _entityLifecycleUpdatedMethod; }
    // Private setter with atomic store, so outside code can change the hooks only through the
    // Add/Remove methods below.
    private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
}

public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ReqIfSupportEntityWrappers.Specification> entityLifecycleUpdatedMethod)
{
    // Delegate combination: duplicates run twice, and removing the last method sets the value back
    // to null.
    EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
}

public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ReqIfSupportEntityWrappers.Specification> entityLifecycleUpdatedMethod)
{
    EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
}

/// <summary>
/// Executes the 'EntityLifecycleUpdated' method
/// </summary>
public override void EntityLifecycleUpdated()
{
    // Runs every lifecycle hook with this wrapper's session, or nothing when none are added.
    if (EntityLifecycleUpdatedMethod != null)
        EntityLifecycleUpdatedMethod(RiaSession, this);
}
#endregion
#region Method: InvokeUpdatedMethods

/// <summary>
/// Executes all methods added to method 'UpdatedMethod'
/// </summary>
public override void InvokeUpdatedMethods(string propertyName)
{
    // Same effect as EntityUpdated: the null-conditional call skips invocation when no update
    // hooks exist.
    UpdatedMethod?.Invoke(RiaSession, this, propertyName);
}
#endregion
#endregion
#region Queries
#region Query property: 'DescriptionAsPlainText'
/// <summary>
/// Read-only query property; it has no setter and is computed from the Description record.
/// </summary>
[QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
public string DescriptionAsPlainText
{
    get
    {
        // Returns null when no entity is wrapped; otherwise it converts the stored "Description"
        // value to plain text on the entity.
        return Instance?.GetDomainPropertyValueAsPlainText("Description");
    }
}
#endregion
#endregion
}
#endregion
#endregion
}

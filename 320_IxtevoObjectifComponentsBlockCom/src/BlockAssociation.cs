/*
 * Presents a stored IDomainDependency entity as a block association between two Block wrappers.
 * Simple values such as cardinalities, role names, navigability flags and the RTF description live
 * as named rows in the entity's DomainDependencyProperties collection. Each setter looks up its
 * row by PropertyName, creates the row or changes it only on a real difference, then calls
 * EntityUpdated and Touch. The parent, endpoint and child accessors build fresh wrappers on every
 * read, keeping only entities whose SubtypeName equals the expected wrapper's full type name.
 * Static multicast delegates hold validation, update, save, delete and lifecycle handlers shared
 * by every instance, and the overridden hooks call them with the wrapper's session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
/// <summary>
/// The wrapper keeps the session it was built with and passes it to every handler call and to every
/// wrapper it creates for related entities.
/// </summary>
[DomainEntityWrapper(typeof(IDomainDependency))]
public class BlockAssociation : AbstractDomainEntityWrapper
{
    // Fields
    private static System.Func<RiaSession, BlockAssociation, string> _validationMethod;
    private static System.Action<RiaSession, BlockAssociation, string> _updatedMethod;
    private static System.Action<RiaSession, BlockAssociation> _deletedMethod;
    private static System.Action<RiaSession, BlockAssociation> _savedMethod;
    /// <summary>
    /// Handler chain called by EntityLifecycleUpdated, set up through
    /// AddEntityLifecycleUpdatedMethod and RemoveEntityLifecycleUpdatedMethod.
    /// </summary>
    private static System.Action<RiaSession, BlockAssociation> _entityLifecycleUpdatedMethod;

    // Properties
    protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }

    public IDomainDependency Instance { get; private set; }
    /// <summary>
    /// Returns the entity stored by the constructor; for an existing entity this is the result of
    /// UnproxyEntity, not necessarily the object passed in.
    /// </summary>
    public override object GetInstance() { return Instance; }

    /// <summary>
    /// These three state flags are read straight from the wrapped entity, without the null check
    /// that Id and Version make.
    /// </summary>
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
    public long Id
    {
        get
        {
            // Gives 0 rather than throwing when no entity is wrapped.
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
    /// Each handler is called one by one through GetInvocationList because calling a multicast Func
    /// directly would return only the last handler's string.
    /// </summary>
    public override string Validate()
    {
        string result = string.Empty;
        if (ValidationMethod != null)
        {
            foreach (System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, BlockAssociation, System.String> internalMethod in ValidationMethod.GetInvocationList().Cast<System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, BlockAssociation, System.String>>())
            {
                // A newline goes before each handler's text once the accumulated result is
                // non-empty. With handlers returning "A", "B" and "C" the result is "A" + NewLine +
                // "B" + NewLine + "C". If there are no handlers, or all return empty strings, the
                // result is empty.
                result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + internalMethod(RiaSession, this);
            }
        }
        return result;
    }
    /// <summary>
    /// The setter is private, so the chain changes only through AddValidationMethod and
    /// RemoveValidationMethod.
    /// </summary>
    public static System.Func<RiaSession, BlockAssociation, string> ValidationMethod
    {
        get
        {
            return _validationMethod;
        }
        private set
        {
            // Interlocked.Exchange writes the new delegate reference as one atomic store.
            System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }
    }
    [DomainElementInstanceProperty]
    public string Name
    {
        get { return Instance.Name; }
        set { Instance.Name = value; }
    }
    /// <summary>
    /// Passes straight through to the entity's stereotype, with no change notification from this
    /// wrapper.
    /// </summary>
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

    /// <summary>
    /// Delegates to the entity; this wrapper does not call EntityUpdated or Touch for collection
    /// changes.
    /// </summary>
    public void AddItemToAllProperties(IProperty item)
    {
        Instance.AddItemToAllProperties(item);
    }
    public void RemoveItemFromAllProperties(IProperty item)
    {
        Instance.RemoveItemFromAllProperties(item);
    }

    /// <summary>
    /// Constructor for creating a wrapper to an existing instance.
    /// </summary>
    public BlockAssociation(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency instance)
    {
        // Both arguments are required, so an existing-entity wrapper always starts with a session
        // and a non-null entity reference.
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }
        if (instance == null)
        {
            throw new ArgumentNullException("instance");
        }

        RiaSession = session;
        Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
    }

    /// <summary>
    /// Constructor for creating a wrapper for a new transient instance.
    /// </summary>
    public BlockAssociation(Ixtevo.RiaFramework.RiaServices.RiaSession session)
    {
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }

        RiaSession = session;

        // Creates a new transient entity owned by this wrapper from the moment it exists.
        Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency ();

        // Stamps the full wrapper type name, the same convention the getters below use to
        // recognise Block, BlockAssociationLink and ReferencePropertyReference entities.
        Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation";
    }


    [DomainElementProperty]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public string FirstCardinality
    {
        get
        {
            // Never returns null: a missing row or a row whose ValueAsString is null both give "".
            string result = "";
            // FirstOrDefault takes the first row with this name; any later duplicate rows are
            // ignored by both getter and setter.
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "FirstCardinality");
            if (prop != null && prop.ValueAsString != null)
            {
                result = prop.ValueAsString;
            }
            return result;
        }
        set
        {
            // The setter reuses the same lookup, so it reads and writes the same row the getter
            // uses.
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "FirstCardinality");
            if (prop == null)
            {
                // With no row yet, one is created and tied to the entity through DomainDependency;
                // this path notifies even when value is null or empty.
                prop = new IDomainDependencyProperty();
                prop.PropertyName = "FirstCardinality";
                prop.DomainDependency = Instance;
                prop.ValueAsString = value;
                EntityUpdated("FirstCardinality");
                Instance.Touch();
            }
            else if (prop.ValueAsString != value)
            {
                // Example: setting "1..*" over "0..1" stores the new string, then notifies and
                // touches; setting "1..*" again matches the stored value, so nothing fires.
                prop.ValueAsString = value;
                // The value is stored before EntityUpdated runs, so an update handler that reads
                // FirstCardinality in this branch gets the new value.
                EntityUpdated("FirstCardinality");
                Instance.Touch();
            }
        }
    }

    /// <summary>
    /// Same row-based storage as FirstCardinality, but without the QueryAccessRestriction
    /// attribute.
    /// </summary>
    [DomainElementProperty]
    public string FirstRoleName
    {
        get
        {
            string result = "";
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "FirstRoleName");
            if (prop != null && prop.ValueAsString != null)
            {
                result = prop.ValueAsString;
            }
            return result;
        }
        set
        {
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "FirstRoleName");
            if (prop == null)
            {
                prop = new IDomainDependencyProperty();
                prop.PropertyName = "FirstRoleName";
                prop.DomainDependency = Instance;
                prop.ValueAsString = value;
                EntityUpdated("FirstRoleName");
                Instance.Touch();
            }
            else if (prop.ValueAsString != value)
            {
                prop.ValueAsString = value;
                EntityUpdated("FirstRoleName");
                Instance.Touch();
            }
        }
    }

    [DomainElementProperty]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public Boolean FirstEndIsNavigable
    {
        get
        {
            // A missing row and a row with a null ValueAsBool both read as false, so an unset flag
            // cannot be told apart from false.
            Boolean result = false;
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "FirstEndIsNavigable");
            if (prop != null)
            {
                if (prop.ValueAsBool.HasValue)
                {
                    result = prop.ValueAsBool.Value;
                }
            }
            return result;
        }
        set
        {
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "FirstEndIsNavigable");
            if (prop == null)
            {
                prop = new IDomainDependencyProperty();
                prop.PropertyName = "FirstEndIsNavigable";
                prop.DomainDependency = Instance;
                // The new row gets the value and always notifies, even when value is false and the
                // getter would already have returned false.
                prop.ValueAsBool = value;
                EntityUpdated("FirstEndIsNavigable");
                Instance.Touch();
            }
            else if (prop.ValueAsBool != value)
            {
                // Reached when the stored bool? differs from value; a stored null differs from
                // both true and false, so assigning false to such a row writes and notifies.
                prop.ValueAsBool = value;
                EntityUpdated("FirstEndIsNavigable");
                Instance.Touch();
            }
        }
    }

    /// <summary>
    /// Same storage and notification scheme as FirstCardinality, under its own property name.
    /// </summary>
    [DomainElementProperty]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public string SecondCardinality
    {
        get
        {
            string result = "";
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "SecondCardinality");
            if (prop != null && prop.ValueAsString != null)
            {
                result = prop.ValueAsString;
            }
            return result;
        }
        set
        {
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "SecondCardinality");
            if (prop == null)
            {
                prop = new IDomainDependencyProperty();
                prop.PropertyName = "SecondCardinality";
                prop.DomainDependency = Instance;
                prop.ValueAsString = value;
                EntityUpdated("SecondCardinality");
                Instance.Touch();
            }
            else if (prop.ValueAsString != value)
            {
                prop.ValueAsString = value;
                EntityUpdated("SecondCardinality");
                Instance.Touch();
            }
        }
    }

    /// <summary>
    /// Counterpart of FirstRoleName, stored in the SecondRoleName row.
    /// </summary>
    [DomainElementProperty]
    public string SecondRoleName
    {
        get
        {
            string result = "";
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "SecondRoleName");
            if (prop != null && prop.ValueAsString != null)
            {
                result = prop.ValueAsString;
            }
            return result;
        }
        set
        {
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "SecondRoleName");
            if (prop == null)
            {
                prop = new IDomainDependencyProperty();
                prop.PropertyName = "SecondRoleName";
                prop.DomainDependency = Instance;
                prop.ValueAsString = value;
                EntityUpdated("SecondRoleName");
                Instance.Touch();
            }
            else if (prop.ValueAsString != value)
            {
                prop.ValueAsString = value;
                EntityUpdated("SecondRoleName");
                Instance.Touch();
            }
        }
    }

    /// <summary>
    /// Counterpart of FirstEndIsNavigable with the same defaults: absent or null reads as false.
    /// </summary>
    [DomainElementProperty]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public Boolean SecondEndIsNavigable
    {
        get
        {
            Boolean result = false;
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "SecondEndIsNavigable");
            if (prop != null)
            {
                if (prop.ValueAsBool.HasValue)
                {
                    result = prop.ValueAsBool.Value;
                }
            }
            return result;
        }
        set
        {
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "SecondEndIsNavigable");
            if (prop == null)
            {
                prop = new IDomainDependencyProperty();
                prop.PropertyName = "SecondEndIsNavigable";
                prop.DomainDependency = Instance;
                prop.ValueAsBool = value;
                EntityUpdated("SecondEndIsNavigable");
                Instance.Touch();
            }
            else if (prop.ValueAsBool != value)
            {
                prop.ValueAsBool = value;
                EntityUpdated("SecondEndIsNavigable");
                Instance.Touch();
            }
        }
    }
    
    [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink")]
    public virtual IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink> BlockAssociationLinks
    {
        get
        {
            // A new list is built on every read, so adding to or removing from it does not change
            // the entity.
            var targetValue = new List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink>();
            if (Instance == null) return targetValue;
            // Only diagram edges whose SubtypeName names BlockAssociationLink are kept; other
            // diagram elements are skipped.
            foreach (var diagramEdge in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink"))
            {
                // Each read creates new wrapper objects, so wrappers from two reads are never the
                // same references.
                targetValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink(RiaSession, diagramEdge));
            }
            return targetValue;
        }
    }

    [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block ParentBlock
    {
        get
        {
            if (Instance == null)
            {
                return null;
            }
            // The parent is wrapped only when its SubtypeName names Block; a parent of another
            // subtype gives null here even though Instance.Parent is set.
            IDomainElement element = Instance.GetParentAs<IDomainElement>();
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block result = null;
           if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
              {
                  // The new Block wrapper shares this wrapper's session.
                  result = new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(RiaSession, element);
              }
            return result;
        }
        // Unlike the stored properties, this setter does not call EntityUpdated or Touch.
        set         {
            if (Instance == null)
            {
                return;
            }
            // Null clears the parent; otherwise it is reassigned only when the current parent is
            // null or not Equal to the new block's entity.
            if (value == null)
            {
                Instance.Parent = null;
            }
            else if (Instance.Parent == null || Instance.Parent.Equals(value.Instance) == false)            {
                Instance.Parent = value.Instance;
            }
        }
    }

    /// <summary>
    /// SecondBlock is backed by the entity's ServerElement; FirstBlock below is backed by
    /// ClientElement.
    /// </summary>
    [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block SecondBlock
    {
        get
        {
            if (Instance == null)
            {
                return null;
            }
            // As with ParentBlock, a server element of another subtype reads as null.
            IDomainElement element = Instance.GetServerElementAs<IDomainElement>();
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block result = null;
           if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
              {
                  result = new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(RiaSession, element);
              }
            return result;
        }
        // Same assign-only-on-change pattern as ParentBlock, applied to ServerElement.
        set         {
            if (Instance == null)
            {
                return;
            }
            if (value == null)
            {
                Instance.ServerElement = null;
            }
            else if (Instance.ServerElement == null || Instance.ServerElement.Equals(value.Instance) == false)            {
                Instance.ServerElement = value.Instance;
            }
        }
    }

    [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    public virtual global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block FirstBlock
    {
        get
        {
            if (Instance == null)
            {
                return null;
            }
            // Reads ClientElement and keeps it only when it is a Block.
            IDomainElement element = Instance.GetClientElementAs<IDomainElement>();
            global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block result = null;
           if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
              {
                  result = new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block(RiaSession, element);
              }
            return result;
        }
        // Same assign-only-on-change pattern, applied to ClientElement.
        set         {
            if (Instance == null)
            {
                return;
            }
            if (value == null)
            {
                Instance.ClientElement = null;
            }
            else if (Instance.ClientElement == null || Instance.ClientElement.Equals(value.Instance) == false)            {
                Instance.ClientElement = value.Instance;
            }
        }
    }

    /// <summary>
    /// Stored in the row's ValueAsRtf field rather than ValueAsString; missing or null reads as "".
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public string Description
    {
        get
        {
            string result = "";
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
            if (prop != null && prop.ValueAsRtf != null)
            {
                result = prop.ValueAsRtf;
            }
            return result;
        }
        set
        {
            var prop = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
            if (prop == null)
            {
                prop = new IDomainDependencyProperty();
                prop.PropertyName = "Description";
                prop.DomainDependency = Instance;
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
    /// Collects related domain elements whose SubtypeName names ReferencePropertyReference, wrapped
    /// fresh on each read.
    /// </summary>
    [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference")]
    public virtual IList<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference> ReferencePropertyReferences
    {
        get
        {
            var targetValue = new List<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference>();
            if (Instance == null) return targetValue;
            foreach (var domainElement in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference"))
            {
                targetValue.Add(new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferencePropertyReference(RiaSession, domainElement));
            }
            return targetValue;
        }
    }

    /// <summary>
    /// Calls the whole UpdatedMethod chain with the changed property name; multicast handlers run
    /// in the order they were added, and an exception from one stops the rest.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        
    }
    /// <summary>
    /// Private setter: the chain changes only through AddUpdatedMethod and RemoveUpdatedMethod.
    /// </summary>
    public static Action<RiaSession, BlockAssociation, string> UpdatedMethod
    {
        get { return _updatedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }


    /// <summary>
    /// Hook that runs every registered delete handler for this wrapper; it does nothing when none
    /// is registered.
    /// </summary>
    public override void EntityDeleted()
    {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        
    }
    public static Action<RiaSession, BlockAssociation> DeletedMethod
    {
        get { return _deletedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }

    /// <summary>
    /// Delegate.Combine accepts a null chain, so the first registration needs no special case;
    /// adding the same handler twice makes it run twice.
    /// </summary>
    public static void AddValidationMethod(System.Func<RiaSession, BlockAssociation, string> validationMethod)
    {
        ValidationMethod = (System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession,Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation,System.String>)System.Delegate.Combine(ValidationMethod, validationMethod);
    }
    /// <summary>
    /// Delegate.Remove drops the last matching occurrence; removing an unregistered handler leaves
    /// the chain as it was, and removing the only one leaves null.
    /// </summary>
    public static void RemoveValidationMethod(System.Func<RiaSession, BlockAssociation, string> validationMethod)
    {
        ValidationMethod = (System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession,Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation,System.String>)System.Delegate.Remove(ValidationMethod, validationMethod);
    }
    /// <summary>
    /// Handlers added here receive the session, the wrapper and the property name passed to
    /// EntityUpdated or InvokeUpdatedMethods.
    /// </summary>
    public static void AddUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, BlockAssociation, string> updatedMethod)
    {
        UpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession,Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation,System.String>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
    }
    public static void RemoveUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, BlockAssociation, string> updatedMethod)
    {
        UpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession,Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation,System.String>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Hook that runs every registered save handler with this wrapper's session.
    /// </summary>
    public override void EntitySaved()
    {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        
    }
    public static Action<RiaSession, BlockAssociation> SavedMethod
    {
        get { return _savedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }

    /// <summary>
    /// Same Combine pattern as the other Add methods, for the save chain.
    /// </summary>
    public static void AddSavedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, BlockAssociation> savedMethod)
    {
        SavedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession,Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation>)System.Delegate.Combine(SavedMethod, savedMethod);
    }
    public static void RemoveSavedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, BlockAssociation> savedMethod)
    {
        SavedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession,Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation>)System.Delegate.Remove(SavedMethod, savedMethod);
    }
    /// <summary>
    /// Same Combine pattern, for the delete chain read by EntityDeleted.
    /// </summary>
    public static void AddDeletedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, BlockAssociation> deletedMethod)
    {
        DeletedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession,Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation>)System.Delegate.Combine(DeletedMethod, deletedMethod);
    }
    public static void RemoveDeletedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, BlockAssociation> deletedMethod)
    {
        DeletedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession,Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation>)System.Delegate.Remove(DeletedMethod, deletedMethod);
    }

    public static Action<RiaSession, BlockAssociation> EntityLifecycleUpdatedMethod
    {
        get { return _entityLifecycleUpdatedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
    }

    /// <summary>
    /// Same Combine pattern, for the lifecycle chain.
    /// </summary>
    public static void AddEntityLifecycleUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, BlockAssociation> entityLifecycleUpdatedMethod)
    {
        EntityLifecycleUpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession,Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }
    public static void RemoveEntityLifecycleUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, BlockAssociation> entityLifecycleUpdatedMethod)
    {
        EntityLifecycleUpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession,Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Hook that passes lifecycle changes to every registered handler; it does nothing when the
    /// chain is null.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        
    }

    /// <summary>
    /// Runs the same update handlers with the same arguments as EntityUpdated.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
        if (UpdatedMethod != null)
        {
            UpdatedMethod(RiaSession, this, propertyName);
        }
    }


    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public System.String DescriptionAsPlainText
    {
        // The null-conditional call returns null when no entity is wrapped, unlike Description,
        // which gives "" for missing text.
        get { return Instance?.GetDomainPropertyValueAsPlainText("Description"); }
    }

}
}

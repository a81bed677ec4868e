/*
 * Wraps a generic domain element whose subtype name marks it as a block value type, and gives
 * typed access to its name, stereotype, properties, parent, RTF description and related elements.
 * Reads and writes go straight to the wrapped Instance. Each related-element list filters the
 * instance's contained elements, referencing elements, dependencies or diagram nodes by an exact
 * subtype-name string, then wraps each match in its own wrapper class with the same session.
 * Lifecycle hooks for validate, updated, deleted, saved and lifecycle-updated are static multicast
 * delegate slots shared by every wrapper of this type; they are built with the Add/Remove methods
 * and called by the overridden entity methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
/// <summary>
/// Represents a <see cref= "Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement" /> of subtype BlockValueType in a <see cref="RiaSession" />.
/// </summary>
[DomainEntityWrapper(typeof(IDomainElement))]
[AllowedCopyMoveActionAttribute(CopyMoveAction.Move | CopyMoveAction.Link)]
public class BlockValueType : AbstractDomainEntityWrapper
{
    #region common

    /// <summary>
    /// Static, so one validation chain serves every BlockValueType wrapper; it is a multicast
    /// delegate, and Validate calls its members one at a time to collect each message.
    /// </summary>
    private static Func<RiaSession, BlockValueType, string> _validationMethod;
    /// <summary>
    /// Updated handlers also receive the changed property name, as passed by EntityUpdated or
    /// InvokeUpdatedMethods.
    /// </summary>
    private static Action<RiaSession, BlockValueType, string> _updatedMethod;
    private static Action<RiaSession, BlockValueType> _deletedMethod;
    private static Action<RiaSession, BlockValueType> _savedMethod;
    private static Action<RiaSession, BlockValueType> _entityLifecycleUpdatedMethod;

    /// <summary>
    /// Kept so that every child wrapper built by the collection getters is created in the same
    /// session as this wrapper.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    public IDomainElement Instance { get; private set; }

    public override object GetInstance()
    {
        return Instance;
    }

    /// <summary>
    /// These state flags read Instance without a null check, unlike Id and Version, which fall back
    /// to 0.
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
    ///  Returns the Id attribute of the wrapped IElement instance or 0, if there is no instance.
    /// </summary>
    [DomainElementInstanceProperty]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long",
            Justification = "We really want this identifier to be this name.")]
    public Int64 Id
    {
        get
        {
            // A wrapper with no Instance reports Id 0 instead of throwing.
            return Instance != null ? Instance.Id : 0;
        }
    }

    /// <summary>
    ///  Returns the Version attribute of the wrapped IElement instance or 0, if there is no instance.
    /// </summary>
    [DomainElementInstanceProperty]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long",
        Justification = "We really want this identifier to be this name.")]
    public Int64 Version
    {
        get
        {
            return Instance != null ? Instance.Version : 0;
        }
    }

    [DomainElementInstanceProperty]
    public String Name
    {
        get
        {
            
            // Unlike Id and Version, Name dereferences Instance directly and throws if Instance is
            // null.
            return Instance.Name;
            
        }
        set
        {
            Instance.Name = value;
        }
    }                    

    [Subsets(typeof (IElement), "StereoType")]
    public IStereoType StereoType
    {
        get
        {
        
            return Instance.StereoType;
        
        }
        set
        {            
            Instance.StereoType = value;
        }
    }                    

    [Subsets(typeof (IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
        get
        {
        
            // Returns the instance's read-only view; changes go through AddItemToAllProperties and
            // RemoveItemFromAllProperties, which call the instance.
            return Instance.AllProperties;
        
        }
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
    /// Both arguments are required. The stored Instance is whatever EntityService.UnproxyEntity
    /// returns for this session, not necessarily the object passed in.
    /// </summary>
    public BlockValueType(RiaSession session, IDomainElement instance)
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
        Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }

  
    
    [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode")]
    public virtual IList<BlockValueTypeNode> ValueTypeNodes
    {
        get
        {
            // A new list is built on each read, so adding to or removing from the returned list
            // does not change the model.
            var result = new List<BlockValueTypeNode>();
            if (Instance == null) return result;

            // Keeps only diagram elements that are IAbstractDiagramNode with exactly this subtype
            // name; nodes with any other subtype are skipped.
            foreach ( var o in ( from p in Instance.DiagramElements.OfType<IAbstractDiagramNode>() where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode" select p ) )
            {
                    result.Add(new BlockValueTypeNode(RiaSession, o));
            }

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
               
            // Package and ParentAsPattern both read and write the same Instance.Parent; this
            // getter asks for it typed as IPackage.
            return Instance.GetParentAs<IPackage>();
                       
        }
        set
        {
            if (Instance == null)
                return;

            // Assigning null detaches the element from its parent.
            if (value == null)
            {
                Instance.Parent = null;
            }
            else
            {    
                // Parent is assigned only when it differs, so setting the current package again
                // makes no assignment.
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {             
                    Instance.Parent = value;
                }
            }
        }
    }

    /// <summary>
    /// Creates a new domain element and stamps it with the same subtype string that this class's
    /// filters compare against.
    /// </summary>
    public BlockValueType(RiaSession session)
    {
        if (session == null)
        {
            throw new ArgumentNullException("session");
        }

        
        RiaSession = session;
        
        Instance = new IDomainElement();
        Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType";
    }
  
    #endregion

    #region entityspecific
    /// <summary>
    ///  Returns the BlockValueTypeProperty Wrapper that references this ValueType type
    /// </summary>
    
    public virtual IList<BlockValueTypeProperty> BlockValueTypeProperties
    {
        get
        {
        
            var result = new List<BlockValueTypeProperty>();
            if (Instance == null) return result;
             
            // Asks the instance, within this session, for elements of subtype
            // BlockValueTypeProperty that reference it. This differs from
            // ChildBlockValueTypeProperties, which reads contained elements.
            foreach ( IDomainElement o in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeProperty", RiaSession))
            {
                result.Add(new BlockValueTypeProperty(RiaSession, o));
            }

            return result;
        }
    }

    /// <summary>
    /// Returns the contained domain elements of subtype UnitProperty.
    /// </summary>
    [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitProperty")]
    public virtual IList<UnitProperty> UnitProperties
    {
        get
        {
            var result = new List<UnitProperty>();
            if (Instance == null) return result;

            // Matches contained DomainElements by exact subtype-name string. A different spelling
            // or namespace returns no matches.
            foreach (var o in (from p in Instance.DomainElements where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitProperty" select p))
            {
                result.Add(new UnitProperty(RiaSession, o));
            }

            return result;
        }
    }

    /// <summary>
    /// Returns the contained domain elements of subtype QuantityKindProperty.
    /// </summary>
    [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindProperty")]
    public virtual IList<QuantityKindProperty> QuantityKindProperties
    {
        get
        {
            var result = new List<QuantityKindProperty>();
            if (Instance == null) return result;

            foreach (var o in (from p in Instance.DomainElements where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindProperty" select p))
            {
                result.Add(new QuantityKindProperty(RiaSession, o));
            }

            return result;
        }
    }

    /// <summary>
    /// Returns the contained domain elements of subtype BlockValueTypeProperty.
    /// </summary>
    [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeProperty")]
    public virtual IList<BlockValueTypeProperty> ChildBlockValueTypeProperties
    {
        get
        {
            var result = new List<BlockValueTypeProperty>();
            if (Instance == null) return result;
            
            // Same subtype as BlockValueTypeProperties, but taken from the elements this instance
            // contains rather than from elements that reference it.
            foreach (var o in (from p in Instance.DomainElements where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeProperty" select p))
            {
                result.Add(new BlockValueTypeProperty(RiaSession, o));
            }
            return result;
        }
    }


    /// <summary>
    /// Each validator in the invocation list is called separately, because invoking a multicast
    /// Func directly would return only the last result. Example: validators returning "A" then "B"
    /// give "A" + NewLine + "B". A first result of "" followed by "B" gives just "B". "A" followed
    /// by "" gives "A" plus a trailing NewLine.
    /// </summary>
    public override string Validate()
    {
        if (ValidationMethod != null)
        {
            string o = String.Empty;

            foreach (var validateFunc in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, BlockValueType, string>>())
                o += (String.IsNullOrEmpty(o) ? "" : Environment.NewLine) + validateFunc(this.RiaSession, this);

            return o;
        }

        // With no validators registered, the result is an empty string.
        return String.Empty;
    }


    public static Func<RiaSession, BlockValueType, string> ValidationMethod
    {
        get { return _validationMethod; }
        // The setter is private, so the slot changes only through AddValidationMethod and
        // RemoveValidationMethod; Interlocked.Exchange makes each store atomic.
        private set { Interlocked.Exchange(ref _validationMethod, value); }
    }

    /// <summary>
    /// Returns the ValueProperty Wrapper that references this ValueType type
    /// </summary>

    public virtual IList<ValueProperty> BlockValueProperties
    {
        get
        {
        
            var result = new List<ValueProperty>();
            if (Instance == null) return result;
             
            // Same lookup as BlockValueTypeProperties, but for referencing elements of subtype
            // ValueProperty, each wrapped as a ValueProperty.
            foreach ( IDomainElement o in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty", RiaSession))
            {
                result.Add(new ValueProperty(RiaSession, o));
            }

            return result;
        }
    }
    
    /// <summary>
    ///  Property Description of String.
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public System.String Description
    {
        get
        {
            const string propName = "Description";
            String result = "";
            
            // Looks the value up by property name. A missing property or a null RTF value yields
            // "", never null.
            var elementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == propName);
            if (elementProperty != null && elementProperty.ValueAsRtf != null)
            {
                result = elementProperty.ValueAsRtf;                               
            }

            return result;
        }       
        set
        {
            const string propName = "Description";
            
            IDomainElementProperty elementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == propName);

            // On the first write, a new property is created and linked to Instance through
            // DomainElement. It then always fires EntityUpdated and Touch, even if the value is
            // null or empty.
            if (elementProperty == null)
            {
                elementProperty = new IDomainElementProperty();
                elementProperty.PropertyName = propName;
                elementProperty.DomainElement = Instance;
                
                elementProperty.ValueAsRtf = value;
                
                EntityUpdated(propName);
                Instance.Touch();
                return;
            }

            // An existing property changes only when the value differs, so writing the same RTF
            // again fires no updated handlers and no Touch.
            if (elementProperty.ValueAsRtf != value)
            {
                elementProperty.ValueAsRtf = value;

                // The new value is stored before EntityUpdated runs, so updated handlers see the
                // changed Description.
                EntityUpdated(propName);
                Instance.Touch();
            }
        }    

    }
    


    /// <summary>
    /// Returns the contained Dependency elements of subtype GeneralisationRelationship.
    /// </summary>
    [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
    public virtual IList<GeneralisationRelationship> ChildGeneralisationRelationships
    {
        get
        {
            var result = new List<GeneralisationRelationship>();
            if (Instance == null) return result;
            
            // Takes dependencies owned by this element that are IDomainDependency with the
            // GeneralisationRelationship subtype.
            foreach (var o in (from p in Instance.Dependencies.OfType<IDomainDependency>() where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship" select p))
            {
                result.Add(new GeneralisationRelationship(RiaSession, o));
            }

            return result;
        }    
    }

    /// <summary>
    /// Returns the client Dependency elements of subtype GeneralisationRelationship.
    /// </summary>
    [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
    public virtual IList<GeneralisationRelationship> SubBlockValueTypes
    {
        get
        {
            var result = new List<GeneralisationRelationship>();
            if (Instance == null) return result;

            // SubBlockValueTypes reads Instance.Clients while SuperBlockValueTypes reads
            // Instance.Servers. Both use the same subtype filter and wrap each match as a
            // GeneralisationRelationship.
            foreach (var o in (from p in Instance.Clients.OfType<IDomainDependency>() where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship" select p))
            {
                result.Add(new GeneralisationRelationship(RiaSession, o));
            }

            return result;
        }
    }

    /// <summary>
    /// Returns the server Dependency elements of subtype GeneralisationRelationship.
    /// </summary>
    [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
    public virtual IList<GeneralisationRelationship> SuperBlockValueTypes
    {
        get
        {
            var result = new List<GeneralisationRelationship>();
            if (Instance == null) return result;

            foreach (var o in (from p in Instance.Servers.OfType<IDomainDependency>() where p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship" select p))
            {
                result.Add(new GeneralisationRelationship(RiaSession, o));
            }

            return result;
        }
    }

    #endregion

    #region mostly useful for generic MagicDrawing extensions

    /// <summary>
    /// Does nothing when no updated handler is registered. Otherwise every registered handler runs
    /// with this session, this wrapper and the property name.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
        if (UpdatedMethod != null)
            UpdatedMethod(RiaSession, this, propertyName);
    }

    public static Action<RiaSession, BlockValueType, string> UpdatedMethod
    {
        get
        {
            return _updatedMethod;
        }
        private set
        {
            Interlocked.Exchange(ref _updatedMethod, value);
        }
    }

    /// <summary>
    /// Dispatches to the shared deleted chain. Handlers registered for any wrapper of this type all
    /// run for this one.
    /// </summary>
    public override void EntityDeleted()
    {
        if (DeletedMethod != null)
            DeletedMethod(RiaSession, this);
    }

    public static Action<RiaSession, BlockValueType> DeletedMethod
    {
        get
        {
            return _deletedMethod;
        }
        private set
        {
            Interlocked.Exchange(ref _deletedMethod, value);
        }
    }


    public static void AddValidationMethod(Func<RiaSession, BlockValueType, string> validationMethod)
    {
        // Delegate.Combine with a null slot returns the added handler, so the first registration
        // simply fills the slot. Adding the same handler twice makes it run twice.
        ValidationMethod = (Func<RiaSession, BlockValueType, string>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    public static void RemoveValidationMethod(Func<RiaSession, BlockValueType, string> validationMethod)
    {
        // Delegate.Remove drops the last matching occurrence and leaves the slot unchanged if the
        // handler is absent. Removing the only handler leaves null, which the dispatch methods
        // check for.
        ValidationMethod = (Func<RiaSession, BlockValueType, string>)Delegate.Remove(ValidationMethod, validationMethod);
    }

    public static void AddUpdatedMethod(Action<RiaSession, BlockValueType, string> updatedMethod)
    {
        // Same pattern as validation: combine into the shared updated chain, which EntityUpdated,
        // InvokeUpdatedMethods and the Description setter use.
        UpdatedMethod = (Action<RiaSession, BlockValueType, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(Action<RiaSession, BlockValueType, string> updatedMethod)
    {
        UpdatedMethod = (Action<RiaSession, BlockValueType, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    public override void EntitySaved()
    {
        // Skipped when no saved handler is registered; otherwise each handler gets the session and
        // this wrapper.
        if (SavedMethod != null)
            SavedMethod(RiaSession, this);
    }

    public static Action<RiaSession, BlockValueType> SavedMethod
    {
        get
        {
            return _savedMethod;
        }
        private set
        {
            Interlocked.Exchange(ref _savedMethod, value);
        }
    }

    public static void AddSavedMethod(Action<RiaSession, BlockValueType> savedMethod)
    {
        // Appends to the shared saved chain; handlers run in the order they were added.
        SavedMethod = (Action<RiaSession, BlockValueType>)Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(Action<RiaSession, BlockValueType> savedMethod)
    {
        SavedMethod = (Action<RiaSession, BlockValueType>)Delegate.Remove(SavedMethod, savedMethod);
    }

    public static void AddDeletedMethod(Action<RiaSession, BlockValueType> deletedMethod)
    {
        // Appends to the shared deleted chain used by EntityDeleted.
        DeletedMethod = (Action<RiaSession, BlockValueType>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    public static void RemoveDeletedMethod(Action<RiaSession, BlockValueType> deletedMethod)
    {
        DeletedMethod = (Action<RiaSession, BlockValueType>)Delegate.Remove(DeletedMethod, deletedMethod);
    }

        public static Action<RiaSession, BlockValueType> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockValueType> entityLifecycleUpdatedMethod)
        {
            // Same Combine pattern for the lifecycle-updated chain, which EntityLifecycleUpdated
            // calls.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockValueType>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockValueType> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockValueType>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            // Runs the lifecycle-updated chain only if at least one handler is registered.
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }


        /// <summary>
        /// Does the same as EntityUpdated, so either call reaches the same shared updated chain.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if(UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }



         
    
    [Subsets(typeof(IElement), "Owner")]
    public virtual Pattern ParentAsPattern
    {
        get
        {
            if (Instance == null)
                return null;
               
            // Reads the same Instance.Parent as Package, typed as Pattern; setting either property
            // replaces the parent for both.
            return Instance.GetParentAs<Pattern>();
                       
        }
        set
        {
            if (Instance == null)
                return;

            if (value == null)
            {
                Instance.Parent = null;
            }
            else
            {    
                // As in Package, Parent is reassigned only when the new value is not equal to the
                // current parent.
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {             
                    Instance.Parent = value;
                }
            }
        }
    }

    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public string DescriptionAsPlainText
    {
        get
        {
            // The null-conditional returns null when there is no Instance, whereas the Description
            // getter would throw. It reads the same "Description" property name.
            return Instance?.GetDomainPropertyValueAsPlainText("Description");
        }
    }
    #endregion
}
}

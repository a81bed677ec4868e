using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    ///   This class serves as a wrapper for the
    ///   Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement model element.
    /// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    public class UnitProperty : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
    {
        /// <summary>
        ///   Validation member points <see cref="ValidationMethod" />.
        /// </summary>
#pragma warning disable 0108, 0114
        private static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string> _validationMethod;
#pragma warning restore 0108, 0114

        /// <summary>
        ///   Updates member points <see cref="UpdatedMethod" />.
        /// </summary>
#pragma warning disable 0108, 0114
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string> _updatedMethod;
#pragma warning restore 0108, 0114

        /// <summary>
        ///   Deleted member points <see cref="DeletedMethod" />.
        /// </summary>
#pragma warning disable 0108, 0114
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> _deletedMethod;
#pragma warning restore 0108, 0114

        /// <summary>
        ///   Saved member points <see cref="SavedMethod" />.
        /// </summary>
#pragma warning disable 0108, 0114
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> _savedMethod;
#pragma warning restore 0108, 0114

        /// <summary>
        ///   Updates member points <see cref="EntityLifecycleUpdatedMethod" />.
        /// </summary>
#pragma warning disable 0108, 0114
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> _entityLifecycleUpdatedMethod;
#pragma warning restore 0108, 0114

        /// <summary>
        ///   Gets or sets the RiaSession for this entity wrapper instance.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }

        /// <summary>
        ///   Gets the Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance associated with this entity wrapper.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

        /// <summary>
        ///   Gets the underlying instance for this entity wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        ///   Gets whether this Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance wrapper
        ///   represents a transient entity instance.
        /// </summary>
        public override bool IsEntityTransient
        {
            // These state flags assume the domain element also implements IElement; the cast
            // throws otherwise.
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        ///   Gets whether this Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance wrapper
        ///   represents a persistent entity instance.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        ///   Gets whether this Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance wrapper
        ///   represents a deleted entity instance.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        /// <summary>
        ///   Gets the entity Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Id.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id
        {
            // A null instance yields 0 here. Name, StereoType and the other members below cast
            // without a check and need a non-null instance.
            get { return (Instance != null) ? Instance.Id : default(long); }
        }

        /// <summary>
        ///   Gets the entity Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Version.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Version
        {
            get { return (Instance != null) ? Instance.Version : default(long); }
        }

        /// <summary>
        ///   Gets or sets the entity Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Name.
        /// </summary>
        [DomainElementInstanceProperty()]
        public string Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        /// <summary>
        ///   Gets or sets entity Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement StereoType.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        ///   Gets entity Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement AllProperty collection.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        ///   Adds an item to the entity Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement AllProperty collection.
        /// </summary>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        ///   Removes an item from the entity Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement AllProperty collection.
        /// </summary>
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="UnitProperty" /> class.
        /// </summary>
        public UnitProperty(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
        {
            // A session is mandatory because every hook and every wrapped association is created
            // with it.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            // The stored element is the unproxied entity for this session, so later reference
            // comparisons in the association setters are made against the unproxied object.
            this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="UnitProperty" /> class.
        /// </summary>
        public UnitProperty(Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.RiaSession = session;
            // A fresh element is tagged with this wrapper's subtype name. The getters on other
            // wrappers compare against this exact string, so it must stay in step with the class's
            // full name.
            this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitProperty";
        }

#region Referenced Element Wrapped Associations
    /// <summary>
    /// Gets or sets the referenced element fore this entity instance.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")]
    public virtual Unit Unit
    {
      get
      {
        if (this.Instance == null)
        {
          return null;
        }
        // The reference is only reported as a Unit when the target's subtype name matches exactly.
        // A referenced element of any other subtype yields null rather than an exception.
        IDomainElement instance = Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
        // Determine whether the instance exists and the instance type, and return an instance of it.
        if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")
        {
           // A new wrapper is built on each read, so two reads return distinct Unit objects over
           // the same element.
           return new Unit(this.RiaSession, instance);
        }
        return null;
      }
      set
      {
        if (this.Instance == null)
        {
          return;
        }
        if (value == null)
        {
          Instance.ReferencedElement = null;
        }
        else if(Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value.Instance))
        {
          Instance.ReferencedElement = value.Instance;
        }
      }
    }
    #endregion Referenced Element Wrapped Associations
#region Parent Element Wrapped Associations
    /// <summary>
    /// Gets or sets the parent element for this entity instance.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
    public virtual BlockValueType BlockValueType
    {
      get
      {
        if (this.Instance == null)
        {
          return null;
        }
        // The owner counts as a BlockValueType only when its subtype name matches. A parent of
        // another subtype reads as null, yet it would still be replaced by a non-null set.
        IDomainElement parent = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
        // Determine whether the instance exists and the instance type, and return an instance of it.
        if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")
        {
           return new BlockValueType(this.RiaSession, parent);
        }
        return null;
      }
      set
      {
        if (this.Instance == null)
        {
          return;
        }
        if (value == null)
        {
          this.Instance.Parent = null;
        }
        else if(this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
        {
          this.Instance.Parent = value.Instance;
        }
      }
    }
    #endregion Parent Element Wrapped Associations
        /// <summary>
        ///   Invokes all of the business rules methods defined for this entity wrapper instance.
        /// </summary>
        /// <returns>A string containing error messages if the entity violates any business rules.</returns>
        public override string Validate()
        {
            // With no rules registered, validation reports no errors and returns an empty string
            // rather than null.
            if (UnitProperty.ValidationMethod != null)
            {
                string retValue = string.Empty;
                // GetInvocationList splits the combined delegate so that each rule's return value
                // is collected; calling the multicast delegate directly would keep only the last
                // rule's result.
                foreach (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string> validationRule in UnitProperty.ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string>>())
                {
                   // Every registered rule runs in the order it was added, even after an earlier
                   // rule has already returned a message, and the texts are concatenated into one
                   // string.
                   retValue = retValue + (string.IsNullOrEmpty(retValue) ? "" : Environment.NewLine) + validationRule(this.RiaSession, this);
                }
                return retValue;
            }
            return string.Empty;
        }

        /// <summary>
        ///   Gets or sets the validation method.
        /// </summary>
        public static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange makes the store atomic. The read in the Add or Remove
                // method and this write are separate steps, so two concurrent registrations are
                // not serialized by this alone.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

    #region Attribute Description Property
    /// <summary>
    /// Gets or sets the Description Attribute value for this entity instance.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
    public string Description
    {
      get
      {
        string value = "";
        // The attribute is looked up by the literal property name. If no entry exists yet, or the
        // entry holds a null value, the getter returns an empty string, never null.
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty element = this.Instance.DomainElementProperties.FirstOrDefault(
                    p => p.PropertyName == "Description");
        if (element != null && element.ValueAsString != null)
        {
           value = element.ValueAsString;
        }
        return value;
      }

      set
      {
        Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty element = this.Instance.DomainElementProperties.FirstOrDefault(
                    p => p.PropertyName == "Description");
        // The first write creates the attribute entry and links it to this element. It fires the
        // update hooks and touches the element even when the value written is null or empty.
        if (element == null)
        {
           element = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
           element.PropertyName = "Description";
           element.DomainElement = Instance;
           element.ValueAsString = value;
           // Hooks run after the new value is stored, so handlers reading Description see the
           // updated text.
           this.EntityUpdated("Description");
           Instance.Touch();
       }              
       else if(element.ValueAsString != value)
       {
          element.ValueAsString = value;
          this.EntityUpdated("Description");
          Instance.Touch();
       }
      }
    }
    #endregion Description

        /// <summary>
        ///   Invokes all of the updated event methods defined for this entity wrapper instance.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // The hook is invoked as one multicast call; if one handler throws, later handlers in
            // the list do not run.
            if (UnitProperty.UpdatedMethod != null)
            {
                UnitProperty.UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        /// <summary>
        ///   Gets or sets the updated method.
        /// </summary>
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        ///   Invokes all of the deleted event methods defined for this entity wrapper instance.
        /// </summary>
        public override void EntityDeleted()
        {
            if (UnitProperty.DeletedMethod != null)
            {
                UnitProperty.DeletedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        ///   Gets or sets the deleted method.
        /// </summary>
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        ///   Adds a validation method.
        /// </summary>
        public static void AddValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string> validationMethod)
        {
           // Delegate.Combine accepts a null current value, so the first registration simply
           // becomes the stored delegate. Adding the same method twice makes it run twice.
           UnitProperty.ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string>)Delegate.Combine(UnitProperty.ValidationMethod, validationMethod);
        }

        /// <summary>
        ///   Removes a validation method.
        /// </summary>
        public static void RemoveValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string> validationMethod)
        {
           // Delegate.Remove takes out the last matching occurrence only. Removing the final
           // handler leaves null, which the invoking methods check before calling.
           UnitProperty.ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string>)Delegate.Remove(UnitProperty.ValidationMethod, validationMethod);
        }

        /// <summary>
        ///   Adds an updated method.
        /// </summary>
        public static void AddUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string> updatedMethod)
        {
           // Update hooks are shared by every UnitProperty instance and every session, because the
           // field is static.
           UnitProperty.UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string>)Delegate.Combine(UnitProperty.UpdatedMethod, updatedMethod);
        }

        /// <summary>
        ///   Removes an updated method.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string> updatedMethod)
        {
           UnitProperty.UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty, string>)Delegate.Remove(UnitProperty.UpdatedMethod, updatedMethod);
        }

        /// <summary>
        ///   Invokes all of the saved event methods defined for this entity wrapper instance.
        /// </summary>
        public override void EntitySaved()
        {
            if (UnitProperty.SavedMethod != null)
            {
                UnitProperty.SavedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        ///   Gets or sets the saved method.
        /// </summary>
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        ///   Adds a saved method.
        /// </summary>
        public static void AddSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> savedMethod)
        {
           UnitProperty.SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty>)Delegate.Combine(UnitProperty.SavedMethod, savedMethod);
        }

        /// <summary>
        ///   Removes a saved method.
        /// </summary>
        public static void RemoveSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> savedMethod)
        {
           UnitProperty.SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty>)Delegate.Remove(UnitProperty.SavedMethod, savedMethod);
        }

        /// <summary>
        ///   Adds a deleted method.
        /// </summary>
        public static void AddDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> deletedMethod)
        {
           UnitProperty.DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty>)Delegate.Combine(UnitProperty.DeletedMethod, deletedMethod);
        }

        /// <summary>
        ///   Removes a deleted method.
        /// </summary>
        public static void RemoveDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> deletedMethod)
        {
           UnitProperty.DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty>)Delegate.Remove(UnitProperty.DeletedMethod, deletedMethod);
        }

        /// <summary>
        ///   Gets or sets the EntityLifecycleUpdated method.
        /// </summary>
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        /// <summary>
        ///   Adds an EntityLifecycleUpdated method.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> entityLifecycleUpdatedMethod)
        {
           UnitProperty.EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty>)Delegate.Combine(UnitProperty.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        ///   Removes an EntityLifecycleUpdated method.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty> entityLifecycleUpdatedMethod)
        {
           UnitProperty.EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, UnitProperty>)Delegate.Remove(UnitProperty.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        ///   Invokes all of the EntityLifecycleUpdated methods defined for this entity wrapper instance.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Lifecycle hooks are also static and shared across all instances; the null check
            // covers the case where none are registered.
            if (UnitProperty.EntityLifecycleUpdatedMethod != null)
            {
                UnitProperty.EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        ///   Invokes all of the updated event methods defined for this entity wrapper
        ///   instance and associated instances.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Same hooks as EntityUpdated. Only this entity's handlers are invoked here, with no
            // associated instances visited.
            if (UnitProperty.UpdatedMethod != null)
            {
               UnitProperty.UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }
    }
}

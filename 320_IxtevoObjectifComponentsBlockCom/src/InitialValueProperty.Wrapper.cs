using System;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
  /// <summary>
  /// Used for initial value of a structurereference. The owner (element.Owner) is a structure property, the owned element (element.ReferencedElement) is a reference to the structure member.
  /// </summary>
  [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
  public class InitialValueProperty : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Set only by the constructors and passed as the first argument to every registered hook.
    /// </summary>
    protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession
    {
       get;
       private set;
    }

    /// <summary>
    /// The hook fields are static, so a hook registered once runs for every InitialValueProperty in
    /// every session. Each field holds a multicast delegate, and it is null when no hook is
    /// registered.
    /// </summary>
    private static Func<RiaSession, InitialValueProperty, string> _validationMethod;
    private static Action<RiaSession, InitialValueProperty, string> _updatedMethod;
    private static Action<RiaSession, InitialValueProperty> _deletedMethod;
    private static Action<RiaSession, InitialValueProperty> _savedMethod;
    private static Action<RiaSession, InitialValueProperty> _entityLifecycleUpdatedMethod;

    public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance
    {
       get;
       private set;
    }

    /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.GetInstance"/></summary>
    public override object GetInstance()
    {
      return Instance;
    }/// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.IsEntityTransient"/></summary>
    public override bool IsEntityTransient
    {
      get
      {
        return Instance.IsEntityTransient;
      }
    }

    /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.IsEntityPersistent"/></summary>
    public override bool IsEntityPersistent
    {
      get
      {
        return Instance.IsEntityPersistent;
      }
    }

    /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.IsEntityDeleted"/></summary>
    public override bool IsEntityDeleted
    {
      get
      {
        return Instance.IsEntityDeleted;
      }
    }

      /// <summary>
      /// Gets Id of this Element.
      /// </summary>
      [DomainElementInstanceProperty]
      public long Id
      {
         get
         {
            return Instance != null ? Instance.Id : 0;
         }
      }

      /// <summary>
      /// Gets Version of this Element.
      /// </summary>
      [DomainElementInstanceProperty]
      public long Version
      {
         get
         {
            return Instance != null ? Instance.Version : 0;
         }
      }

      /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.Validate"/></summary>
      public override string Validate()
      {
         if (ValidationMethod != null)
         {
            string errorMessage = string.Empty;
            // Each validator is invoked on its own, in registration order, so every message is
            // collected. Invoking the multicast delegate directly would return only the last
            // validator's result.
            foreach(var validationMethodDelegate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, InitialValueProperty, string>>())
            {
               // A validator that returns null or an empty string adds nothing to the text.
               errorMessage += (string.IsNullOrEmpty(errorMessage) ? "" : Environment.NewLine) + validationMethodDelegate(RiaSession, this);
            }
            return errorMessage;
         }
         
         return string.Empty;
      }

       /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.ValidationMethod"/></summary>
       public static Func<RiaSession, InitialValueProperty, string> ValidationMethod
      {
         get
         {
            return _validationMethod;
         }
         private set 
         {
            // Exchange stores the combined delegate as one reference, so a reader never sees a
            // partly built list.
            Interlocked.Exchange(ref _validationMethod, value);
         }
      }

      /// <summary>
      /// Gets or sets Name of this Element.
      /// 
      /// For Localization text use Name_<CultureInfo.Name>
      /// </summary>
      [DomainElementInstanceProperty]
      public string Name
      {
         get
         {
            return Instance.Name;
         }
         set
         {
            Instance.Name = value;
         }
         
      }

      /// <summary>
      /// Gets or sets StereoType of this Element.
      /// 
      /// 
      /// 
        /// Subsets <see cref="IElement.StereoType"/>
      /// </summary>
      [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement),"StereoType")]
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

      /// <summary>
      /// Gets or sets AllProperties of this Element.
      /// 
      /// All properties, which are defined for this element. This is the concatenation of PropertiesCache, IStereoType.PropertiesCache, IStereoType->...->IProperty.InitialElement.Properties.
      /// 
        /// Subsets <see cref="IElement.AllProperties"/>
      /// </summary>
      [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement),"AllProperties")]      
      public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
      {
         get
         {
            return Instance.AllProperties;
         }
      }
      
      /// <summary>
      /// Adds an item to the AllProperties collection.
      /// </summary>
      /// <param name="item">The item to add.</param>
      public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
      {
         Instance.AddItemToAllProperties(item);
      }
      
      /// <summary>
      /// Removes the specified item from the AllProperties collection.
      /// </summary>
      /// <param name="item">The item to remove.</param>
      public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
      {
         Instance.RemoveItemFromAllProperties(item);
      }

      /// <summary>
      /// Creates an InitialValueProperty from an entity object. 
      /// </summary>
      /// <param name="session">Required. The RiaSession.</param>
      /// <param name="instance">Required. The entity object</param>
      /// <exception cref="ArgumentNullException">if session or instance is null</exception>      
      public InitialValueProperty(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
      {
         if(session == null)
         {
            throw new ArgumentNullException("session");
         }

         if(instance == null)
         {
            throw new ArgumentNullException("instance");
         }

         RiaSession =  session;
         // The wrapper keeps the unproxied entity that UnproxyEntity returns, not the object
         // passed in. The Equals checks in the relation setters compare against this stored
         // entity.
         Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
      }

      /// <summary>
      /// Creates a new instance of the InitialValueProperty class. This creates a new temporary entity.
      /// </summary>
      /// <param name="session">Required. The RiaSession.</param>
      /// <exception cref="ArgumentNullException">if session is null</exception>      
      public InitialValueProperty(Ixtevo.RiaFramework.RiaServices.RiaSession session)
      {
         if(session == null)
         {
            throw new ArgumentNullException("session");
         }

          RiaSession =  session;
         // This creates a new temporary entity, so IsEntityTransient comes from that fresh entity
         // until it is saved.
         Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
         // The relation getters only wrap an entity whose SubtypeName matches the full type name
         // exactly, as the ValueProperty getter does. If this string changes, entities created
         // here are no longer recognised as InitialValueProperty, and entities already stored with
         // the old name are no longer recognised either.
         Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InitialValueProperty";
      } 

      /// <summary>
      /// Gets or sets ValueProperty of this Element. 
      /// 
      /// 
      /// 
        /// Subsets <see cref="IElement.ReferencedElement"/>
      /// </summary>
      [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement),"ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty")]
      public virtual ValueProperty ValueProperty
      {
         get
         {
            if(Instance == null)
            {
               return null;
            }
            
            // A referenced element of any other subtype, or none at all, makes this getter return
            // null, not throw.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement referencedEntity = Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
            
            if(referencedEntity != null && referencedEntity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty")
            {
               // Each read builds a new wrapper, so two reads return objects that are not
               // reference-equal.
               return new ValueProperty(RiaSession, referencedEntity);
            }
            
            
            return null;
         }
         set
         {
            if(Instance == null)
            {
               return;
            }

            if (value == null)
            {
               // Null clears the reference and is applied even when the reference is already
               // empty.
               Instance.ReferencedElement = null;
            }
            else if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value.Instance))
            {
               // Somebody might use this wrapper without being data bound
               // Making sure that we don't call twice for bound items.
               Instance.ReferencedElement = value.Instance;
            }
         }
      }

      /// <summary>
      /// Gets or sets BlockAggregation of this Element. 
      /// 
      /// 
      /// 
        /// Subsets <see cref="IElement.Owner"/>
      /// </summary>
      [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement),"Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
      public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation BlockAggregation
      {
         get
         {
            if(Instance == null)
            {
               return null;
            }
            
            // BlockAggregation and ReferenceProperty both live in Instance.Parent. Here the parent
            // is read as a dependency, and in ReferenceProperty as an element, and the SubtypeName
            // check decides which one applies. At most one of the two getters returns non-null.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency relationEntity = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>();
            
            if(relationEntity != null && relationEntity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
            {
               return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation(RiaSession, relationEntity);
            }
            
            
            return null;
         }
         set
         {
            if(Instance == null)
            {
               return;
            }

            if (value == null)
            {
               // Clearing the parent also makes ReferenceProperty return null, because both share
               // Instance.Parent.
               Instance.Parent = null;
            }
            else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
            {
               // Somebody might use this wrapper without being data bound
               // Making sure that we don't call twice for bound items.
               Instance.Parent = value.Instance;
            }
         }
      }


      /// <summary>
      /// Gets or sets InitialValue of this Element.
      /// 
      /// 
      /// 
      /// </summary>
      [DomainElementPropertyAttribute]
      public string InitialValue
      {
         get
         {
            // The getter never returns null. It returns an empty string when the property row is
            // missing or its value is null.
            var returnValue = "";
      
            // The value is stored as a named row in DomainElementProperties, not as a field. The
            // name "InitialValue" must match in the getter and the setter. If several rows share
            // the name, only the first is read or written.
            var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "InitialValue");
      
            if (p != null && p.ValueAsString != null)
            {
               returnValue = p.ValueAsString;
            }
      
            return returnValue;
         }
         set
         {
            var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "InitialValue");
      
            // A missing row is created on any assignment, including null or an empty string. The
            // update hooks and Touch then always run, even though the getter already returned "".
            if (p == null)
            {
               p = new IDomainElementProperty();
               p.PropertyName = "InitialValue";
               p.DomainElement = Instance;
               // The value is stored before EntityUpdated runs, so the hooks read the new value.
               p.ValueAsString = value;
               EntityUpdated("InitialValue");
               Instance.Touch();
            }
            else if (p.ValueAsString != value)
            {
               p.ValueAsString = value;
               EntityUpdated("InitialValue");
               Instance.Touch();
            }
         }
      }

      /// <summary>
      /// Gets or sets Description of this Element.
      /// 
      /// 
      /// 
      /// </summary>
      [DomainElementPropertyAttribute]
      public string Description
      {
         get
         {
            // This getter follows the same rules as InitialValue, but for the row named
            // "Description". The result is never null.
            var returnValue = "";
      
            var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "Description");
      
            if (p != null && p.ValueAsString != null)
            {
               returnValue = p.ValueAsString;
            }
      
            return returnValue;
         }
         set
         {
            var p = Instance.DomainElementProperties.FirstOrDefault(prop => prop.PropertyName == "Description");
      
            // The first assignment creates the row and always raises an update, even for null.
            if (p == null)
            {
               p = new IDomainElementProperty();
               p.PropertyName = "Description";
               p.DomainElement = Instance;
               p.ValueAsString = value;
               EntityUpdated("Description");
               Instance.Touch();
            }
            else if (p.ValueAsString != value)
            {
               p.ValueAsString = value;
               EntityUpdated("Description");
               Instance.Touch();
            }
         }
      }

      /// <summary>
      /// Gets or sets ReferenceProperty of this Element. 
      /// 
      /// 
      /// 
        /// Subsets <see cref="IElement.Owner"/>
      /// </summary>
      [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement),"Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
      public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty ReferenceProperty
      {
         get
         {
            if(Instance == null)
            {
               return null;
            }
            
            // The parent is read as an IDomainElement. A BlockAggregation parent is read as an
            // IDomainDependency in the other getter, so the same parent satisfies at most one of
            // the two getters.
            Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement ownerEntity = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
            
            if(ownerEntity != null && ownerEntity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
            {
               return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty(RiaSession, ownerEntity);
            }
            
            
            return null;
         }
         set
         {
            if(Instance == null)
            {
               return;
            }

            if (value == null)
            {
               // Clearing the parent also removes any BlockAggregation owner.
               Instance.Parent = null;
            }
            else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
            {
               // Somebody might use this wrapper without being data bound
               // Making sure that we don't call twice for bound items.
               Instance.Parent = value.Instance;
            }
         }
      }

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.EntityUpdated"/></summary>
        public override void EntityUpdated(string propertyName)
        {
           
           // With no hook registered, an update is a no-op. The property setters still call Touch
           // themselves.
           if (UpdatedMethod != null)
           {
              UpdatedMethod(RiaSession, this, propertyName);
           }
        }

         /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.UpdatedMethod"/></summary>
       public static Action<RiaSession, InitialValueProperty, string> UpdatedMethod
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

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.EntityDeleted"/></summary>
        public override void EntityDeleted()
        {
           
           if (DeletedMethod != null)
           {
              DeletedMethod(RiaSession, this);
           }
           
         }

         /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.DeletedMethod"/></summary>
       public static Action<RiaSession, InitialValueProperty> DeletedMethod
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

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.AddValidationMethod"/></summary>
       public static void AddValidationMethod(Func<RiaSession, InitialValueProperty, string> validationMethod)
        {
           // Delegate.Combine with a null list returns the added delegate, so the first
           // registration needs no special case. Adding the same method twice runs it twice.
           ValidationMethod = (Func<RiaSession, InitialValueProperty, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.RemoveValidationMethod"/></summary>
       public static void RemoveValidationMethod(Func<RiaSession, InitialValueProperty, string> validationMethod)
        {
           // Delegate.Remove takes out the last matching registration only. Removing one that is
           // absent leaves the list unchanged. Removing the last one sets the list back to null,
           // which is why every invoker checks for null.
           ValidationMethod = (Func<RiaSession, InitialValueProperty, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.AddUpdatedMethod"/></summary>
       public static void AddUpdatedMethod(Action<RiaSession, InitialValueProperty, string> updatedMethod)
        {
           // Each update hook receives the name of the changed property, for example
           // "InitialValue" or "Description".
           UpdatedMethod = (Action<RiaSession, InitialValueProperty, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.RemoveUpdatedMethod"/></summary>
       public static void RemoveUpdatedMethod(Action<RiaSession, InitialValueProperty, string> updatedMethod)
        {
           UpdatedMethod = (Action<RiaSession, InitialValueProperty, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.EntitySaved"/></summary>
        public override void EntitySaved()
        {
           
           if (SavedMethod != null)
           {
              SavedMethod(RiaSession, this);
           }
           
         }

         /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.SavedMethod"/></summary>
       public static Action<RiaSession, InitialValueProperty> SavedMethod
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

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.AddSavedMethod"/></summary>
       public static void AddSavedMethod(Action<RiaSession, InitialValueProperty> savedMethod)
        {
           // Save hooks do not run after a rollback. Register with AddEntityLifecycleUpdatedMethod
           // to see those changes too.
           SavedMethod = (Action<RiaSession, InitialValueProperty>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.RemoveSavedMethod"/></summary>
       public static void RemoveSavedMethod(Action<RiaSession, InitialValueProperty> savedMethod)
        {
           SavedMethod = (Action<RiaSession, InitialValueProperty>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.AddDeletedMethod"/></summary>
       public static void AddDeletedMethod(Action<RiaSession, InitialValueProperty> deletedMethod)
        {
           DeletedMethod = (Action<RiaSession, InitialValueProperty>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.RemoveDeletedMethod"/></summary>
       public static void RemoveDeletedMethod(Action<RiaSession, InitialValueProperty> deletedMethod)
        {
           DeletedMethod = (Action<RiaSession, InitialValueProperty>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary> 
        /// Overrides <see cref=" AbstractDomainEntityWrapper.EntityLifecycleUpdatedMethod"/>
        /// This updates when entity status (Saved, Transient, Deleted) is updated. In contrast to SavedMethod this includes updates after Transaction RollBack.
        /// </summary>
       public static Action<RiaSession, InitialValueProperty> EntityLifecycleUpdatedMethod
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
      
        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.AddEntityLifecycleUpdatedMethod"/></summary>
       public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, InitialValueProperty> entityLifecycleUpdatedMethod)
        {
            // Lifecycle hooks follow the same Combine and Remove rules as the other hook lists.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, InitialValueProperty>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.RemoveEntityLifecycleUpdatedMethod"/></summary>
       public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, InitialValueProperty> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, InitialValueProperty>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
      
        /// <summary> Overrides <see cref=" AbstractDomainEntityWrapper.EntityLifecycleUpdated"/></summary>
        public override void EntityLifecycleUpdated()
        {
           if (EntityLifecycleUpdatedMethod != null)
           {
              EntityLifecycleUpdatedMethod(RiaSession, this);
           }
        }

       public override void InvokeUpdatedMethods(string propertyName)
       {
        // This runs the same update hooks as EntityUpdated, and it also does nothing when no hook
        // is registered.
        UpdatedMethod?.Invoke(RiaSession, this, propertyName);
       }       
  }
}

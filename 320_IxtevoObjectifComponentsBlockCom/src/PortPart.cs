using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// Provides the entity wrapper class for entity '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement">Ixtevo.Objectif.Components.EntityComponent.Entities.DomainElement</see>'.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    public class PortPart : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// The handler fields are static, so every PortPart in the process shares one set of
        /// handlers, and registering a handler affects all sessions.
        /// </summary>
        private static Func<RiaSession, PortPart, string> _validationMethod;
        private static Action<RiaSession, PortPart, string> _updatedMethod;
        private static Action<RiaSession, PortPart> _savedMethod;
        private static Action<RiaSession, PortPart> _deletedMethod;
        private static Action<RiaSession, PortPart> _entityLifecycleUpdatedMethod;

        protected RiaSession RiaSession { get; private set; } 

        /// <summary>
        /// The instance of the entity '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement">Ixtevo.Objectif.Components.EntityComponent.Entities.DomainElement</see>'.
        /// </summary>
        public IDomainElement Instance { get; private set; }
        
        /// <summary>
        /// Returns the underlying entity instance.
        /// </summary>
        public override object GetInstance()
        { 
            return Instance;
        }
        
        /// <summary>
        /// Indicates whether the entity is transient.
        /// </summary>
        public override bool IsEntityTransient => Instance.IsEntityTransient;

        /// <summary>
        /// Indicates whether the entity is persistent.
        /// </summary>
        public override bool IsEntityPersistent => Instance.IsEntityPersistent;

        /// <summary>
        /// Indicates whether the entity is deleted.
        /// </summary>
        public override bool IsEntityDeleted => Instance.IsEntityDeleted;

        /// <summary>
        /// The id is read from the instance of the entity '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement">Ixtevo.Objectif.Components.EntityComponent.Entities.DomainElement</see>'.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => (Instance != null ? Instance.Id : 0);

        /// <summary>
        /// The version is read from the instance of the entity '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement">Ixtevo.Objectif.Components.EntityComponent.Entities.DomainElement</see>'.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version => (Instance != null ? Instance.Version : 0);

        /// <summary>
        /// Validates this instance of '<see cref="PortPart">PortPart</see>'. The entity is validated completely, i.e. not only properties affected by changes. Returns an error description or an empty string in case of no error.
        /// </summary>
        public override string Validate()
        {
            // Each registered function is called on its own. Invoking the multicast delegate
            // directly would return only the last function's result and drop the earlier messages.
            if (ValidationMethod != null)
            {
                var message = string.Empty;
                foreach (var func in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PortPart, string>>())
                {
                    var result = func(RiaSession, this);
                    if (!string.IsNullOrEmpty(result))
                    {
                        // The new-line separator goes in only between messages, so there is never
                        // a leading or trailing line break. For example, results "A", "", "B" give
                        // "A" + NewLine + "B", and a handler that returns null or empty adds
                        // nothing.
                        message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + result;
                    }
                }					
                return message;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets or sets the validation method for this entity wrapper. This can automatically validate the instance whenever a property is set or the instance is saved.
        /// </summary>
        public static Func<RiaSession, PortPart, string> ValidationMethod 
        { 
            get => _validationMethod;
            // Interlocked.Exchange makes the store itself atomic. The += and -= in the Add and
            // Remove methods still read and write in separate steps, so two registrations racing
            // each other can lose one.
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Adds the <paramref name="validationMethod"/> to the validation methods for this entity wrapper. Is invoked by generated code.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void AddValidationMethod(Func<RiaSession, PortPart, string> validationMethod)
        {
            // Delegate combination allows duplicates. Adding the same method twice makes it run
            // twice, and each Remove call takes out only its last occurrence.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes the <paramref name="validationMethod"></paramref> from the validation methods for this entity wrapper. Is invoked by generated code.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void RemoveValidationMethod(Func<RiaSession, PortPart, string> validationMethod)
        {
            // Removing a method that was never added leaves the list unchanged. Removing the last
            // method sets the field back to null, which the null checks in the invoking methods
            // rely on.
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Executes the business logic when the entity instance is updated.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // The delegate is read twice, once for the check and once for the call, so a
            // concurrent Remove in between can leave it null when it is called. The same holds for
            // the saved, deleted and lifecycle calls below.
            if (UpdatedMethod != null)
            {
                // A multicast call runs the handlers in the order they were added. If one throws,
                // the handlers after it are not run.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Gets or sets the update method for this entity wrapper. This method executes business logic when the entity instance is updated.
        /// </summary>
        public static Action<RiaSession, PortPart, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }

        /// <summary>
        /// Adds the <paramref name="updatedMethod"/> to the update methods for this entity wrapper. Is invoked by generated code.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void AddUpdatedMethod(Action<RiaSession, PortPart, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes the <paramref name="updatedMethod"></paramref> from the update methods for this entity wrapper. Is invoked by generated code.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void RemoveUpdatedMethod(Action<RiaSession, PortPart, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Executes the business logic when the entity instance is saved.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets the save method for this entity wrapper. This method executes business logic when the entity instance is saved.
        /// </summary>
        public static Action<RiaSession, PortPart> SavedMethod
        {
            get => _savedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }

        /// <summary>
        /// Adds the <paramref name="savedMethod"/> to the save methods for this entity wrapper. Is invoked by generated code.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void AddSavedMethod(Action<RiaSession, PortPart> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes the <paramref name="savedMethod"></paramref> from the save methods for this entity wrapper. Is invoked by generated code.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void RemoveSavedMethod(Action<RiaSession, PortPart> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Executes the business logic when the entity instance is deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets the delete method for this entity wrapper. This method executes business logic when the entity instance is deleted.
        /// </summary>
        public static Action<RiaSession, PortPart> DeletedMethod
        {
            get => _deletedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }

        /// <summary>
        /// Adds the <paramref name="deletedMethod"/> to the delete methods for this entity wrapper. Is invoked by generated code.
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void AddDeletedMethod(Action<RiaSession, PortPart> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes the <paramref name="deletedMethod"></paramref> from the delete methods for this entity wrapper. Is invoked by generated code.
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void RemoveDeletedMethod(Action<RiaSession, PortPart> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Gets or sets the <see cref="EntityLifecycleUpdated"/> method for this entity wrapper. This method will be invoked after the entity instance was created, saved or deleted.
        /// </summary>
        public static Action<RiaSession, PortPart> EntityLifecycleUpdatedMethod
        {
            get => _entityLifecycleUpdatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
        }

        /// <summary>
        /// Adds the <paramref name="entityLifecycleUpdatedMethod"/> to the <see cref="EntityLifecycleUpdated"/> methods for this entity wrapper. Is invoked by generated code.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod"></param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PortPart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes the <paramref name="entityLifecycleUpdatedMethod"></paramref> from the <see cref="EntityLifecycleUpdated"/> methods for this entity wrapper. Is invoked by generated code.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod"></param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PortPart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }
        
        /// <summary>
        /// Executes the business logic after the entity instance is created, updated, saved or deleted.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// The property '<c>Name</c>' is part of the instance of the entity '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement">Ixtevo.Objectif.Components.EntityComponent.Entities.DomainElement</see>'.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name 
        {             
            // Unlike Id and Version, Name does not check Instance for null.
            get => Instance.Name; 
            set => Instance.Name = value;
        }    
                    
        /// <summary>
        /// The property wrapper of the subset '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element">Element</see>' for property '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement">Element</see>.StereoType'.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IElement.StereoType))]
        public IStereoType StereoType 
        {             
            get => Instance.StereoType;
            set => Instance.StereoType = value;            
        }
             
        /// <summary>
        /// The property wrapper of the subset '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element">Element</see>' for association end '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement">Element</see>.AllProperties'.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IElement.AllProperties))]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties 
        {             
            get => Instance.AllProperties; 
        }

        /// <summary>
        /// Changes to the collection go through the entity, because AllProperties exposes only a
        /// read-only view.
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
        /// Instantiate a new instance of '<see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart">PortPart</see>'.
        /// </summary>
        /// <param name="session"></param>
        public PortPart(RiaSession session)
        {
            if(session == null)
            {
                 throw new ArgumentNullException(nameof(session));
            }
            
            RiaSession = session;

            // A wrapper built this way starts from a new, unsaved entity. The SubtypeName tag is
            // what the typed lookups elsewhere filter on to tell a port part apart from other
            // domain elements.
            Instance = new IDomainElement();
            // This string must match the literal used by the lookups, for example the SubtypeName
            // checks in the getters below. Changing it on one side only hides existing port parts
            // from those lookups.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPart";
        }

        /// <summary>
        /// Initializes a new entity wrapper instance based on the given instance of '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement">Ixtevo.Objectif.Components.EntityComponent.Entities.DomainElement</see>'.
        /// </summary>
        /// <param name="instance">A new wrapper is created based on the given instance of '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement">Ixtevo.Objectif.Components.EntityComponent.Entities.DomainElement</see>'.</param>
        public PortPart(RiaSession session, IDomainElement instance)
        {
            if(session == null)
            {
                 throw new ArgumentNullException(nameof(session));
            }
            if(instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            RiaSession = session;
            
            // Unproxying means Instance holds the underlying entity, and the Equals comparisons in
            // the reference setters are made against that.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
                        
        }
        
        /// <summary>
        /// The property wrapper of the domain property '<c>Description</c>' for the instance of the entity '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement">Ixtevo.Objectif.Components.EntityComponent.Entities.DomainElement</see>'.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                var ret = "";
                // The description is stored as a named domain property row rather than a column.
                // If no row exists, the getter returns an empty string instead of null.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (prop != null && prop.ValueAsRtf != null)
                {
                    ret = prop.ValueAsRtf; 
                }
                return ret;
            }
            set
            {
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if(prop == null) 
                {
                    // The object initializer links the new row to the entity through
                    // DomainElement, and the change is then reported as an update.
                    prop = new IDomainElementProperty {PropertyName = "Description", DomainElement = this.Instance, ValueAsRtf = value };
                    EntityUpdated("Description");
                    // Touch runs after EntityUpdated in both branches, so the update handlers run
                    // before the entity is marked changed.
                    Instance.Touch();
                }
                else if(prop.ValueAsRtf != value) 
                {
                    prop.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// The property wrapper of the subset '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element">Element</see>' for association end '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element">Element</see>.DiagramElements'.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IElement.DiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode")]
        public virtual IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode> PortPartNodes 
        {             
            get 
            { 
                IList<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode> wrappers = new List<Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode>();
                if(Instance == null) 
                { 
                    return wrappers;
                }
                
                // Only diagram nodes tagged as PortPartNode are wrapped, so other diagram elements
                // of the same entity are skipped. Each call builds new wrapper objects, which
                // means edits to the returned list do not change the model.
                foreach(IAbstractDiagramNode instance in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode"))
                { 
                    wrappers.Add(new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode(this.RiaSession, instance));
                }

                return wrappers;
            } 
        }

        /// <summary>
        /// The property wrapper of the subset '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element">Element</see>' for association end '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element">Element</see>.ReferencedElement'.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IElement.ReferencedElement), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port Port 
        {             
            get 
            { 
                if(Instance == null) 
                { 
                    return null;
                }
                var other = Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(); 
                // A referenced element of any other subtype is reported as null, even though a
                // reference is set.
                if(other != null && other.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
                {         
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port(this.RiaSession, other);
                }
                else 
                { 
                    return null; 
                }
            } 
            set 
            {
                if(Instance == null) 
                {
                    return;
                }
                
                if(value == null)
                {
                    Instance.ReferencedElement = null;
                }
                else if(Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value.Instance)) 
                {
                    Instance.ReferencedElement = value.Instance;
                }
            }
        }

        /// <summary>
        /// The property wrapper of the subset '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element">Element</see>' for association end '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element">Element</see>.Owner'.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IElement.Owner), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation BlockAggregation 
        {             
            get 
            { 
                if(Instance == null) 
                { 
                    return null;
                }
                // BlockAggregation and ReferenceProperty both read and write the same Parent.
                // Setting one replaces the other, and at most one of the two getters returns
                // non-null, depending on the parent's subtype.
                var other = Instance.GetParentAs<IDomainDependency>(); 
                if(other != null && other.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
                {         
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation(this.RiaSession, other);
                }
                else 
                { 
                    return null; 
                }
            } 
            set 
            {
                if(Instance == null) 
                {
                    return;
                }
                
                // Assigning null here clears Parent even when the current parent is a
                // ReferenceProperty.
                if(value == null)
                {
                    Instance.Parent = null;
                }
                else if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) 
                {
                    Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// The property wrapper of the subset '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element">Element</see>' for association end '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Element">Element</see>.Owner'.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IElement.Owner), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
        public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty ReferenceProperty 
        {             
            get 
            { 
                if(Instance == null) 
                { 
                    return null;
                }
                var other = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(); 
                if(other != null && other.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
                {         
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty(this.RiaSession, other);
                }
                else 
                { 
                    return null; 
                }
            } 
            set 
            {
                if(Instance == null) 
                {
                    return;
                }
                
                // Assigning null here clears Parent even when the current parent is a
                // BlockAggregation.
                if(value == null)
                {
                    Instance.Parent = null;
                }
                else if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) 
                {
                    Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// Executes the updated methods for this instance.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)         
        {
            // This has the same effect as EntityUpdated, written with a null-conditional call so
            // the delegate is read only once.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        
        /// <summary>
        /// The property wrapper of the plain text value of the domain property '<c>Description</c>' for the instance of the entity '<see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement">Ixtevo.Objectif.Components.EntityComponent.Entities.DomainElement</see>'.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string DescriptionAsPlainText
        {
             // Returns null rather than an empty string when Instance is null.
             get => Instance?.GetDomainPropertyValueAsPlainText("Description");    
        }
    }
}

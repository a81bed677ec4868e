using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    /// <summary>
    /// The entity wrapper for the element type RequirementDependsLink in DSL RequirementEditor
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
    public class RequirementDependsLink : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Hooks are static, so one registration applies to every RequirementDependsLink in every
        /// session; the Add and Remove methods below are the only writers.
        /// </summary>
        private static Func<RiaSession, RequirementDependsLink, string> _validationMethod;
        private static Action<RiaSession, RequirementDependsLink, string> _updatedMethod;
        private static Action<RiaSession, RequirementDependsLink> _deletedMethod;
        private static Action<RiaSession, RequirementDependsLink> _savedMethod;
        private static Action<RiaSession, RequirementDependsLink> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Set once by a constructor and passed to every hook and to every wrapper this one
        /// creates, so related wrappers share the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Gets the element 'RequirementDependsLink' of type IAbstractDiagramEdge
        /// </summary>
        public IAbstractDiagramEdge Instance { get; private set; }

        /// <summary>
        /// Hands back the wrapped edge itself rather than this wrapper, so a caller working through
        /// the base type can reach the underlying entity.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Indicates whether the element is transient, i.e. not yet persisted
        /// </summary>
        public override bool IsEntityTransient => Instance.IsEntityTransient;

        /// <summary>
        /// Indicates whether the element is persistent, i.e. has an id assigned
        /// </summary>
        public override bool IsEntityPersistent => Instance.IsEntityPersistent;

        /// <summary>
        /// Indicates whether the element has been deleted from the database,
        /// or is scheduled for deletion when the next save is done
        /// </summary>
        public override bool IsEntityDeleted => Instance.IsEntityDeleted;

        /// <summary>
        /// Gets the value of property 'Id'
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance?.Id ?? 0;

        /// <summary>
        /// Gets the value of property 'Version'
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version => Instance?.Version ?? 0;

        /// <summary>
        /// Gets and sets the value of property 'Name'
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            // Name, StereoType and the AllProperties members use Instance without a null check,
            // unlike Id and Version.
            get => Instance.Name;
            set => Instance.Name = value;
        }

        /// <summary>
        /// Gets and sets the value of property 'StereoType'
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get => Instance.StereoType;
            set => Instance.StereoType = value;
        }

        /// <summary>
        /// Gets the collection of property 'AllProperties'
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Add an item to property 'AllProperties'
        /// </summary>
        /// <param name="item">The item to be added</param>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Remove an item from property 'AllProperties'
        /// </summary>
        /// <param name="item">The item to be removed</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Gets and sets the value of property 'SemanticElement'
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship")]
        public virtual DependsReqRship DependsReqRship
        {
            // Returns a new wrapper on each read, so two reads give different wrapper objects for
            // the same relationship.
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                IDomainDependency ce = Instance.GetSemanticElementAs<IDomainDependency>();
                // The semantic element is only treated as a DependsReqRship when its subtype name
                // matches exactly; a dependency of any other subtype reads as null, not as an
                // error.
                if (ce != null && ce.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship")
                {
                    return new DependsReqRship(RiaSession, ce);
                }

                return null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.SemanticElement = null;
                }
                else
                {
                    // Assigns only when the target actually differs, so reassigning the same
                    // relationship does not touch the entity.
                    if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
                    {
                        Instance.SemanticElement = value.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the value of property 'Parent'
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
        public virtual RequirementsDiagram RequirementsDiagram
        {
            // Parent is shared with the BlockDiagram property below; only the one whose subtype
            // name matches reads as non-null.
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                IAbstractDiagram ce = Instance.GetParentAs<IAbstractDiagram>();
                if (ce != null && ce.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    return new RequirementsDiagram(RiaSession, ce);
                }

                return null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    // Writing here replaces any parent set through BlockDiagram, since both write
                    // Instance.Parent.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the value of property 'Source'
        /// </summary>
        public virtual RequirementNode SourceNode
        {
            get
            {
                IDiagramElement ce = Instance?.Source;
                if (ce == null)
                {
                    return null;
                }

                // The source may come back as a plain diagram element, in which case it is loaded
                // again by id as a node so its subtype name can be checked.
                var ab = ce as IAbstractDiagramNode
                         ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, ce.Id);

                // A source that is not a RequirementNode reads as null even though the edge has a
                // source.
                if (ab != null && ab.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
                {
                    return new RequirementNode(RiaSession, ab);
                }

                return null;
            }
            // The getter tolerates a null Instance through "?.", while this setter returns early;
            // both leave the edge unchanged when Instance is null.
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.Source = null;
                }
                else
                {
                    if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
                    {
                        Instance.Source = value.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the value of property 'Target'
        /// </summary>
        public virtual RequirementNode TargetNode
        {
            get
            {
                IDiagramElement ce = Instance?.Target;
                if (ce == null)
                {
                    return null;
                }

                // Same lookup as SourceNode: fall back to querying by id when the target is not
                // already a node.
                var ab = ce as IAbstractDiagramNode
                         ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, ce.Id);

                if (ab != null && ab.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
                {
                    return new RequirementNode(RiaSession, ab);
                }

                return null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.Target = null;
                }
                else
                {
                    if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
                    {
                        Instance.Target = value.Instance;
                    }
                }
            }
        }


        /// <summary>
        /// Creates a new RequirementDependsLink wrapper instance, based on the
        /// given RiaSession and IAbstractDiagramEdge instance
        /// </summary>
        public RequirementDependsLink(RiaSession session, IAbstractDiagramEdge instance)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            RiaSession = session;
            // The stored instance is unproxied, so Equals comparisons in the setters work against
            // the real entity.
            Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }

        /// <summary>
        /// Creates a new instance of RequirementDependsLink in the specified RiaSession
        /// </summary>
        public RequirementDependsLink(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            RiaSession = session;
            // A new edge has no id yet; the subtype name is what later lets readers recognise it
            // as a RequirementDependsLink.
            Instance = new IAbstractDiagramEdge();
            // Setting the full type name makes this edge match the subtype check the other
            // wrappers use when reading it back.
            Instance.SubtypeName = typeof(RequirementDependsLink).FullName;
        }

        /// <summary>
        /// Performs the validation on a RequirementDependsLink
        /// </summary>
        public override string Validate()
        {
            // With no hooks registered, validation always passes with an empty string.
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // Each hook is called separately so every message is collected, not only the last
                // return value as a plain multicast call would give.
                foreach (Func<RiaSession, RequirementDependsLink, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, RequirementDependsLink, string>>())
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets delegate that is called whenever a validate is performed, for any RequirementDependsLink
        /// </summary>
        public static Func<RiaSession, RequirementDependsLink, string> ValidationMethod
        {
            get => _validationMethod;
            // The swap itself is atomic, but the read-combine-write in the Add and Remove methods
            // is not, so a registration can be lost if two threads register at the same moment.
            private set => Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Method called when a RequirementDependsLink property has been changed
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Gets or sets delegate that is called each time a property of any RequirementDependsLink instance has been changed
        /// </summary>
        public static Action<RiaSession, RequirementDependsLink, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set => Interlocked.Exchange(ref _updatedMethod, value);
        }

        /// <summary>
        /// Method called when a RequirementDependsLink instance has been deleted
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets delegate that is called each time any RequirementDependsLink instance has been deleted
        /// </summary>
        public static Action<RiaSession, RequirementDependsLink> DeletedMethod
        {
            get => _deletedMethod;
            private set => Interlocked.Exchange(ref _deletedMethod, value);
        }

        /// <summary>
        /// Add a delegate to be called when a RequirementDependsLink is being validated
        /// </summary>
        /// <param name="validationMethod">The validation method delegate to be added</param>
        public static void AddValidationMethod(Func<RiaSession, RequirementDependsLink, string> validationMethod)
        {
            // Delegate.Combine accepts a null on either side, so the first registration works and
            // adding null leaves the list unchanged.
            ValidationMethod = (Func<RiaSession, RequirementDependsLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Remove a delegate to be called when a RequirementDependsLink is being validated
        /// </summary>
        /// <param name="validationMethod">The validation method delegate to remove</param>
        public static void RemoveValidationMethod(Func<RiaSession, RequirementDependsLink, string> validationMethod)
        {
            // Removing a delegate that was never added leaves the list unchanged; removing the
            // last one leaves the property null, which disables the hook.
            ValidationMethod = (Func<RiaSession, RequirementDependsLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Add a delegate to be called when a RequirementDependsLink property value is changed
        /// </summary>
        /// <param name="updatedMethod">The delegate to be added</param>
        public static void AddUpdatedMethod(Action<RiaSession, RequirementDependsLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, RequirementDependsLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Remove a delegate to be called when a RequirementDependsLink property value is changed
        /// </summary>
        /// <param name="updatedMethod">The delegate to be removed</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, RequirementDependsLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, RequirementDependsLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Method called when a RequirementDependsLink instance has been saved
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets delegate that is called each time a RequirementDependsLink instance has been saved
        /// </summary>
        public static Action<RiaSession, RequirementDependsLink> SavedMethod
        {
            get => _savedMethod;
            private set => Interlocked.Exchange(ref _savedMethod, value);
        }

        /// <summary>
        /// Add a delegate to be called each time a RequirementDependsLink instance has been saved
        /// </summary>
        /// <param name="savedMethod">The saved method delegate to be added</param>
        public static void AddSavedMethod(Action<RiaSession, RequirementDependsLink> savedMethod)
        {
            SavedMethod = (Action<RiaSession, RequirementDependsLink>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Remove a delegate to be called each time a RequirementDependsLink instance has been saved
        /// </summary>
        /// <param name="savedMethod">The saved method delegate to remove</param>
        public static void RemoveSavedMethod(Action<RiaSession, RequirementDependsLink> savedMethod)
        {
            SavedMethod = (Action<RiaSession, RequirementDependsLink>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Add a delegate to be called each time any RequirementDependsLink instance has been deleted
        /// </summary>
        /// <param name="deletedMethod">The delegate to be added</param>
        public static void AddDeletedMethod(Action<RiaSession, RequirementDependsLink> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, RequirementDependsLink>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Remove a delegate to be called each time any RequirementDependsLink instance has been deleted
        /// </summary>
        /// <param name="deletedMethod">The deleted method delegate to be removed</param>
        public static void RemoveDeletedMethod(Action<RiaSession, RequirementDependsLink> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, RequirementDependsLink>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Gets or sets delegate that is called each time any RequirementDependsLink instance
        /// has been updated due to it being saved in the database
        /// </summary>
        public static Action<RiaSession, RequirementDependsLink> EntityLifecycleUpdatedMethod
        {
            get => _entityLifecycleUpdatedMethod;
            private set => Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
        }

        /// <summary>
        /// Adds a delegate to be called each time entity
        /// has been updated due to it being saved in the database
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The delegate to be added</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementDependsLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementDependsLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes a delegate to be called each time entity
        /// has been updated due to it being saved in the database
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The delegate to remove</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementDependsLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementDependsLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Method called when the entity
        /// has been updated due to it being saved in the database
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Same effect as EntityUpdated, but written with the null-conditional form.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
        public virtual IDomainEntityWrapper BlockDiagram
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // The parent is read as a general diagram element because BlockDiagram belongs to
                // another component and is identified only by its subtype name.
                IDiagramElement ce = Instance.GetParentAs<IDiagramElement>();
                if (ce?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    // The wrapper is created by type name through EntityService, so this file
                    // needs no reference to the block component's wrapper type.
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", ce);
                }

                return null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    // A value whose instance is not an IDiagramElement becomes null through "as",
                    // which clears the parent.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
                    {
                        Instance.Parent = value.GetInstance() as IDiagramElement;
                    }
                }
            }
        }
    }
}

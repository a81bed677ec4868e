/*
 * Wraps an IAbstractDiagram entity so it can be handled as a process state machine diagram. Scalar
 * properties and the add/remove calls pass straight through to the wrapped instance. Typed
 * collections are rebuilt on every read: the getter filters the instance's child diagram elements,
 * or its clients, by an exact SubtypeName string and wraps each match. Lifecycle hooks (Validate,
 * EntityUpdated, EntityDeleted, EntitySaved, EntityLifecycleUpdated) invoke static delegate chains
 * shared by all instances of the class, and callers register or unregister handlers through the
 * static Add/Remove methods.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using global::System.Linq;
    using system = global::System;

    /// <summary>
    /// The attribute names IAbstractDiagram as the entity type this wrapper stands for; every
    /// member below reads or writes that single wrapped Instance.
    /// </summary>
    [DomainEntityWrapper(typeof (IAbstractDiagram))]
    public class ProcessStateMachineDiagram : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Set only by the constructors, which both throw on a null session; it is handed to every
        /// child wrapper and to every registered delegate.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// Static backing field, so one validation chain serves every diagram wrapper in the
        /// process.
        /// </summary>
        private static Func<RiaSession, ProcessStateMachineDiagram, string> _validationMethod;
        
        /// <summary>
        /// Assigned only in the constructors: either the unproxied entity passed in, or a newly
        /// created entity.
        /// </summary>
        public IAbstractDiagram Instance { get; private set; }
    
        /// <summary>
        /// Returns the wrapped entity itself, not this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
    
        /// <summary>
        /// These state flags are forwarded unchanged and have no null guard, unlike Id and Version.
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
    
        /// <summary>
        /// Yields 0 instead of throwing when there is no wrapped instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return (Instance != null) ? Instance.Id : 0L; } }

        [DomainElementInstanceProperty]
        public long Version { get { return (Instance != null) ? Instance.Version : 0L; } }
        
        /// <summary>
        /// Reads and writes go directly to the wrapped entity, with no null guard and no change
        /// notification raised here.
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

        [Subsets(typeof(IElement), "StereoType")]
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
        /// The collection is read-only, so changes must go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties below.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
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
        /// Builds a new list on each read, so adding to or removing from the returned list does not
        /// change the diagram. Each read also creates fresh wrapper objects for the same nodes.
        /// Only IAbstractDiagramNode children whose SubtypeName matches the full string exactly are
        /// kept. Example: if the children are nodes with subtypes InitialNode, StateNode and
        /// InitialNode, plus one edge, the result holds two wrappers. An empty list is returned
        /// when there is no instance.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineInitialNode")]
        public virtual IList<ProcessStateMachineInitialNode> StateMachineInitialNodes
        {
            get
            {
                IList<ProcessStateMachineInitialNode> result = new List<ProcessStateMachineInitialNode>();
                if (Instance == null)
                {
                    return result;
                }
                foreach (var instance in (from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineInitialNode"
                                          select p))
                {
                    result.Add(new ProcessStateMachineInitialNode(RiaSession, instance));
                }
                return result;
            }
        }
        /// <summary>
        /// Same filter-and-wrap pattern as StateMachineInitialNodes, but it selects final-node
        /// subtypes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineFinalNode")]
        public virtual IList<ProcessStateMachineFinalNode> StateMachineFinalNodes
        {
            get
            {
                IList<ProcessStateMachineFinalNode> result = new List<ProcessStateMachineFinalNode>();
                if (Instance == null)
                {
                    return result;
                }
                foreach (var instance in (from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineFinalNode"
                                          select p))
                {
                    result.Add(new ProcessStateMachineFinalNode(RiaSession, instance));
                }
                return result;
            }
        }
        /// <summary>
        /// Same pattern, selecting state-node subtypes.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode")]
        public virtual IList<ProcessStateMachineStateNode> StateMachineStateNodes
        {
            get
            {
                IList<ProcessStateMachineStateNode> result = new List<ProcessStateMachineStateNode>();
                if (Instance == null)
                {
                    return result;
                }
                foreach (var instance in (from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode"
                                          select p))
                {
                    result.Add(new ProcessStateMachineStateNode(RiaSession, instance));
                }
                return result;
            }
        }
        /// <summary>
        /// Filters IAbstractDiagramEdge children instead of nodes, because transitions are stored
        /// as edges among the child diagram elements.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink")]
        public virtual IList<ProcessStateMachineTransitionLink> StateMachineTransitionLinks
        {
            get
            {
                IList<ProcessStateMachineTransitionLink> result = new List<ProcessStateMachineTransitionLink>();
                if (Instance == null)
                {
                    return result;
                }
                foreach (var instance in (from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>()
                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink"
                                          select p))
                {
                    result.Add(new ProcessStateMachineTransitionLink(RiaSession, instance));
                }
                return result;
            }
        }
        /// <summary>
        /// The owner is the instance's parent, viewed as an IStateMachine through GetParentAs.
        /// Without an instance, the getter returns null and the setter does nothing.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IStateMachine StateMachine
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                return Instance.GetParentAs<IStateMachine>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                // Null clears the parent. A non-null value is written only when it differs from
                // the current parent by Equals, so assigning the same owner again performs no
                // write.
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }
        
        /// <summary>
        /// Wraps an existing entity and throws ArgumentNullException if either argument is null.
        /// Instance holds the result of UnproxyEntity, not necessarily the reference passed in.
        /// </summary>
        public ProcessStateMachineDiagram(RiaSession session, IAbstractDiagram instance)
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
            Instance = EntityService.UnproxyEntity<IAbstractDiagram>(session, instance);
        }
        
        /// <summary>
        /// Creates a new entity and stamps its SubtypeName with this class's full name. This
        /// follows the same convention the collection getters here use to pick out children by
        /// subtype.
        /// </summary>
        public ProcessStateMachineDiagram(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IAbstractDiagram();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram";
        }
        /// <summary>
        /// Reads Clients rather than ChildDiagramElements, and keeps only IDomainDependency entries
        /// with the diagram-reference subtype.
        /// </summary>
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagramReference")]
        public virtual IList<ProcessStateMachineDiagramReference> ProcessStateMachineDiagramReferences
        {
            get
            {
                IList<ProcessStateMachineDiagramReference> result = new List<ProcessStateMachineDiagramReference>();
                if (Instance == null)
                {
                    return result;
                }
                foreach (var instance in (from p in Instance.Clients.OfType<IDomainDependency>()
                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagramReference"
                                          select p))
                {
                    result.Add(new ProcessStateMachineDiagramReference(RiaSession, instance));
                }
                return result;
            }
        }
        
        /// <summary>
        /// Calls each registered validator separately, because invoking a multicast Func directly
        /// returns only the last result. Results are joined with a newline once the accumulated
        /// text is non-empty. Example: validators returning "", "B" and "C" give "B", then "B" +
        /// NewLine + "C". Returns an empty string when no validator is registered.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var result = string.Empty;
                foreach (var m in ValidationMethod.GetInvocationList().Cast<Delegate>())
                {
                    // Items in the invocation list are typed as Delegate, so each one is cast back
                    // to the Func signature before it is called with this session and wrapper.
                    result += (string.IsNullOrEmpty(result) ? string.Empty : Environment.NewLine) + ((Func<RiaSession, ProcessStateMachineDiagram, string>) m)(RiaSession, this);
                }
                return result;
            }

            return string.Empty;
        }

        /// <summary>
        /// Publicly readable but changeable only through AddValidationMethod and
        /// RemoveValidationMethod; the private setter swaps the reference with
        /// Interlocked.Exchange.
        /// </summary>
        public static Func<RiaSession, ProcessStateMachineDiagram, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Static backing field for the property-change handler chain shared by all diagram
        /// wrappers.
        /// </summary>
        private static Action<RiaSession, ProcessStateMachineDiagram, string> _updatedMethod;

        /// <summary>
        /// Runs every registered update handler in registration order, passing the changed property
        /// name. Nothing happens when none is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, ProcessStateMachineDiagram, string> UpdatedMethod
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
        /// Static backing field for the deletion handler chain.
        /// </summary>
        private static Action<RiaSession, ProcessStateMachineDiagram> _deletedMethod;

        /// <summary>
        /// Notifies every registered deletion handler with this wrapper and its session.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ProcessStateMachineDiagram> DeletedMethod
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
        /// Delegate.Combine returns the new delegate when the chain is empty. Registering the same
        /// delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ProcessStateMachineDiagram, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ProcessStateMachineDiagram, string>) Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching occurrence and leaves the chain unchanged if the
        /// delegate is not registered. Removing the only handler sets the chain to null, after
        /// which Validate returns an empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ProcessStateMachineDiagram, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ProcessStateMachineDiagram, string>) Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Appends to the update chain in the same way AddValidationMethod does.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ProcessStateMachineDiagram, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ProcessStateMachineDiagram, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the last matching update handler; an unregistered delegate leaves the chain
        /// unchanged.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, ProcessStateMachineDiagram, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ProcessStateMachineDiagram, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Static backing field for the save handler chain.
        /// </summary>
        private static Action<RiaSession, ProcessStateMachineDiagram> _savedMethod;

        /// <summary>
        /// Notifies every registered save handler; it is a no-op when the chain is null.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ProcessStateMachineDiagram> SavedMethod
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
        /// Appends a save handler; duplicates run once per registration.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ProcessStateMachineDiagram> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ProcessStateMachineDiagram>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ProcessStateMachineDiagram> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ProcessStateMachineDiagram>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Appends a deletion handler; duplicates run once per registration.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, ProcessStateMachineDiagram> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ProcessStateMachineDiagram>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ProcessStateMachineDiagram> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ProcessStateMachineDiagram>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Unlike the typed collections, these wrappers come from EntityService.GetWrapperInstance
        /// by type name, so the list is typed IDomainEntityWrapper. The null-conditional read means
        /// a null instance or a null ChildDiagramElements both yield an empty list.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var elements = Instance?.ChildDiagramElements;
                if (elements == null)
                {
                    return result;
                }
                
                foreach (var instance in from p in elements.OfType<IAbstractDiagramEdge>()
                                          where p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"
                                          select p)
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", instance));
                }
                return result;
            }
        }
        /// <summary>
        /// Same lookup-by-name pattern as ExplainsLinks, but it filters node children instead of
        /// edges.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")]
        public virtual IList<IDomainEntityWrapper> NoteNodes
        {
            get
            {
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var elements = Instance?.ChildDiagramElements;
                if (elements == null)
                {
                    return result;
                }
                
                foreach (var instance in from p in elements.OfType<IAbstractDiagramNode>()
                                          where p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"
                                          select p)
                {
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", instance));
                }
                return result;
            }
        }

        /// <summary>
        /// Static backing field for the lifecycle-change handler chain.
        /// </summary>
        private static Action<RiaSession, ProcessStateMachineDiagram> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, ProcessStateMachineDiagram> EntityLifecycleUpdatedMethod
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
        /// Appends a lifecycle handler; Combine with an empty chain returns the handler itself.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProcessStateMachineDiagram> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ProcessStateMachineDiagram>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes the last matching lifecycle handler; removing the only one leaves the chain
        /// null.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProcessStateMachineDiagram> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ProcessStateMachineDiagram>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Notifies every registered lifecycle handler with this wrapper and its session.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Has the same effect as EntityUpdated: it runs the shared update chain with the given
        /// property name, or does nothing when the chain is null.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Same filter-and-wrap pattern as the other node collections, selecting the any-state
        /// subtype.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode")]
        public virtual IList<ProcessStateMachineAnyStateNode> ProcessStateMachineAnyStateNodes
        {
            get
            {
                IList<ProcessStateMachineAnyStateNode> result = new List<ProcessStateMachineAnyStateNode>();
                if (Instance == null)
                {
                    return result;
                }
                foreach (var instance in (from p in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode"
                                          select p))
                {
                    result.Add(new ProcessStateMachineAnyStateNode(RiaSession, instance));
                }
                return result;
            }
        }
    }
}

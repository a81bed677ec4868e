/*
 * Gives generic model entities typed, component-specific views. The extension classes on IState,
 * PseudoState and ITransitionType filter an entity's DiagramElements by an exact SubtypeName
 * string and wrap each match in a typed node or link wrapper bound to the caller's session.
 * ProcessStateMachineDiagramReference wraps an IDomainDependency, forwards its properties to that
 * instance, and exposes the client package and the server diagram as typed properties. Static
 * delegate slots let other code register validation, update, save, delete and lifecycle callbacks,
 * and every instance of the wrapper shares them. The overridden Entity* hooks call these callbacks
 * with the wrapper's own session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers
{
    #region IPackage

    // no extensions

    #endregion // IPackage

    #region IElement

    #endregion // IElement

    #region ILabel

    // no extensions

    #endregion // ILabel

    #region IDependsRelationship

    #endregion // IDependsRelationship

    #region IGeneralEnvironment

    // no extensions

    #endregion // IGeneralEnvironment

    #region IProcessEnvironment

    // no extensions

    #endregion // IProcessEnvironment

    #region IAttachedLabel

    // no extensions

    #endregion // IAttachedLabel

    #region IStateMachine

    #endregion // IStateMachine

    #region IStateDiagram

    // no extensions

    #endregion // IStateDiagram

    #region IState

    [EntityWrapperExtension(typeof(IState))]
    public static class ProcessStateMachineEntityWrappersStateExt
    {
        /// <summary>
        /// Builds a new list with one ProcessStateMachineStateNode per diagram element that is an
        /// IAbstractDiagramNode with exactly this subtype name; other elements are skipped. For
        /// example, a state with three diagram nodes, one of them carrying this subtype, yields a
        /// one-item list. Each call creates fresh wrapper objects over the same entities.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ProcessStateMachineStateNode))]
        [Subsets(typeof(IElement), "DiagramElements")]
        public static IList<ProcessStateMachineStateNode> GetStateMachineStateNodes(this IState iState, RiaSession session)
        {
            var retVal = new List<ProcessStateMachineStateNode>(); // make it non-null, even if empty.
            // The string == comparison is ordinal and case-sensitive, so the literal must match
            // the SubtypeName stored on the entity character for character.
            foreach (var p in iState.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode"))
            {
                // The wrapper is bound to the session passed by the caller, not to any session the
                // state itself might carry.
                retVal.Add(new ProcessStateMachineStateNode(session, p));
            }
            return retVal;
        }
    }

    #endregion // IState

    #region IPseudoState

    /// <summary>
    /// Unlike the IState and ITransitionType extension classes, this one targets the concrete
    /// PseudoState type, so its methods can only be called through PseudoState-typed references.
    /// </summary>
    [EntityWrapperExtension(typeof(PseudoState))]
    public static class ProcessStateMachineEntityWrappersPseudoStateExt
    {
        /// <summary>
        /// Same filter-and-wrap pattern as the state nodes, selecting diagram nodes whose
        /// SubtypeName is exactly the initial-node type name; an empty result is an empty list.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ProcessStateMachineInitialNode))]
        [Subsets(typeof(IElement), "DiagramElements")]
        public static IList<ProcessStateMachineInitialNode> GetStateMachineInitialNodes(this PseudoState pseudoState, RiaSession session)
        {
            var retVal = new List<ProcessStateMachineInitialNode>(); // make it non-null, even if empty.
            foreach (var p in pseudoState.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineInitialNode"))
            {
                retVal.Add(new ProcessStateMachineInitialNode(session, p));
            }
            return retVal;
        }

        /// <summary>
        /// Same pattern for final nodes; a diagram node tagged as an initial or any-state node is
        /// not returned here, because the match is on the full exact name.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ProcessStateMachineFinalNode))]
        [Subsets(typeof(IElement), "DiagramElements")]
        public static IList<ProcessStateMachineFinalNode> GetStateMachineFinalNodes(this PseudoState pseudoState, RiaSession session)
        {
            var retVal = new List<ProcessStateMachineFinalNode>(); // make it non-null, even if empty.
            foreach (var p in pseudoState.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineFinalNode"))
            {
                retVal.Add(new ProcessStateMachineFinalNode(session, p));
            }
            return retVal;
        }

        /// <summary>
        /// Same pattern for any-state nodes; the three PseudoState methods scan the same
        /// DiagramElements and differ only in the subtype string and the wrapper they build.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ProcessStateMachineAnyStateNode))]
        [Subsets(typeof(IElement), "DiagramElements")]
        public static IList<ProcessStateMachineAnyStateNode> GetStateMachineAnyStateNodes(this PseudoState pseudoState, RiaSession session)
        {
            var retVal = new List<ProcessStateMachineAnyStateNode>(); // make it non-null, even if empty.
            foreach (var p in pseudoState.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode"))
            {
                retVal.Add(new ProcessStateMachineAnyStateNode(session, p));
            }
            return retVal;
        }
    }

    #endregion // IPseudoState

    #region ITransition

    // no extensions

    #endregion // ITransition

    #region ITransitionType

    [EntityWrapperExtension(typeof(ITransitionType))]
    public static class ProcessStateMachineEntityWrappersTransitionTypeExt
    {
        /// <summary>
        /// Links are diagram edges, so this filters on IAbstractDiagramEdge rather than
        /// IAbstractDiagramNode before comparing the subtype name.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ProcessStateMachineTransitionLink))]
        [Subsets(typeof(IElement), "DiagramElements")]
        public static IList<ProcessStateMachineTransitionLink> GetStateMachineTransitionLinks(this ITransitionType iTransitionType, RiaSession session)
        {
            var retVal = new List<ProcessStateMachineTransitionLink>(); // make it non-null, even if empty.
            foreach (var p in iTransitionType.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink"))
            {
                retVal.Add(new ProcessStateMachineTransitionLink(session, p));
            }
            return retVal;
        }
    }

    #endregion // ITransitionType

    #region IAssociationRelationship

    // no extensions

    #endregion // IAssociationRelationship

    #region IAbstractDiagram

    // no extensions

    #endregion // IAbstractDiagram

    #region IDomainDependency

    [DomainEntityWrapper(typeof(IDomainDependency))]
    [IsReferenceOfElement(typeof(ProcessStateMachineDiagram))]
    [AllowedCopyMoveActionAttribute(CopyMoveAction.Link, false)]
    public class ProcessStateMachineDiagramReference : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Captured once at construction and passed to every registered callback and to the diagram
        /// wrapper built by the ProcessStateMachineDiagram getter.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The wrapped entity; every property below reads and writes through it, and it is only
        /// assigned in the constructors.
        /// </summary>
        public IDomainDependency Instance { get; private set; }
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// These flags forward straight to Instance with no null check, unlike Id and Version
        /// below.
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

        /// <summary>
        /// Reads as 0 instead of throwing when there is no instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get {  return Instance != null ? Instance.Id : 0; } }

        [DomainElementInstanceProperty]
        public long Version { get {  return Instance != null ? Instance.Version : 0; } }

        /// <summary>
        /// Static, so it holds one multicast delegate shared by every instance of this wrapper.
        /// </summary>
        private static Func<RiaSession, ProcessStateMachineDiagramReference, string> _validationMethod;

        /// <summary>
        /// Runs each registered validator in registration order and joins their results with
        /// newlines. Results "A" and "B" give "A", newline, "B". If the first returns "" and the
        /// second "B", the result is "B" with no leading newline. If the first returns "A" and the
        /// second returns "", the result is "A" followed by a newline. A null result concatenates
        /// as empty.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var validationResult = string.Empty;
                // Walking the invocation list collects every validator's string; invoking the
                // multicast delegate directly would return only the last validator's result.
                foreach (var invocation in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ProcessStateMachineDiagramReference, string>>())
                {
                    validationResult += (string.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + invocation.Invoke(RiaSession, this);
                }

                return validationResult;
            }
            return string.Empty;
        }

        public static Func<RiaSession, ProcessStateMachineDiagramReference, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so the slot changes only through AddValidationMethod and
            // RemoveValidationMethod; the store itself goes through Interlocked.Exchange.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }


        [DomainElementInstanceProperty]
        public string Name
        {
            // Name forwards to Instance with no null check.
            get { return Instance.Name; }
            set {  Instance.Name = value; }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }
              
        /// <summary>
        /// The collection is read-only; items are added and removed through the two methods below,
        /// which forward to the entity.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties { get { return Instance.AllProperties; } }
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Rejects a null session or instance with ArgumentNullException. It stores the entity that
        /// EntityService.UnproxyEntity returns for this session, not necessarily the reference
        /// passed in.
        /// </summary>
        public ProcessStateMachineDiagramReference(RiaSession session, IDomainDependency instance)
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
            Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }
        /// <summary>
        /// Creates a fresh IDomainDependency and stamps its SubtypeName with this wrapper's full
        /// type name. SubtypeName is the same field the extension methods above compare to choose
        /// which entities get which wrapper.
        /// </summary>
        public ProcessStateMachineDiagramReference(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RiaSession = session;
            Instance = new IDomainDependency();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagramReference";
        }

        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage ParentPackage
        {
            get
            {
                // Returns the parent only as an IPackage through GetParentAs, so a parent of
                // another kind may not come back here; Parent below returns it untyped.
                return Instance == null ? null : Instance.GetParentAs<IPackage>();
            }
            set
            {
                // With no instance, a set does nothing and throws nothing.
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if(Instance.Parent == null || Instance.Parent.Equals(value) == false)
                {
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// The owning element of a reference that is not placed in a package.
        /// </summary>
        public virtual IElement Parent
        {
            get
            {
                return Instance == null ? null : Instance.Parent;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Unlike ParentPackage, this assigns unconditionally, even the same value, and
                // accepts any IElement.
                Instance.Parent = value;
            }
        }

        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual IPackage ClientPackage
        {
            get
            {
                // Typed read of the dependency's client end; the setter follows the same clear,
                // compare and assign pattern as ParentPackage.
                return Instance == null ? null : Instance.GetClientElementAs<IPackage>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else if(Instance.ClientElement == null || Instance.ClientElement.Equals(value) == false)
                {
                    Instance.ClientElement = value;
                }
            }
        }

        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")]
        public virtual ProcessStateMachineDiagram ProcessStateMachineDiagram
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // The server end is first read as any IAbstractDiagram and then checked against
                // the exact subtype name below.
                var IAbstractDiagramType_associated = Instance.GetServerElementAs<IAbstractDiagram>();
                // Returns a new ProcessStateMachineDiagram wrapper on each read, but only when the
                // server element is a diagram with exactly this subtype name. A server element of
                // any other diagram subtype, or no server element, gives null.
                return IAbstractDiagramType_associated != null && IAbstractDiagramType_associated.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram" ? new ProcessStateMachineDiagram(RiaSession, IAbstractDiagramType_associated) : null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else if(Instance.ServerElement == null || Instance.ServerElement.Equals(value.Instance) == false)
                {
                    Instance.ServerElement = value.Instance;
                }
            }
        }
        
        private static Action<RiaSession, ProcessStateMachineDiagramReference, string> _updatedMethod;
        /// <summary>
        /// Passes the changed property name to all registered update handlers in order; it does
        /// nothing if none are registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, ProcessStateMachineDiagramReference, string> UpdatedMethod 
        { 
            get { return _updatedMethod; } 
            // Private setter plus Interlocked.Exchange, as for the validation slot; handlers
            // change only through AddUpdatedMethod and RemoveUpdatedMethod.
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        private static Action<RiaSession, ProcessStateMachineDiagramReference> _deletedMethod;
        /// <summary>
        /// Notifies the registered delete handlers with this wrapper and its session.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ProcessStateMachineDiagramReference> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Uses delegate combination, so adding the same method twice makes it run twice in
        /// Validate.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ProcessStateMachineDiagramReference, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Delegate removal takes out the last matching occurrence; removing a method that was
        /// never added leaves the slot unchanged.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ProcessStateMachineDiagramReference, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Appends to the shared update handlers, which both EntityUpdated and InvokeUpdatedMethods
        /// call.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ProcessStateMachineDiagramReference, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ProcessStateMachineDiagramReference, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        private static Action<RiaSession, ProcessStateMachineDiagramReference> _savedMethod;
        /// <summary>
        /// Notifies the registered save handlers with this wrapper and its session.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ProcessStateMachineDiagramReference> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, ProcessStateMachineDiagramReference> savedMethod)
        {
            // Handlers run in the order they were added; a duplicate registration runs twice.
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, ProcessStateMachineDiagramReference> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        public static void AddDeletedMethod(Action<RiaSession, ProcessStateMachineDiagramReference> deletedMethod)
        {
            // Handlers run in the order they were added; a duplicate registration runs twice.
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ProcessStateMachineDiagramReference> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        private static Action<RiaSession, ProcessStateMachineDiagramReference> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// Lifecycle handlers get no property name, unlike update handlers.
        /// </summary>
        public static Action<RiaSession, ProcessStateMachineDiagramReference> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProcessStateMachineDiagramReference> entityLifecycleUpdatedMethod)
        {
            // Handlers run in the order they were added; a duplicate registration runs twice.
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProcessStateMachineDiagramReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Notifies the registered lifecycle handlers with this wrapper and its session.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Does the same as EntityUpdated, written with the null-conditional operator, so the
        /// update handlers run whichever of the two entry points is called.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }

    #endregion // IDomainDependency

    #region ICombinedFragment

    // no extensions

    #endregion // ICombinedFragment

    #region IInteractionActivationEdge

    // no extensions

    #endregion // IInteractionActivationEdge

    #region IInteractionFragment

    // no extensions

    #endregion // IInteractionFragment

    #region IInteractionConstraint

    // no extensions

    #endregion // IInteractionConstraint

    #region IInteractionInstanceSet

    // no extensions

    #endregion // IInteractionInstanceSet

    #region IMessage

    // no extensions

    #endregion // IMessage

    #region IMessageType

    // no extensions

    #endregion // IMessageType

    #region IMessageKind

    // no extensions

    #endregion // IMessageKind

    #region ICombinedFragmentDiagram

    // no extensions

    #endregion // ICombinedFragmentDiagram

    #region ActivityRequirement

    // no extensions

    #endregion // ActivityRequirement

    #region MetricRequirement

    // no extensions

    #endregion // MetricRequirement

    #region PointerTool

    // no extensions

    #endregion // PointerTool

    #region RectangleTool

    // no extensions

    #endregion // RectangleTool

    #region ActiveInclude

    // no extensions

    #endregion // ActiveInclude

    #region SystemDefinitionReference

    // no extensions

    #endregion // SystemDefinitionReference

    #region SequenceDiagramReference

    // no extensions

    #endregion // SequenceDiagramReference
}

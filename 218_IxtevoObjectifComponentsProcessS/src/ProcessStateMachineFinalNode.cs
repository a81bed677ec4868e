/*
 * Wraps an abstract diagram node entity held in Instance and presents it as a final node in a
 * process state machine diagram. Name, stereotype and the property collection are forwarded
 * straight to the entity. The semantic element is exposed as PseudoState. The parent is exposed as
 * a diagram wrapper, and incoming edges as transition link wrappers, but only when their
 * SubtypeName equals the matching wrapper's full type name. Lifecycle calls such as Validate,
 * EntityUpdated, EntityDeleted, EntitySaved and EntityLifecycleUpdated dispatch to static delegate
 * chains that every instance shares and that are filled through the Add and Remove methods.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers {

    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    #endregion Usings

    /// <summary>
    /// The attribute ties this wrapper to the IAbstractDiagramNode entity type; the SubtypeName
    /// string stamped in the session-only constructor is what marks a given entity as belonging to
    /// this wrapper.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class ProcessStateMachineFinalNode : AbstractDomainEntityWrapper
    {

        #region Constructors

        /// <summary>
        /// Wraps an existing entity; both arguments are required. Instance holds the result of
        /// EntityService.UnproxyEntity rather than the argument itself.
        /// </summary>
        public ProcessStateMachineFinalNode(RiaSession session, IAbstractDiagramNode instance) {
                if (session == null) {
                    throw new ArgumentNullException("session");
                }

                if (instance == null) {
                    throw new ArgumentNullException("instance");
                }

                RiaSession = session;
                Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
            }

        /// <summary>
        /// Creates a fresh entity and stamps it with this wrapper's full type name. Code that
        /// compares SubtypeName against that exact string, as the navigation getters below do for
        /// other wrappers, would stop recognising these nodes if the string changed.
        /// </summary>
        public ProcessStateMachineFinalNode(RiaSession session) {
                if (session == null) {
                    throw new ArgumentNullException("session");
                }

                RiaSession = session;
                Instance = new IAbstractDiagramNode();
                Instance.SubtypeName = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineFinalNode";
            }

        #endregion Constructors

        /// <summary>
        /// Kept so that wrappers built by the navigation properties and the arguments passed to the
        /// lifecycle delegates all use the session this wrapper was created with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramNode Instance { get; private set; }

        /// <summary>
        /// Hands the framework the wrapped entity; the lifecycle state properties below read it
        /// without a null check.
        /// </summary>
        public override object GetInstance() { return Instance; }

        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

        #region Protected domain properties

        [DomainElementInstanceProperty]
        public long Id {
            get {
                // The null guard yields 0 for a missing entity, whereas Name and StereoType below
                // dereference Instance directly.
                return (Instance != null) ? Instance.Id : 0;
            }
            
        }

        [DomainElementInstanceProperty]
        public long Version {
            get {
                return (Instance != null) ? Instance.Version : 0;
            }
            
        }

        [DomainElementInstanceProperty]
        public string Name {
            get { 
                return Instance.Name; 
            }
        
            set {
                
                Instance.Name = value;
                
            }
        }

        [Subsets(typeof(IElement), nameof(IElement.StereoType))]
        public IStereoType StereoType {
            get { 
                return Instance.StereoType; 
            }
        
            set {
                
                Instance.StereoType = value;
                
            }
        }

        /// <summary>
        /// The entity's collection is returned read-only; changes go through AddItemToAllProperties
        /// and RemoveItemFromAllProperties, which forward to the entity.
        /// </summary>
        [Subsets(typeof(IElement), nameof(IElement.AllProperties))]
        public ReadOnlyCollection<IProperty> AllProperties {
            get { 
                return Instance.AllProperties; 
            }
        }

        public void AddItemToAllProperties(IProperty item) {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item) {
            Instance.RemoveItemFromAllProperties(item);
        }

        #endregion Protected domain properties

        #region Public domain properties

        [Subsets(typeof(IDiagramElement), nameof(IDiagramElement.SemanticElement))]
        public virtual PseudoState PseudoState {
            get {
                    if (Instance == null) {
                        return null;
                    }

                    // Reads the entity's semantic element typed as PseudoState through
                    // GetSemanticElementAs.
                    return Instance.GetSemanticElementAs<PseudoState>();
                }
            
            set {
                    if (Instance == null) {
                        return ;
                    }

                    // Assigning null clears the semantic element outright.
                    if (value == null) {
                        Instance.SemanticElement = null;
                        return ;
                    }
                    
                    // Writes only when the element differs by Equals, so assigning the same pseudo
                    // state again leaves SemanticElement untouched.
                    if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value)) {
                        Instance.SemanticElement = value;        
                    }
                }
        }        

        [Subsets(typeof(IElement), nameof(IElement.Owner), "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")]
        public virtual ProcessStateMachineDiagram StateMachineDiagram {
            get {
                    if (Instance == null) {
                        return null;
                    }

                    // A parent of any other kind, or a diagram with a different SubtypeName, makes
                    // this getter return null even though the node has a parent. Each successful
                    // call builds a new wrapper, so two reads give distinct wrapper objects over
                    // the same entity.
                    IAbstractDiagram element =  Instance.GetParentAs<IAbstractDiagram>();

                    if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram") {
                        return new ProcessStateMachineDiagram(RiaSession, element);    
                    } else {
                        return null;
                    }
                }
            
            set {
                    if (Instance == null) {
                        return ;
                    }

                    if (value == null) {
                        Instance.Parent = null;
                        return ;
                    }
                    
                    // The parent is compared to and set from the wrapped entity, value.Instance,
                    // not the wrapper; null clears the parent.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) {
                        Instance.Parent = value.Instance;        
                    }
                }
        }
        
        public virtual IList<ProcessStateMachineTransitionLink> IncomingStateMachineTransitionLinks {
            get {
                    // A new list is built on every read, so adding to or removing from it does not
                    // change the entity's edges. It is empty when Instance is null or when no
                    // incoming edge carries the transition link SubtypeName; edges of other
                    // subtypes are skipped.
                    IList<ProcessStateMachineTransitionLink> wrappers = new List<ProcessStateMachineTransitionLink>();

                    if (Instance == null) {
                        return wrappers;
                    }

                    foreach (IAbstractDiagramEdge item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink")) {
                        wrappers.Add(new ProcessStateMachineTransitionLink(RiaSession, item));
                    }

                    return wrappers;
                }
            
        }

        #endregion Public domain properties

        #region Validation, Updated, Deleted, Saved, EntityLifecycleUpdated, InvokeUpdatedMethods

        #region Validation

        /// <summary>
        /// Static, so one chain serves every instance in the process; registrations persist until
        /// removed.
        /// </summary>
        private static Func<RiaSession, ProcessStateMachineFinalNode, string> _validationMethod;

        public static Func<RiaSession, ProcessStateMachineFinalNode, string> ValidationMethod {
            get {
                return _validationMethod;
            }
            
            // Private setter: the chain changes only through AddValidationMethod and
            // RemoveValidationMethod.
            private set {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
            
        }

        public override string Validate() {
                if (ValidationMethod != null) {
                    string validationResult = String.Empty;

                    // Each delegate is called separately via GetInvocationList, because invoking a
                    // multicast Func yields only the last delegate's result. Results are joined
                    // with newlines. For example, validators returning "A" and "B" give "A" +
                    // newline + "B". A newline is added only when the text so far is non-empty, so
                    // results "" and "B" give just "B", while "A" and "" give "A" followed by a
                    // trailing newline.
                    foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ProcessStateMachineFinalNode, string>>()) {
                        validationResult += (String.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + method(RiaSession, this);
                    }

                    return validationResult;
                }

                // With no validator registered, validation always yields an empty string.
                return String.Empty;
            }

        #endregion Validation

        #region Updated

        private static Action<RiaSession, ProcessStateMachineFinalNode, string> _updatedMethod;

        /// <summary>
        /// Runs the whole updated chain in registration order with the changed property name; an
        /// exception from one handler stops the rest.
        /// </summary>
        public override void EntityUpdated(string propertyName) {
                if (UpdatedMethod != null) {
                    UpdatedMethod(RiaSession, this, propertyName);
                }
            }

        public static Action<RiaSession, ProcessStateMachineFinalNode, string> UpdatedMethod {
            get {
                return _updatedMethod;
            }
            
            private set {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
            
        }

        #endregion Updated

        #region Deleted

        private static Action<RiaSession, ProcessStateMachineFinalNode> _deletedMethod;

        /// <summary>
        /// Runs every registered deleted handler with this wrapper's session and itself; does
        /// nothing when none are registered.
        /// </summary>
        public override void EntityDeleted() {
                if (DeletedMethod != null) {
                    DeletedMethod(RiaSession, this);
                }
            }

        public static Action<RiaSession, ProcessStateMachineFinalNode> DeletedMethod {
            get {
                return _deletedMethod;
            }
            
            private set {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
            
        }

        #endregion Deleted

        #region Saved

        private static Action<RiaSession, ProcessStateMachineFinalNode> _savedMethod;

        /// <summary>
        /// Same dispatch pattern as EntityDeleted, over the saved chain.
        /// </summary>
        public override void EntitySaved() {
                if (SavedMethod != null) {
                    SavedMethod(RiaSession, this);
                }
            }

        public static Action<RiaSession, ProcessStateMachineFinalNode> SavedMethod {
            get {
                return _savedMethod;
            }
            
            private set {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
            
        }

        #endregion Saved

        #region EntityLifecycleUpdated

        private static Action<RiaSession, ProcessStateMachineFinalNode> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, ProcessStateMachineFinalNode> EntityLifecycleUpdatedMethod {
            get {
                return _entityLifecycleUpdatedMethod;
            }
            
            private set {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
            
        }

        /// <summary>
        /// Same dispatch pattern, over the lifecycle-updated chain.
        /// </summary>
        public override void EntityLifecycleUpdated() {
                if (EntityLifecycleUpdatedMethod != null) {
                    EntityLifecycleUpdatedMethod(RiaSession, this);
                }
            }

        #endregion EntityLifecycleUpdated

        /// <summary>
        /// Delegate.Combine treats a null chain as empty, so the first registration becomes the
        /// chain itself. Adding the same method twice makes it run, and report, twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ProcessStateMachineFinalNode, string> validationMethod) {
                ValidationMethod = (Func<RiaSession, ProcessStateMachineFinalNode, string>) Delegate.Combine(ValidationMethod, validationMethod);
            }

        /// <summary>
        /// Delegate.Remove drops the last matching registration; removing the only one leaves the
        /// chain null, after which Validate returns an empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ProcessStateMachineFinalNode, string> validationMethod) {
                ValidationMethod = (Func<RiaSession, ProcessStateMachineFinalNode, string>) Delegate.Remove(ValidationMethod, validationMethod);
            }

        /// <summary>
        /// Same Combine and Remove pattern as the validation chain; every Add and Remove method
        /// below follows it for its own chain.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ProcessStateMachineFinalNode, string> updatedMethod) {
                UpdatedMethod = (Action<RiaSession, ProcessStateMachineFinalNode, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
            }

        public static void RemoveUpdatedMethod(Action<RiaSession, ProcessStateMachineFinalNode, string> updatedMethod) {
                UpdatedMethod = (Action<RiaSession, ProcessStateMachineFinalNode, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
            }

        public static void AddSavedMethod(Action<RiaSession, ProcessStateMachineFinalNode> savedMethod) {
                SavedMethod = (Action<RiaSession, ProcessStateMachineFinalNode>) Delegate.Combine(SavedMethod, savedMethod);
            }

        public static void RemoveSavedMethod(Action<RiaSession, ProcessStateMachineFinalNode> savedMethod) {
                SavedMethod = (Action<RiaSession, ProcessStateMachineFinalNode>) Delegate.Remove(SavedMethod, savedMethod);
            }

        public static void AddDeletedMethod(Action<RiaSession, ProcessStateMachineFinalNode> deletedMethod) {
                DeletedMethod = (Action<RiaSession, ProcessStateMachineFinalNode>) Delegate.Combine(DeletedMethod, deletedMethod);
            }

        public static void RemoveDeletedMethod(Action<RiaSession, ProcessStateMachineFinalNode> deletedMethod) {
                DeletedMethod = (Action<RiaSession, ProcessStateMachineFinalNode>) Delegate.Remove(DeletedMethod, deletedMethod);
            }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProcessStateMachineFinalNode> entityLifecycleUpdatedMethod) {
                EntityLifecycleUpdatedMethod = (Action<RiaSession, ProcessStateMachineFinalNode>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
            }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProcessStateMachineFinalNode> entityLifecycleUpdatedMethod) {
                EntityLifecycleUpdatedMethod = (Action<RiaSession, ProcessStateMachineFinalNode>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
            }

        /// <summary>
        /// Has the same effect as EntityUpdated, using a null-conditional invoke instead of an
        /// explicit check.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName) {
                UpdatedMethod?.Invoke(RiaSession, this, propertyName);
                
            }

        #endregion Validation, Updated, Deleted, Saved, EntityLifecycleUpdated, InvokeUpdatedMethods
    }

}

/*
 * Wraps one IAbstractDiagramEdge entity, together with the RiaSession it belongs to, and exposes
 * it as a typed generalisation link in block diagrams. Plain properties pass straight through to
 * the entity. The typed relationship properties check the SubtypeName string of the related entity
 * and return a fresh wrapper only when it matches the class name they expect. Their setters write
 * the underlying Parent, SemanticElement, Source or Target reference, so several typed properties
 * share one slot. Validation and lifecycle hooks are static multicast delegates shared by every
 * wrapper of this class; they are registered through the Add/Remove methods and run by the
 * override methods.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;

    [DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
    public partial class GeneralisationRelationshipLink : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Shared by every GeneralisationRelationshipLink in the process, whatever its session.
        /// Holds the combined validators and is null when none are registered; only the
        /// ValidationMethod setter writes it.
        /// </summary>
        private static Func<RiaSession, GeneralisationRelationshipLink, String> _validationMethod;
        
        /// <summary>
        /// Combined hooks that receive the changed property name; null when none are registered.
        /// Shared by all instances, like the other static hook fields.
        /// </summary>
        private static Action<RiaSession, GeneralisationRelationshipLink, String> _updatedMethod;
        
        /// <summary>
        /// Combined deleted hooks shared by all instances; null when empty.
        /// </summary>
        private static Action<RiaSession, GeneralisationRelationshipLink> _deletedMethod;
        
        /// <summary>
        /// Combined saved hooks shared by all instances; null when empty.
        /// </summary>
        private static Action<RiaSession, GeneralisationRelationshipLink> _savedMethod;
        
        /// <summary>
        /// Combined lifecycle hooks shared by all instances; null when empty. Only
        /// EntityLifecycleUpdated runs them.
        /// </summary>
        private static Action<RiaSession, GeneralisationRelationshipLink> _entityLifecycleUpdatedMethod;
        
        /// <summary>
        /// Passed to every typed wrapper built by the getters and to every registered hook. Set
        /// once by a constructor.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// The edge entity that every property and hook of this wrapper acts on. Set once by a
        /// constructor; no member here replaces it.
        /// </summary>
        public IAbstractDiagramEdge Instance { get; private set; }
        
        /// <summary>
        /// Hands the wrapped edge to base-class callers as an untyped object.
        /// </summary>
        public override Object GetInstance() { return Instance; }
        
        /// <summary>
        /// These three state flags read the entity with no null check, unlike Id and Version.
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
        
        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
        
        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
        
        /// <summary>
        /// Reports 0 instead of throwing when Instance is null. Version below does the same.
        /// </summary>
        [DomainElementInstanceProperty()]
        public Int64 Id { get { return  ((Instance != null) ? Instance.Id : 0); } }
        
        [DomainElementInstanceProperty()]
        public Int64 Version { get { return  ((Instance != null) ? Instance.Version : 0); } }
        
        /// <summary>
        /// Name, StereoType and the AllProperties members read and write the entity with no null
        /// guard, so they need a non-null Instance.
        /// </summary>
        [DomainElementInstanceProperty()]
        public String Name { get { return  Instance.Name; } set { Instance.Name = value; } }
        
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType { get { return  Instance.StereoType; } set { Instance.StereoType = value; } }
        
        /// <summary>
        /// Returns the entity's own read-only collection. Changes go through the two methods below,
        /// which call straight into the entity.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties { get { return  Instance.AllProperties; } }
        
        public void AddItemToAllProperties(IProperty item) {
            Instance.AddItemToAllProperties(item);
        }
        
        public void RemoveItemFromAllProperties(IProperty item) {
            Instance.RemoveItemFromAllProperties(item);
        }
        
        /// <summary>
        /// Wraps an existing edge. Both arguments must be non-null, or an ArgumentNullException
        /// names the missing one. The stored Instance is whatever EntityService.UnproxyEntity
        /// returns for the given instance, not necessarily the argument itself.
        /// </summary>
        public GeneralisationRelationshipLink(RiaSession session, IAbstractDiagramEdge instance) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            if (instance == null) {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }
        
        /// <summary>
        /// Wraps a newly created edge entity and stamps its SubtypeName with this class's full
        /// name. Typed getters, such as the ones in this file, compare that string to recognise
        /// entities of a given wrapper class.
        /// </summary>
        public GeneralisationRelationshipLink(RiaSession session) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IAbstractDiagramEdge();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink";
        }
        
        /// <summary>
        /// Reads the semantic element as IDomainDependency and wraps it only if its SubtypeName
        /// names GeneralisationRelationship. Any other subtype, or no element, gives null. Each
        /// read builds a new wrapper object, so two reads are never reference-equal.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
        public virtual GeneralisationRelationship GeneralisationRelationship { 
            get {
                if (Instance == null) {
                    return null;
                }
                IDomainDependency subset = Instance.GetSemanticElementAs<IDomainDependency> ();
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))) {
                    return new GeneralisationRelationship(RiaSession, subset);
                }
                return null;
            }
            // Null clears SemanticElement. Otherwise the wrapped entity is assigned only when
            // Equals says it differs from the current element, so setting the same value makes no
            // write.
            set {
                if (Instance == null) {
                    return;
                }
                if ((value == null)) {
                    Instance.SemanticElement = null;
                    return;
                }
                if (((Instance.SemanticElement == null) || Instance.SemanticElement.Equals(value.Instance) == false)) {
                    Instance.SemanticElement = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Shares the Parent slot with InternalBlockDiagram below. The parent is read as
        /// IAbstractDiagram, and its SubtypeName decides which of the two getters returns it; at
        /// most one of them can.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
        public virtual BlockDiagram BlockDiagram { 
            get {
                if (Instance == null) {
                    return null;
                }
                IAbstractDiagram subset = Instance.GetParentAs<IAbstractDiagram> ();
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"))) {
                    return new BlockDiagram(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                // Null clears Parent whatever diagram type it holds, so clearing BlockDiagram also
                // detaches the link from an InternalBlockDiagram.
                if ((value == null)) {
                    Instance.Parent = null;
                    return;
                }
                if (((Instance.Parent == null) || Instance.Parent.Equals(value.Instance) == false)) {
                    Instance.Parent = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Reads the edge's Target reference. Every Source* property in this class reads and writes
        /// Target, and every Target* property reads and writes Source. The six Source* getters
        /// differ only in the SubtypeName they accept, so at most one of them returns non-null for
        /// a given Target.
        /// </summary>
        public virtual SignalNode SourceSignalNode { 
            get {
                IDiagramElement p0 = Instance?.Target;
                if (p0 == null) {
                    return null;
                }
                // When the referenced element is not already an IAbstractDiagramNode object, it is
                // looked up again in the session by its Id. If the lookup returns null, the getter
                // returns null.
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                // Example: a Target whose SubtypeName names BlockNode fails this test, so
                // SourceSignalNode returns null while SourceBlockNode returns a new BlockNode
                // wrapper for the same entity.
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode"))) {
                    return new SignalNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                // Null clears Target even when it holds a node of another type. Setting any
                // Source* property to null therefore detaches that end for all of them.
                if ((value == null)) {
                    Instance.Target = null;
                    return;
                }
                // Skips the write when Equals reports that the same entity is already referenced.
                if (((Instance.Target == null) || Instance.Target.Equals(value.Instance) == false)) {
                    Instance.Target = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Same lookup as SourceSignalNode, but accepts only a Target whose SubtypeName names
        /// FlowSpecificationNode.
        /// </summary>
        public virtual FlowSpecificationNode SourceFlowSpecificationNode { 
            get {
                IDiagramElement p0 = Instance?.Target;
                if (p0 == null) {
                    return null;
                }
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode"))) {
                    return new FlowSpecificationNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                // Null clears the shared Target, whatever node type it held.
                if ((value == null)) {
                    Instance.Target = null;
                    return;
                }
                if (((Instance.Target == null) || Instance.Target.Equals(value.Instance) == false)) {
                    Instance.Target = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Same lookup on Target, accepting only the BlockNode subtype name.
        /// </summary>
        public virtual BlockNode SourceBlockNode { 
            get {
                IDiagramElement p0 = Instance?.Target;
                if (p0 == null) {
                    return null;
                }
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode"))) {
                    return new BlockNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                if ((value == null)) {
                    Instance.Target = null;
                    return;
                }
                if (((Instance.Target == null) || Instance.Target.Equals(value.Instance) == false)) {
                    Instance.Target = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Same lookup on Target, accepting only the BlockValueTypeNode subtype name.
        /// </summary>
        public virtual BlockValueTypeNode SourceBlockValueTypeNode { 
            get {
                IDiagramElement p0 = Instance?.Target;
                if (p0 == null) {
                    return null;
                }
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode"))) {
                    return new BlockValueTypeNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                if ((value == null)) {
                    Instance.Target = null;
                    return;
                }
                if (((Instance.Target == null) || Instance.Target.Equals(value.Instance) == false)) {
                    Instance.Target = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Same lookup on Target, accepting only the BlockInterfaceNode subtype name. Assigning
        /// here replaces any node set through the other Source* properties.
        /// </summary>
        public virtual BlockInterfaceNode SourceBlockInterfaceNode { 
            get {
                IDiagramElement p0 = Instance?.Target;
                if (p0 == null) {
                    return null;
                }
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode"))) {
                    return new BlockInterfaceNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                if ((value == null)) {
                    Instance.Target = null;
                    return;
                }
                if (((Instance.Target == null) || Instance.Target.Equals(value.Instance) == false)) {
                    Instance.Target = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Reads the edge's Source reference, the mirror of the Source* properties. Wraps it only
        /// when its SubtypeName names SignalNode; otherwise returns null.
        /// </summary>
        public virtual SignalNode TargetSignalNode { 
            get {
                IDiagramElement p0 = Instance?.Source;
                if (p0 == null) {
                    return null;
                }
                // As in the Source* getters, a Source that is not an IAbstractDiagramNode object
                // is fetched again from the session by its Id before the subtype check.
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode"))) {
                    return new SignalNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                // Null clears Source for all five Target* properties at once, since they share it.
                if ((value == null)) {
                    Instance.Source = null;
                    return;
                }
                // Writes only when the current Source is missing or Equals says it differs.
                if (((Instance.Source == null) || Instance.Source.Equals(value.Instance) == false)) {
                    Instance.Source = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Same lookup on Source, accepting only the FlowSpecificationNode subtype name.
        /// </summary>
        public virtual FlowSpecificationNode TargetFlowSpecificationNode { 
            get {
                IDiagramElement p0 = Instance?.Source;
                if (p0 == null) {
                    return null;
                }
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode"))) {
                    return new FlowSpecificationNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                if ((value == null)) {
                    Instance.Source = null;
                    return;
                }
                if (((Instance.Source == null) || Instance.Source.Equals(value.Instance) == false)) {
                    Instance.Source = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Same lookup on Source, accepting only the BlockNode subtype name.
        /// </summary>
        public virtual BlockNode TargetBlockNode { 
            get {
                IDiagramElement p0 = Instance?.Source;
                if (p0 == null) {
                    return null;
                }
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode"))) {
                    return new BlockNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                if ((value == null)) {
                    Instance.Source = null;
                    return;
                }
                if (((Instance.Source == null) || Instance.Source.Equals(value.Instance) == false)) {
                    Instance.Source = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Same lookup on Source, accepting only the BlockValueTypeNode subtype name.
        /// </summary>
        public virtual BlockValueTypeNode TargetBlockValueTypeNode { 
            get {
                IDiagramElement p0 = Instance?.Source;
                if (p0 == null) {
                    return null;
                }
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode"))) {
                    return new BlockValueTypeNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                if ((value == null)) {
                    Instance.Source = null;
                    return;
                }
                if (((Instance.Source == null) || Instance.Source.Equals(value.Instance) == false)) {
                    Instance.Source = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Same lookup on Source, accepting only the BlockInterfaceNode subtype name.
        /// </summary>
        public virtual BlockInterfaceNode TargetBlockInterfaceNode { 
            get {
                IDiagramElement p0 = Instance?.Source;
                if (p0 == null) {
                    return null;
                }
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode"))) {
                    return new BlockInterfaceNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                if ((value == null)) {
                    Instance.Source = null;
                    return;
                }
                if (((Instance.Source == null) || Instance.Source.Equals(value.Instance) == false)) {
                    Instance.Source = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Also reads and writes Target. Assigning a GeneralisationSetNode here replaces any node
        /// set through the other Source* properties, and a later assignment through them replaces
        /// it.
        /// </summary>
        public virtual GeneralisationSetNode SourceGeneralisationSetNode { 
            get {
                IDiagramElement p0 = Instance?.Target;
                if (p0 == null) {
                    return null;
                }
                IAbstractDiagramNode subset = p0 as IAbstractDiagramNode;
                if (subset == null) {
                    subset = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p0.Id);
                }
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode"))) {
                    return new GeneralisationSetNode(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                if ((value == null)) {
                    Instance.Target = null;
                    return;
                }
                if (((Instance.Target == null) || Instance.Target.Equals(value.Instance) == false)) {
                    Instance.Target = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Reads the same Parent as BlockDiagram. A parent whose SubtypeName names
        /// InternalBlockDiagram is returned here, and BlockDiagram then returns null.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
        public virtual InternalBlockDiagram InternalBlockDiagram { 
            get {
                if (Instance == null) {
                    return null;
                }
                IAbstractDiagram subset = Instance.GetParentAs<IAbstractDiagram> ();
                if (((subset != null) && (subset.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram"))) {
                    return new InternalBlockDiagram(RiaSession, subset);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                if ((value == null)) {
                    Instance.Parent = null;
                    return;
                }
                // Writing a value here replaces a BlockDiagram parent, since both properties write
                // Parent.
                if (((Instance.Parent == null) || Instance.Parent.Equals(value.Instance) == false)) {
                    Instance.Parent = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Calls each registered validator separately through GetInvocationList, because invoking
        /// the multicast delegate directly would return only the last result. The messages are
        /// joined with Environment.NewLine, added only when the text so far is non-empty.
        /// Validators returning A then B give A, newline, B. An empty string then B gives just B. A
        /// then an empty string gives A followed by a trailing newline. With no validators the
        /// result is string.Empty.
        /// </summary>
        public override string Validate() {
            if (ValidationMethod != null) {
                String validateMessage = string.Empty;
                // Validators run in registration order, each receiving this wrapper's session and
                // the wrapper itself. An exception from one stops the rest and escapes Validate.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, GeneralisationRelationshipLink, String>>()) {
                    validateMessage += (string.IsNullOrEmpty(validateMessage) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
                }
                return validateMessage;
            }
            return string.Empty;
        }

        /// <summary>
        /// Each assignment swaps the stored delegate with Interlocked.Exchange. The setter is
        /// private, so only AddValidationMethod and RemoveValidationMethod change it.
        /// </summary>
        public static Func<RiaSession, GeneralisationRelationshipLink, String> ValidationMethod { get { return _validationMethod; } 
            private set {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// Passes the changed property name to every registered updated hook in registration order;
        /// nothing happens when none are registered. Lifecycle hooks are not run from here.
        /// </summary>
        public override void EntityUpdated(String propertyName) {
            if (UpdatedMethod != null) {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Private setter; only AddUpdatedMethod and RemoveUpdatedMethod replace the stored chain.
        /// </summary>
        public static Action<RiaSession, GeneralisationRelationshipLink, String> UpdatedMethod { get { return _updatedMethod; } 
            private set {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        
        /// <summary>
        /// Runs the deleted hooks with this wrapper's session and the wrapper itself. An exception
        /// thrown by one hook stops the later ones in the chain.
        /// </summary>
        public override void EntityDeleted() {
            if (DeletedMethod != null) {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Private setter; changed only through AddDeletedMethod and RemoveDeletedMethod.
        /// </summary>
        public static Action<RiaSession, GeneralisationRelationshipLink> DeletedMethod { get { return _deletedMethod; } 
            private set {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// ValidationMethods have the signature: String([RiaSession], [GeneralisationRelationshipLink])
        /// This method will be invoked when the entity is validated.
        /// </summary>
        /// <param name="validationMethod">The validation method that's called when the entity is validated.</param>
        public static void AddValidationMethod(Func<RiaSession, GeneralisationRelationshipLink, String> validationMethod) {
            // Delegate.Combine with a null current value yields just the new delegate. Adding the
            // same method twice makes it run twice per validation and adds its message twice.
            ValidationMethod = (Func<RiaSession, GeneralisationRelationshipLink, String>) Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        public static void RemoveValidationMethod(Func<RiaSession, GeneralisationRelationshipLink, String> validationMethod) {
            // Delegate.Remove drops the last matching occurrence. Removing a method never added
            // leaves the chain unchanged. Removing the only one sets it back to null, which
            // Validate treats as no validators.
            ValidationMethod = (Func<RiaSession, GeneralisationRelationshipLink, String>) Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// UpdatedMethods have the signature: void([RiaSession], [GeneralisationRelationshipLink], [String])
        /// This method will be automatically invoked when the entity has been updated.
        /// </summary>
        /// <param name="updatedMethod">The update method that's called when the entity is updated.</param>
        public static void AddUpdatedMethod(Action<RiaSession, GeneralisationRelationshipLink, String> updatedMethod) {
            // Follows the same combine rules as AddValidationMethod: registering a method twice
            // runs it twice per update.
            UpdatedMethod = (Action<RiaSession, GeneralisationRelationshipLink, String>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        
        public static void RemoveUpdatedMethod(Action<RiaSession, GeneralisationRelationshipLink, String> updatedMethod) {
            // Removes the last matching registration. Once the chain is empty it becomes null, and
            // updates then do nothing.
            UpdatedMethod = (Action<RiaSession, GeneralisationRelationshipLink, String>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Runs the saved hooks in registration order; nothing happens when none are registered.
        /// </summary>
        public override void EntitySaved() {
            if (SavedMethod != null) {
                SavedMethod(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Private setter; changed only through AddSavedMethod and RemoveSavedMethod.
        /// </summary>
        public static Action<RiaSession, GeneralisationRelationshipLink> SavedMethod { get { return _savedMethod; } 
            private set {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// SavedMethods have the signature: void([RiaSession], [GeneralisationRelationshipLink])
        /// This method will be automatically invoked when the entity has been saved.
        /// </summary>
        /// <param name="savedMethod">The saved method that's called when the entity is saved.</param>
        public static void AddSavedMethod(Action<RiaSession, GeneralisationRelationshipLink> savedMethod) {
            // Combines onto the shared chain, so the hook fires for every saved wrapper of this
            // class, in any session.
            SavedMethod = (Action<RiaSession, GeneralisationRelationshipLink>) Delegate.Combine(SavedMethod, savedMethod);
        }
        
        public static void RemoveSavedMethod(Action<RiaSession, GeneralisationRelationshipLink> savedMethod) {
            // Drops the last matching registration; an unregistered method leaves the chain
            // unchanged.
            SavedMethod = (Action<RiaSession, GeneralisationRelationshipLink>) Delegate.Remove(SavedMethod, savedMethod);
        }
        
        /// <summary>
        /// DeletedMethods have the signature: void([RiaSession], [GeneralisationRelationshipLink])
        /// This method will be automatically invoked when the entity has been deleted.
        /// </summary>
        /// <param name="deletedMethod">The delete method that's called when the entity is deleted.</param>
        public static void AddDeletedMethod(Action<RiaSession, GeneralisationRelationshipLink> deletedMethod) {
            // Combines onto the shared deleted chain used by EntityDeleted for every instance.
            DeletedMethod = (Action<RiaSession, GeneralisationRelationshipLink>) Delegate.Combine(DeletedMethod, deletedMethod);
        }
        
        public static void RemoveDeletedMethod(Action<RiaSession, GeneralisationRelationshipLink> deletedMethod) {
            // Drops the last matching registration. Removing the final one restores null, so
            // EntityDeleted then does nothing.
            DeletedMethod = (Action<RiaSession, GeneralisationRelationshipLink>) Delegate.Remove(DeletedMethod, deletedMethod);
        }
        
        /// <summary>
        /// Private setter; changed only through the two lifecycle Add/Remove methods below.
        /// </summary>
        public static Action<RiaSession, GeneralisationRelationshipLink> EntityLifecycleUpdatedMethod { get { return _entityLifecycleUpdatedMethod; } 
            private set {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        
        /// <summary>
        /// EntityLifecycleUpdatedMethods have the signature: void([RiaSession], [GeneralisationRelationshipLink])
        /// This method will be automatically invoked when the entity has been updated, saved or deleted.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entityLifecycleUpdatedMethod method that's called when the entity is updated, saved or deleted.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GeneralisationRelationshipLink> entityLifecycleUpdatedMethod) {
            // Same combine rules as the other Add methods. These hooks take no property name.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GeneralisationRelationshipLink>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GeneralisationRelationshipLink> entityLifecycleUpdatedMethod) {
            // Drops the last matching registration; an empty chain becomes null.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GeneralisationRelationshipLink>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        /// <summary>
        /// Runs only the lifecycle hooks. The updated, saved and deleted hooks are not run here, so
        /// each chain fires only from its own override.
        /// </summary>
        public override void EntityLifecycleUpdated() {
            if (EntityLifecycleUpdatedMethod != null) {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Behaves exactly like EntityUpdated: passes propertyName to the updated hooks, or does
        /// nothing when none are registered.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName) {
            if (UpdatedMethod != null) {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
    }
}

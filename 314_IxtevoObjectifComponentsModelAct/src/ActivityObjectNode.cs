/*
 * Wraps a diagram-node entity held by a RiaSession as an activity object node, exposing its name,
 * stereotype, properties, semantic element, owning activity diagram, object links and lane
 * references. Each member forwards to the wrapped Instance. Related entities are picked out by
 * comparing their SubtypeName with a full wrapper type name, then wrapped with the same session on
 * each read. Validation, update, save, delete and lifecycle hooks are static multicast delegates
 * shared by every instance. They are registered through the Add/Remove methods and run by the
 * overridden entity callbacks.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    #region ActivityObjectNode
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class ActivityObjectNode : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so a handler registered here applies to every ActivityObjectNode in every
        /// session; each field holds a multicast delegate built up by the Add methods below.
        /// </summary>
        private static Func<RiaSession, ActivityObjectNode, string> _validationMethod;
        private static Action<RiaSession, ActivityObjectNode, string> _updatedMethod;
        private static Action<RiaSession, ActivityObjectNode> _deletedMethod;
        private static Action<RiaSession, ActivityObjectNode> _savedMethod;
        private static Action<RiaSession, ActivityObjectNode> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// This session is handed to every wrapper this class creates and to every registered
        /// handler.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramNode Instance { get; private set; }

        public override object GetInstance()
        {
            return this.Instance;
        }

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

        [DomainElementInstanceProperty()]
        public long Id
        {
            // Returns 0 instead of throwing when no entity is wrapped; Version below does the
            // same.
            get { if (this.Instance == null) { return 0; } return this.Instance.Id; }
        }

        [DomainElementInstanceProperty()]
        public long Version
        {
            get { if (this.Instance == null) { return 0; } return this.Instance.Version; }
        }

        [DomainElementInstanceProperty()]
        public string Name {
            get { return this.Instance.Name; } 
            set { this.Instance.Name = value; } 
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType {
            get { return this.Instance.StereoType; } 
            set { this.Instance.StereoType = value; } 
        }

        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties {
            // Returns the entity's read-only view, so changes go through AddItemToAllProperties
            // and RemoveItemFromAllProperties instead.
            get { return this.Instance.AllProperties; } 
        }

        public void AddItemToAllProperties(IProperty item) {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item) {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Both arguments are required; the stored Instance is whatever UnproxyEntity returns for
        /// the given entity.
        /// </summary>
        public ActivityObjectNode(RiaSession session, IAbstractDiagramNode instance) {
            if (session == null) {
                throw new System.ArgumentNullException("session");
            }
            
            if (instance == null) {
                throw new System.ArgumentNullException("instance");
            }
            
            this.RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }

        public ActivityObjectNode(RiaSession session) {
            if (session == null) {
                throw new System.ArgumentNullException("session");
            }

            this.RiaSession = session;
            // Creates a new entity rather than wrapping an existing one.
            this.Instance = new IAbstractDiagramNode();
            // Stamps the new entity with this wrapper's full type name, the kind of SubtypeName
            // match the getters below use to recognise related entities.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode";
        }

        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual ModelActivityElement ActivityElement {
            get {
                if (this.Instance == null) return null;
                // Reads the semantic element typed as ModelActivityElement through
                // GetSemanticElementAs.
                return this.Instance.GetSemanticElementAs<ModelActivityElement>();
            } 
            set { 
                if (this.Instance == null) return;
                if (value == null) {
                    this.Instance.SemanticElement = null;
                } else if (this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals(value)) {
                    this.Instance.SemanticElement = value;
                }
            } 
        }

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
        public virtual ActivityDiagram ActivityDiagram {
            get {
                if (this.Instance == null) return null;
                // Fetches the parent as IAbstractDiagram and wraps it only when its SubtypeName
                // names ActivityDiagram; no parent or any other diagram kind gives null.
                var parent = this.Instance.GetParentAs<IAbstractDiagram>();
                // A new wrapper is built on every read, so two reads give distinct objects over
                // the same entity.
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram") return new ActivityDiagram(this.RiaSession, parent);
                return null;
            }
            set { 
                if (this.Instance == null) return;
                if (value == null) {
                    this.Instance.Parent = null;
                } else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance)) {
                    this.Instance.Parent = value.Instance;
                }
            } 
        }

        public virtual IList<ActivityObjectLink> OutgoingControlLinks {
            get { 
                // A fresh list on every read; adding to or removing from it does not change the
                // entity's edges, and it is empty when no entity is wrapped.
                var coll = new List<ActivityObjectLink>();
                if (this.Instance == null) return coll;
                
                // Keeps only outgoing simple edges stamped as ActivityObjectLink; other edge kinds
                // are skipped.
                foreach (var link in this.Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink")) {
                    coll.Add(new ActivityObjectLink(this.RiaSession, link));
                }

                return coll;
            } 
        }

        public virtual IList<ActivityObjectLink> IncomingControlLinks {
            get { 
                var coll = new List<ActivityObjectLink>();
                if (this.Instance == null) return coll;
                
                // Same filter as OutgoingControlLinks, applied to incoming edges.
                foreach (var link in this.Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink")) {
                    coll.Add(new ActivityObjectLink(this.RiaSession, link));
                }

                return coll;
            } 
        }

        public virtual IList<ActivityLaneNodeReference> ActivityLaneReferences {
            get { 
                var coll = new List<ActivityLaneNodeReference>();
                if (this.Instance == null) return coll;
                
                // OfType drops lane references of other runtime types before the SubtypeName check
                // narrows to ActivityLaneNodeReference.
                foreach (var link in this.Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference")) {
                    coll.Add(new ActivityLaneNodeReference(this.RiaSession, link));
                }

                return coll;
            } 
        }


        public override string Validate() {
            if (ValidationMethod != null) {
                var resultMessage = string.Empty;
                // Each handler in the invocation list is called separately, so every handler's
                // message is collected rather than only the last return value.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityObjectNode, string>>()) {
                    // A newline goes in only once the result is non-empty. Handlers returning "A"
                    // then "B" give "A", NewLine, "B". If the first returns "" and the second "B",
                    // the result is just "B".
                    resultMessage += (string.IsNullOrEmpty(resultMessage) ? "" : System.Environment.NewLine) + method(this.RiaSession, this);
                }
                return resultMessage;
            }
            // With no handlers registered, validation yields an empty string.
            return string.Empty;
        }

        public static Func<RiaSession, ActivityObjectNode, string> ValidationMethod {
            get { return _validationMethod; }
            // The setter is private, so the Add/Remove methods are the only way to change the
            // handlers; Interlocked.Exchange swaps the field reference atomically.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public override void EntityUpdated(string propertyName) {
            // One multicast call runs every registered handler in the order they were added.
            if (UpdatedMethod != null) {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, ActivityObjectNode, string> UpdatedMethod {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public override void EntityDeleted() {
            if (DeletedMethod != null) {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ActivityObjectNode> DeletedMethod {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, ActivityObjectNode, string> validationMethod) {
            // Adding the same delegate twice makes it run twice; the matching Remove takes out one
            // occurrence, and removing the last leaves null, which the callers check.
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<RiaSession, ActivityObjectNode, string> validationMethod) {
            ValidationMethod -= validationMethod;
        }

        public static void AddUpdatedMethod(Action<RiaSession, ActivityObjectNode, string> updatedMethod) {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ActivityObjectNode, string> updatedMethod) {
            UpdatedMethod -= updatedMethod;
        }

        public override void EntitySaved() {
            // Runs every registered save handler with this node's session; nothing happens when
            // none are registered.
            if (SavedMethod != null) {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ActivityObjectNode> SavedMethod {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, ActivityObjectNode> savedMethod) {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, ActivityObjectNode> savedMethod) {
            SavedMethod -= savedMethod;
        }

        public static void AddDeletedMethod(Action<RiaSession, ActivityObjectNode> deletedMethod) {
            // Delete handlers combine the same way as the validation handlers.
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ActivityObjectNode> deletedMethod) {
            DeletedMethod -= deletedMethod;
        }

        public static Action<RiaSession, ActivityObjectNode> EntityLifecycleUpdatedMethod {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityObjectNode> entityLifecycleUpdatedMethod) {
            // Lifecycle handlers are kept apart from the update handlers and are only run by
            // EntityLifecycleUpdated.
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityObjectNode> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        public override void EntityLifecycleUpdated() {
            if (EntityLifecycleUpdatedMethod != null) {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        public override void InvokeUpdatedMethods(string propertyName) {
            // Runs the same UpdatedMethod handlers as EntityUpdated, using a null-conditional call
            // instead of an explicit null check.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        
    }
    #endregion
}

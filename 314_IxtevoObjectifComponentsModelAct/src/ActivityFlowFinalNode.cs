/*
 * Adapts a generic diagram-node entity so it can be handled as an activity flow final node. Scalar
 * properties forward to the wrapped instance, while association getters filter related entities by
 * their SubtypeName string and wrap each match in its own wrapper type. Lifecycle hooks (validate,
 * updated, saved, deleted, lifecycle-updated) dispatch to static delegate chains, so a handler
 * registered once applies to every instance of this wrapper. A new wrapper either stores the
 * session-unproxied form of an existing entity, or creates a fresh entity and tags it with this
 * class's full name, which is the same kind of string the association getters match on.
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
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
    public class ActivityFlowFinalNode : AbstractDomainEntityWrapper
    {
        #region Properties
        /// <summary>
        /// Kept so that each wrapper built by the association getters, and each registered handler,
        /// receives the same session this node was created with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Only the constructors assign this; both reject a null session, and the first also
        /// rejects a null instance before storing the value returned by
        /// EntityService.UnproxyEntity.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance { get; private set; }
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// The three state flags forward straight to the instance with no null guard, unlike Id and
        /// Version.
        /// </summary>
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
        #endregion
        #region Element Properties
        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            // Falls back to 0 when there is no instance, so callers get a number rather than an
            // exception; Version does the same.
            get { return this.Instance != null ? this.Instance.Id : 0; }
        }
        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get { return this.Instance != null ? this.Instance.Version : 0; }
        }
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            // No null guard here, so reading or writing Name needs a set instance.
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get { return this.Instance.AllProperties; }
        }
        /// <summary>
        /// AllProperties is exposed read-only, so membership changes must go through this method
        /// and its Remove counterpart on the instance.
        /// </summary>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        #endregion
        #region Constructors
        public ActivityFlowFinalNode(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
        }
        public ActivityFlowFinalNode(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.RiaSession = session;
            // A freshly created entity has no subtype yet; the tag below is what lets string-based
            // subtype filters tell it apart from other node kinds.
            this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
            // Must match this class's full name character for character, because subtype matching
            // elsewhere is exact string equality.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode";
        }
        #endregion
        #region Associations
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement ActivityElement
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Reads the semantic element through GetSemanticElementAs with
                // ModelActivityElement as the requested type; a null instance yields null instead
                // of an exception.
                return this.Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement>();
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                // Null clears the link; a non-null value is assigned only when the current one is
                // null or not Equals to it, so assigning the same element again changes nothing.
                if (value == null)
                {
                    this.Instance.SemanticElement = null;
                }
                else if (this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals(value))
                {
                    this.Instance.SemanticElement = value;
                }
            }
        }
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
        public virtual ActivityDiagram ActivityDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // Each read builds a new ActivityDiagram wrapper, so two reads give two different
                // wrapper objects around the same parent.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram _p = this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
                // Only a parent tagged as an ActivityDiagram is returned. A node whose parent is
                // some other diagram subtype gets null here even though it has a parent.
                if (_p != null && _p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                {
                    return new ActivityDiagram(this.RiaSession, _p);
                }
                else
                {
                    return null;
                }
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
                else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                {
                    this.Instance.Parent = value.Instance;
                }
            }
        }
        public virtual IList<ActivityControlLink> IncomingControlLinks
        {
            get
            {
                // A new list is built on every read, so adding to or removing from it does not
                // change the entity's edges.
                IList<ActivityControlLink> _theseAreReturned = new List<ActivityControlLink>();
                if (this.Instance == null)
                {
                    return _theseAreReturned;
                }
                // Keeps only incoming edges tagged as ActivityControlLink; edges of other subtypes
                // are skipped, not wrapped.
                foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge _r in this.Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"))
                {
                    _theseAreReturned.Add(new ActivityControlLink(this.RiaSession, _r));
                }
                return _theseAreReturned;
            }
        }
        public virtual IList<ActivityLaneNodeReference> ActivityLaneReferences
        {
            get
            {
                IList<ActivityLaneNodeReference> _theseAreReturned = new List<ActivityLaneNodeReference>();
                if (this.Instance == null)
                {
                    return _theseAreReturned;
                }
                // OfType first drops lane references that are not
                // IAbstractDiagramLaneNodeReference, then the subtype filter keeps only
                // ActivityLaneNodeReference entries.
                foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramLaneNodeReference _r in this.Instance.LaneReferences.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"))
                {
                    _theseAreReturned.Add(new ActivityLaneNodeReference(this.RiaSession, _r));
                }
                return _theseAreReturned;
            }
        }
        #endregion
        #region EntityWrapper
        /// <summary>
        /// Walks the invocation list by hand because invoking a multicast Func directly returns
        /// only the last handler's result. Messages are joined with a newline in registration
        /// order. Example: handlers returning "A" then "B" give "A", newline, "B". A first handler
        /// returning "" gives "B" alone, since no separator precedes the first non-empty text. "A"
        /// then "" gives "A" followed by a trailing newline.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string _e = string.Empty;
                foreach (Func<RiaSession, ActivityFlowFinalNode, string> _d in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityFlowFinalNode, string>>())
                {
                    _e += (string.IsNullOrEmpty(_e) ? "" : Environment.NewLine) + _d.Invoke(this.RiaSession, this);
                }
                return _e;
            }
            return string.Empty;
        }
        /// <summary>
        /// Static, so the chain is shared by every ActivityFlowFinalNode wrapper, not held per
        /// instance.
        /// </summary>
        private static Func<RiaSession, ActivityFlowFinalNode, string> _validationMethod;
        public static Func<RiaSession, ActivityFlowFinalNode, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod; the store itself goes through Interlocked.Exchange.
            private set { System.Threading.Interlocked.Exchange<Func<RiaSession, ActivityFlowFinalNode, string>>(ref _validationMethod, value); }
        }
        /// <summary>
        /// Runs every registered updated handler in order with the changed property's name; with
        /// none registered this does nothing.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // A multicast Action runs its handlers in sequence, so an exception from one stops
                // the ones after it.
                UpdatedMethod.Invoke(this.RiaSession, this, propertyName);
            }
        }
        private static Action<RiaSession, ActivityFlowFinalNode, string> _updatedMethod;
        public static Action<RiaSession, ActivityFlowFinalNode, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ActivityFlowFinalNode, string>>(ref _updatedMethod, value); }
        }
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod.Invoke(this.RiaSession, this);
            }
        }
        private static Action<RiaSession, ActivityFlowFinalNode> _deletedMethod;
        public static Action<RiaSession, ActivityFlowFinalNode> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ActivityFlowFinalNode>>(ref _deletedMethod, value); }
        }
        public static void AddValidationMethod(Func<RiaSession, ActivityFlowFinalNode, string> validationMethod)
        {
            // Delegate.Combine with an empty chain returns just the added handler, so the first
            // registration needs no special case.
            ValidationMethod = (Func<RiaSession, ActivityFlowFinalNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        public static void RemoveValidationMethod(Func<RiaSession, ActivityFlowFinalNode, string> validationMethod)
        {
            // Removing the last handler leaves the chain null, and Validate then returns an empty
            // string.
            ValidationMethod = (Func<RiaSession, ActivityFlowFinalNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        public static void AddUpdatedMethod(Action<RiaSession, ActivityFlowFinalNode, string> updatedMethod)
        {
            // Handlers added here run both from EntityUpdated and from InvokeUpdatedMethods.
            UpdatedMethod = (Action<RiaSession, ActivityFlowFinalNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<RiaSession, ActivityFlowFinalNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ActivityFlowFinalNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Fires the saved handlers with this wrapper's session; nothing happens when none are
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod.Invoke(this.RiaSession, this);
            }
        }
        private static Action<RiaSession, ActivityFlowFinalNode> _savedMethod;
        public static Action<RiaSession, ActivityFlowFinalNode> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ActivityFlowFinalNode>>(ref _savedMethod, value); }
        }
        /// <summary>
        /// Each call appends one more handler, so registering the same delegate twice makes it run
        /// twice.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ActivityFlowFinalNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ActivityFlowFinalNode>)Delegate.Combine(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Delegate.Remove takes out the last matching registration only; a handler added twice
        /// still runs once after one removal.
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, ActivityFlowFinalNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ActivityFlowFinalNode>)Delegate.Remove(SavedMethod, savedMethod);
        }
        public static void AddDeletedMethod(Action<RiaSession, ActivityFlowFinalNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ActivityFlowFinalNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<RiaSession, ActivityFlowFinalNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ActivityFlowFinalNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        private static Action<RiaSession, ActivityFlowFinalNode> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, ActivityFlowFinalNode> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange<Action<RiaSession, ActivityFlowFinalNode>>(ref _entityLifecycleUpdatedMethod, value); }
        }
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityFlowFinalNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityFlowFinalNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityFlowFinalNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityFlowFinalNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Invokes the separate lifecycle chain, which is independent of the updated, saved and
        /// deleted chains.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod.Invoke(this.RiaSession, this);
            }
        }
        #endregion
        #region EntityProcessor
        /// <summary>
        /// Uses the same static UpdatedMethod chain as EntityUpdated, so a handler sees the same
        /// arguments whichever of the two paths is called.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod.Invoke(this.RiaSession, this, propertyName);
            }
        }
        #endregion
    }
}

/*
 * Wraps a diagram-node entity as an activity decision node bound to one RiaSession, so callers
 * work with a typed object rather than the raw entity. Element properties such as Name, StereoType
 * and AllProperties forward to the wrapped Instance. The association getters find related entities
 * and wrap each one in its own wrapper class, keeping only those whose SubtypeName matches that
 * class's full type name. Static delegate chains hold validation, update, delete, save and
 * lifecycle handlers; the static Add/Remove methods register them, and the instance overrides run
 * them with this node's session and the node itself.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
#pragma warning disable 184, 108

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
    /// <summary>
    /// One set of static handler chains serves every instance of this class, so a handler added
    /// once runs for decision nodes in every session.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class ActivityDecisionNode : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Handler chains shared by all instances; each is null until a handler is added and
        /// becomes null again when its last handler is removed.
        /// </summary>
        private static System.Func<RiaSession, ActivityDecisionNode, string> _validationMethod;
        private static System.Action<RiaSession, ActivityDecisionNode, string> _updatedMethod;
        private static System.Action<RiaSession, ActivityDecisionNode> _deletedMethod;
        private static System.Action<RiaSession, ActivityDecisionNode> _savedMethod;
        private static System.Action<RiaSession, ActivityDecisionNode> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Set by both constructors and passed to each wrapper the association getters create and
        /// to every handler call.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped entity, set only by a constructor; every property and collection below reads
        /// or writes through it.
        /// </summary>
        public IAbstractDiagramNode Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Forwards to the wrapped entity with no null check, unlike Id and Version, so it relies
        /// on a constructor having set Instance.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        #region DomainElementInstance  properties

        [DomainElementInstanceProperty]
        public long Id
        {
            // Returns 0 instead of throwing when no entity is wrapped.
            get { return Instance == null ? 0 : Instance.Id; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance == null ? 0 : Instance.Version; }
        }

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
        /// The Subsets attribute links this property to the StereoType member of IElement.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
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
        /// Read-only view of the entity's properties, so items are added and removed only through
        /// the two methods below.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }

        }

        /// <summary>
        /// Forwards to the entity, which owns the property collection.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
        #endregion
        /// <summary>
        /// Wraps an existing entity and stores what EntityService.UnproxyEntity returns for this
        /// session, not the argument itself; a null session or instance throws
        /// ArgumentNullException before anything is assigned.
        /// </summary>
        public ActivityDecisionNode(RiaSession session, IAbstractDiagramNode instance)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }

            this.RiaSession = session;
            Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }

        /// <summary>
        /// Builds a new entity for a new decision node; a null session throws before the entity is
        /// created.
        /// </summary>
        public ActivityDecisionNode(RiaSession session)
        {
            if(session == null) 
            { 
                throw new System.ArgumentNullException("session"); 
            }
            
            this.RiaSession = session;
            Instance = new IAbstractDiagramNode();
            // Tags the entity with this class's full name, so subtype checks like the ones in this
            // file's getters recognise it as a decision node.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode";
        }

        #region Association properties

        /// <remarks>
        /// <para>The property represents the semantic Element of a diagram element</para>
        /// </remarks>
        /// <returns>Returns the associated 1 Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement.</returns>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement ActivityElement
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // Returns the semantic element as a ModelActivityElement.
                return Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement>();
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
                    // Writes only when the value differs, so setting the element it already holds
                    // leaves the entity unassigned.
                    if ((Instance.SemanticElement == null) || (!Instance.SemanticElement.Equals(value)))
                    {
                        Instance.SemanticElement = value;
                    }
                }
            }
        }

        /// <remarks>
        /// <para>The property represents the diagram in which this diagram element is contained</para>
        /// </remarks>
        /// <returns>Returns the associated 0–1 Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram.</returns>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
        public virtual Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram ActivityDiagram
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // Reads the parent as an abstract diagram; the subtype check below decides whether
                // it is wrapped.
                var parent = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();

                // Only a parent tagged as an ActivityDiagram is wrapped; a parent of any other
                // diagram subtype, or no parent, gives null.
                if ((parent != null) && (parent.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"))
                {
                    // Each read builds a new wrapper, so two reads return different objects over
                    // the same parent entity.
                    return new Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram(RiaSession, parent);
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
                    // Compares against the wrapper's underlying entity, not the wrapper, and
                    // writes only when the parent changes.
                    if ((Instance.Parent == null) || (!Instance.Parent.Equals(value.Instance)))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// Each read builds a new list, so adding to or removing from the returned list does not
        /// change the entity's edges.
        /// </summary>
        public virtual IList<ActivityControlLink> OutgoingControlLinks
        {
            get
            {
                var result = new List<ActivityControlLink>();

                if (Instance == null)
	            {
                    return result;
	            }

                // Keeps only edges tagged as control links; for example, three outgoing edges of
                // which two are control links give a list of two wrappers.
                foreach (var relation in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"))
                {
                    result.Add(new ActivityControlLink(RiaSession, relation));
                }

                return result;
            }
        }

        public virtual IList<ActivityControlLink> IncomingControlLinks
        {
            get
            {
                var result = new List<ActivityControlLink>();

                if (Instance == null)
	            {
                    return result;
	            }

                // Same subtype filter as the outgoing list, applied to incoming edges.
                foreach (var relation in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"))
                {
                    result.Add(new ActivityControlLink(RiaSession, relation));
                }

                return result;
            }
        }

        public virtual IList<ActivityLaneNodeReference> ActivityLaneReferences
        {
            get
            {
                var result = new List<ActivityLaneNodeReference>();

                if (Instance == null)
	            {
                    return result;
	            }

                // Keeps only lane references of type IAbstractDiagramLaneNodeReference, then only
                // those tagged as activity lane node references.
                foreach (var relation in Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"))
                {
                    result.Add(new ActivityLaneNodeReference(RiaSession, relation));
                }

                return result;
            }
        }
        #endregion 
        /// <summary>
        /// Calls each validation handler one by one, because invoking a multicast Func directly
        /// returns only the last handler's result.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var result = string.Empty;
                foreach (var handler in ValidationMethod.GetInvocationList().Cast<System.Func<RiaSession, ActivityDecisionNode, string>>())
                {
                    // Puts a newline between messages only after a non-empty one; handlers
                    // returning "A" then "B" give "A", a newline, then "B", and handlers returning
                    // "" then "B" give just "B".
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + handler(RiaSession, this);
                }
                return result;
            }
            // No handlers registered gives an empty string.
            return string.Empty;
        }

        public static System.Func<RiaSession, ActivityDecisionNode, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod; Interlocked.Exchange swaps in the new chain atomically.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        
        /// <summary>
        /// Runs every registered update handler in the order added, passing the name of the changed
        /// property.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static System.Action<RiaSession, ActivityDecisionNode, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
        
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static System.Action<RiaSession, ActivityDecisionNode> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddValidationMethod(System.Func<RiaSession, ActivityDecisionNode, string> validationMethod)
        {
            // Delegate.Combine appends to the chain, and combining with a null chain gives just
            // the new handler; adding the same handler twice makes it run twice.
            ValidationMethod = (System.Func<RiaSession, ActivityDecisionNode, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(System.Func<RiaSession, ActivityDecisionNode, string> validationMethod)
        {
            // Delegate.Remove removes the last matching occurrence; removing the only handler
            // leaves null, which Validate treats as no handlers.
            ValidationMethod = (System.Func<RiaSession, ActivityDecisionNode, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(System.Action<RiaSession, ActivityDecisionNode, string> updatedMethod)
        {
            // Appends to the update chain that EntityUpdated and InvokeUpdatedMethods both run.
            UpdatedMethod = (System.Action<RiaSession, ActivityDecisionNode, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(System.Action<RiaSession, ActivityDecisionNode, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<RiaSession, ActivityDecisionNode, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Runs each save handler with this node's session and the node itself.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static System.Action<RiaSession, ActivityDecisionNode> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(System.Action<RiaSession, ActivityDecisionNode> savedMethod)
        {
            // Appends a save handler; registration order is the call order.
            SavedMethod = (System.Action<RiaSession, ActivityDecisionNode>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(System.Action<RiaSession, ActivityDecisionNode> savedMethod)
        {
            SavedMethod = (System.Action<RiaSession, ActivityDecisionNode>)System.Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(System.Action<RiaSession, ActivityDecisionNode> deletedMethod)
        {
            // Appends a delete handler that EntityDeleted will call.
            DeletedMethod = (System.Action<RiaSession, ActivityDecisionNode>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(System.Action<RiaSession, ActivityDecisionNode> deletedMethod)
        {
            DeletedMethod = (System.Action<RiaSession, ActivityDecisionNode>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Chain run by EntityLifecycleUpdated; unlike the update chain it receives no property
        /// name.
        /// </summary>
        public static System.Action<RiaSession, ActivityDecisionNode> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(System.Action<RiaSession, ActivityDecisionNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (System.Action<RiaSession, ActivityDecisionNode>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public static void RemoveEntityLifecycleUpdatedMethod(System.Action<RiaSession, ActivityDecisionNode> entityLifecycleUpdatedMethod)
        {
            // Reads the current chain through the class-qualified property, the same value the
            // other Remove methods read unqualified.
            EntityLifecycleUpdatedMethod = (System.Action<RiaSession, ActivityDecisionNode>)System.Delegate.Remove(ActivityDecisionNode.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        /// <summary>
        /// Does nothing while no lifecycle handler is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Runs the same update chain with the same arguments as EntityUpdated.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
    }
}

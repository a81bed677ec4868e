/*
 * Wraps a diagram node entity so it can be handled as an activity-final node of an activity
 * diagram. Most members pass reads and writes through to the wrapped Instance. Navigation members
 * build fresh wrapper objects for parents, incoming edges and lane references whose SubtypeName
 * matches the expected wrapper type name. Static multicast delegates registered through the
 * Add/Remove methods are shared by every instance of this type. The lifecycle overrides (Validate,
 * EntityUpdated, EntityDeleted, EntitySaved, EntityLifecycleUpdated, InvokeUpdatedMethods) call
 * them with the wrapper's session and the wrapper itself.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
   using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using RiaEntityAttributes = Ixtevo.RiaFramework.RiaEntityAttributes;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Binds this wrapper to the IAbstractDiagramNode entity interface, which is also the type held
    /// in Instance.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class ActivityFinalNode : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These handler chains are static, so a registration applies to every ActivityFinalNode in
        /// the process, whatever its session. A null field means no handler is registered, and each
        /// lifecycle method then does nothing.
        /// </summary>
        private static Func<RiaSession, ActivityFinalNode, string> _validationMethod;
        private static Action<RiaSession, ActivityFinalNode, string> _updatedMethod;
        private static Action<RiaSession, ActivityFinalNode> _deletedMethod;
        private static Action<RiaSession, ActivityFinalNode> _savedMethod;
        private static Action<RiaSession, ActivityFinalNode> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The session given at construction; it is passed to every registered handler and to each
        /// wrapper created by the navigation properties.
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }

        public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance { get; private set; }

        public override object GetInstance()
        {
            return this.Instance;
        }

        public override bool IsEntityTransient => Instance.IsEntityTransient;

        public override bool IsEntityPersistent => Instance.IsEntityPersistent;

        public override bool IsEntityDeleted => Instance.IsEntityDeleted;

        /// <summary>
        /// Falls back to 0 when the wrapped node does not implement IElement; Version below follows
        /// the same rule.
        /// </summary>
        [DomainElementInstanceProperty]
		    public long Id => (this.Instance as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)?.Id ?? 0;

        [DomainElementInstanceProperty]
		    public long Version => (this.Instance as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)?.Version ?? 0;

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

        [RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), nameof(StereoType))]
		    public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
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
        /// The collection is read-only, so callers change the property set through
        /// AddItemToAllProperties and RemoveItemFromAllProperties instead.
        /// </summary>
        [RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), nameof(AllProperties))]
		    public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		    {
	       		get
	       		{
	       			return Instance.AllProperties;
	       		}
		    }

		    public void AddItemToAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		    {
                Instance.AddItemToAllProperties(item);
		    }

		    public void RemoveItemFromAllProperties(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		    {
                Instance.RemoveItemFromAllProperties(item);
		    }

        /// <summary>
        /// Wraps an existing entity, storing the form returned by EntityService.UnproxyEntity
        /// rather than the argument itself. Both arguments are required and a null throws
        /// ArgumentNullException.
        /// </summary>
        public ActivityFinalNode(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            this.RiaSession = session;
            // Unproxying here means Instance comparisons in the setters below work on the same
            // form that other wrappers store.
            this.Instance = global::Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
        }

        /// <summary>
        /// Creates a new underlying node rather than wrapping an existing one; only the session is
        /// required.
        /// </summary>
        public ActivityFinalNode(global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            this.RiaSession = session;
            this.Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
            // Tags the new node with this class's full name, the same kind of SubtypeName marker
            // this class checks when recognizing parents, edges and lane references as specific
            // wrapper types.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode";
        }
		
		    /// <summary>
		    /// Exposes the node's SemanticElement as a ModelActivityElement; the conversion in the
		    /// getter is left to GetSemanticElementAs.
		    /// </summary>
		    [RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement ActivityElement
        {
            get
            {
                if (this.Instance == null)
                    return null;
                else
                    return this.Instance.GetSemanticElementAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement>();
            }
            set
            {
                if (this.Instance == null)
                    return;

                // Null clears the link. A value equal to the current SemanticElement returns
                // early, so the entity is not reassigned with the same value.
                if (value == null)
                    this.Instance.SemanticElement = null;
                else
                {
                    if (this.Instance.SemanticElement != null && this.Instance.SemanticElement.Equals(value))
                        return;
                    this.Instance.SemanticElement = value;
                }
           }
        }

		    [RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
        public virtual ActivityDiagram ActivityDiagram
        {
            get
            {
                if (this.Instance == null)
                    return null;

                // A new ActivityDiagram wrapper is built on every read, so two reads return
                // different wrapper objects over the same parent. A parent whose SubtypeName
                // differs reads as null even though Parent is set.
                var instanceParent = this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
                if (instanceParent != null && instanceParent.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                    return new ActivityDiagram(this.RiaSession, instanceParent);

                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;

                if (value == null)
                    this.Instance.Parent = null;
                else
                {
                    // The comparison uses value.Instance, the wrapped entity, because Parent holds
                    // entities, not wrappers; an already-equal parent is left untouched.
                    if (this.Instance.Parent != null && this.Instance.Parent.Equals(value.Instance))
                        return;
                    this.Instance.Parent = value.Instance;
                }
           }
        }

        /// <summary>
        /// Builds a new list on every read from the incoming simple edges whose SubtypeName names
        /// ActivityControlLink. Adding to or removing from the returned list does not change the
        /// entity.
        /// </summary>
        public virtual IList<ActivityControlLink> IncomingControlLinks
        {
            get
            {
                IList<ActivityControlLink> linkList = new List<ActivityControlLink>();
                if (this.Instance == null)
                    return linkList;

                // Edges of any other subtype are skipped. For example, three incoming edges of
                // which one is tagged ActivityControlLink yield a one-element list.
                foreach (var l in this.Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"))
                {
                    linkList.Add(new ActivityControlLink(this.RiaSession, l));
                }
                return linkList;
            }
        }

        /// <summary>
        /// Like IncomingControlLinks, this returns a fresh, detached list on every read.
        /// </summary>
        public virtual IList<ActivityLaneNodeReference> ActivityLaneReferences
        {
            get
            {
                IList<ActivityLaneNodeReference> linkList = new List<ActivityLaneNodeReference>();
                if (this.Instance == null)
                    return linkList;

                // Two filters apply: OfType drops lane references that are not
                // IAbstractDiagramLaneNodeReference, then the SubtypeName check keeps only
                // ActivityLaneNodeReference entries.
                foreach (var l in this.Instance.LaneReferences.OfType<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"))
                {
                    linkList.Add(new ActivityLaneNodeReference(this.RiaSession, l));
                }

                return linkList;
            }
        }

        /// <summary>
        /// Runs every registered validation handler in registration order and joins their messages
        /// with Environment.NewLine. With no handlers the result is an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string validationResult = string.Empty;
                // Invoking each delegate on its own is what collects all results, since calling a
                // multicast Func directly would return only the last handler's value.
                foreach (Func<RiaSession, ActivityFinalNode, string> tmpFunction in ValidationMethod.GetInvocationList())
                {
                    // A separator is added only when the text gathered so far is non-empty. For
                    // example, handlers returning "", "A", "B" give "A", newline, "B". Handlers
                    // returning "A", "" give "A" followed by a trailing newline. A null return
                    // adds nothing.
                    validationResult += (string.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + tmpFunction(this.RiaSession, this);
                }
                return validationResult;
            }
            return string.Empty;
        }

        public static Func<RiaSession, ActivityFinalNode, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The field is replaced with Interlocked.Exchange. The Add and Remove methods still
            // read the current chain first and write back the combined result afterwards.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Invokes the whole UpdatedMethod chain in order with the changed property's name; an
        /// exception from one handler stops the rest.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, ActivityFinalNode, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Runs the delete handlers; like the other Action chains, the handlers are invoked in
        /// registration order.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, ActivityFinalNode> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Registers a delegate to post-process a user-defined validation of this entity type.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ActivityFinalNode, string> validationMethod)
        {
            // Delegate.Combine with a null current chain simply yields the new delegate. Adding
            // the same delegate twice makes it run twice.
            ValidationMethod = (Func<RiaSession, ActivityFinalNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes the registration of a delegate to post-process a user-defined validation of this entity type.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ActivityFinalNode, string> validationMethod)
        {
            // Delegate.Remove drops the last matching registration. A delegate that was never
            // added leaves the chain unchanged, and removing the only one sets the chain back to
            // null.
            ValidationMethod = (Func<RiaSession, ActivityFinalNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Registers a delegate to post-process the update of any property of this entity type.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ActivityFinalNode, string> updatedMethod)
        {
            // The same Combine rules as validation apply; each registration adds one more call per
            // update.
            UpdatedMethod = (Action<RiaSession, ActivityFinalNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes the registration of a delegate to post-process the update of any property of this entity type.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, ActivityFinalNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ActivityFinalNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the save handlers with this wrapper's session and the wrapper itself.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, ActivityFinalNode> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Registers a delegate to post-process the Save-Operation of this entity type.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ActivityFinalNode> savedMethod)
        {
            // Registering the same handler twice makes it run twice per save; RemoveSavedMethod
            // takes out one registration at a time.
            SavedMethod = (Action<RiaSession, ActivityFinalNode>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the registration of a delegate to post-process the Save-Operation of this entity type.
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, ActivityFinalNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ActivityFinalNode>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Registers a delegate to post-process the Delete-Operation of this entity type.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, ActivityFinalNode> deletedMethod)
        {
            // Combines like the other Add methods; the chain is shared by every instance of this
            // type.
            DeletedMethod = (Action<RiaSession, ActivityFinalNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the registration of a delegate to post-process the Delete-Operation of this entity type.
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, ActivityFinalNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ActivityFinalNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<RiaSession, ActivityFinalNode> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Registers a delegate to post-process the EntityLifecycleUpdated-Operation of this entity type.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityFinalNode> entityLifecycleUpdatedMethod)
        {
            // Combines like the other Add methods; EntityLifecycleUpdated runs this chain.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityFinalNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }


        /// <summary>
        /// Removes the registration of a delegate to post-process the EntityLifecycleUpdated-Operation of this entity type.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityFinalNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityFinalNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs the lifecycle handlers; nothing happens while no handler is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Runs the same UpdatedMethod chain as EntityUpdated, with the same arguments.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(this.RiaSession, this, propertyName);
        }
    }
}

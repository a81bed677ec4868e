/*
 * Wraps one IAbstractDiagramEdge entity as a control link of an activity diagram. The link's flow,
 * owning diagram and end nodes are exposed as typed wrappers, each chosen by comparing the related
 * entity's SubtypeName with a fixed type-name string. Callbacks for validation, update, delete,
 * save and lifecycle changes are kept in static multicast delegates. These are shared by every
 * instance in the process and run by the matching override with the instance's session and the
 * wrapper itself. Register callbacks through the Add/Remove methods before the entity events fire,
 * since registration affects all links at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::System.Collections.ObjectModel;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
    /// <summary>
    /// The attribute names IAbstractDiagramEdge, the same entity type that Instance holds and that
    /// the constructors accept.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IAbstractDiagramEdge))]
    public class ActivityControlLink : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These five static fields are shared by every ActivityControlLink in every session. Each
        /// holds either null or a delegate chain built by the Add and Remove methods. They are
        /// written only through the Interlocked.Exchange setters of the matching public properties.
        /// </summary>
        static Func<RiaSession, ActivityControlLink, string> _validationMethod;
        static Action<RiaSession, ActivityControlLink, string> _updatedMethod;
        static Action<RiaSession, ActivityControlLink> _deletedMethod;
        static Action<RiaSession, ActivityControlLink> _savedMethod;
        static Action<RiaSession, ActivityControlLink> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// This session is passed to every registered callback. It is also used for entity queries
        /// and handed to each wrapper built by the relation getters.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Id, Version and the relation accessors check Instance for null. Name, StereoType,
        /// AllProperties, the three state flags and the AllProperties methods dereference it
        /// directly, so a null Instance would throw NullReferenceException there.
        /// </summary>
        public IAbstractDiagramEdge Instance { get; private set; }

        /// <summary>
        /// Returns the wrapped entity object rather than this wrapper, so callers of the base type
        /// reach the underlying IAbstractDiagramEdge.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// The transient, persistent and deleted flags are read from the wrapped entity on each
        /// access; the wrapper keeps no state of its own.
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

        #region property Id
        /// <summary>
        /// Yields 0 instead of throwing when no entity is wrapped.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public Int64 Id
        {
            get
            {
                return (this.Instance != null) ? this.Instance.Id : 0;
            }
        }
        #endregion

        #region property Version
        /// <summary>
        /// Like Id, falls back to 0 when Instance is null.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public Int64 Version
        {
            get
            {
                return (this.Instance != null) ? this.Instance.Version : 0;
            }
        }
        #endregion

        #region property Name
        /// <summary>
        /// Reads and writes go straight to the entity's Name with no checks or change handling in
        /// the wrapper.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public String Name
        {
            get
            {
                return this.Instance.Name;
            }
            set
            {
                this.Instance.Name = value;
            }
        }
        #endregion

        #region property StereoType
        /// <summary>
        /// The Subsets attribute ties this property to StereoType on IElement; the value passes
        /// through to the entity unchanged.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
            set
            {
                this.Instance.StereoType = value;
            }
        }
        #endregion

        #region property AllProperties
        /// <summary>
        /// The entity's collection is returned as read-only. Items are added or removed only
        /// through the two methods below.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }
        #endregion AllProperties

        #region Methods AllProperties
        /// <summary>
        /// Forwards the addition to the entity; duplicate and null handling are left to the entity.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Forwards the removal to the entity.
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        #endregion Methods AllProperties

        #region Constructor ActivityControlLink
        /// <summary>
        /// Wraps an existing entity; both arguments are required and each missing one raises
        /// ArgumentNullException named after it.
        /// </summary>
        public ActivityControlLink(RiaSession session, IAbstractDiagramEdge instance)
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
            // The stored entity is whatever EntityService.UnproxyEntity returns for the given
            // instance, not necessarily the reference passed in.
            this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }

        /// <summary>
        /// Creates a new edge entity instead of wrapping an existing one; only the session is
        /// required.
        /// </summary>
        public ActivityControlLink(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.RiaSession = session;
            this.Instance = new IAbstractDiagramEdge();
            // The relation getters in this class compare SubtypeName with full type-name strings
            // like this one. Other code reading this edge would likewise need the exact string to
            // recognise it as a control link.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink";
        }
        #endregion

        #region property ActivityFlow
        /// <summary>
        /// Maps to SemanticElement on IDiagramElement, so the link's flow is stored as the edge's
        /// semantic element.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual ModelActivityFlow ActivityFlow
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // The semantic element is fetched cast to ModelActivityFlow.
                return this.Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityFlow>();
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                // Assigning null clears the semantic element.
                if (value == null)
                {
                    this.Instance.SemanticElement = null;
                }
                else
                {
                    // The entity's property is written only when the new value differs, so
                    // re-assigning the same flow causes no write.
                    if (this.Instance.SemanticElement == null || this.Instance.SemanticElement.Equals(value) == false)
                    {
                        this.Instance.SemanticElement = value;
                    }
                }
            }
        }
        #endregion

        #region property ActivityDiagram
        /// <summary>
        /// Maps to the Owner on IElement, which the code stores as the entity's Parent.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
        public virtual ActivityDiagram ActivityDiagram
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                // The parent is fetched as IAbstractDiagram and then filtered by its SubtypeName.
                var p = this.Instance.GetParentAs<IAbstractDiagram>();
                // For example, a parent whose SubtypeName names a different diagram wrapper makes
                // this getter return null even though Parent is set.
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                {
                    // Each read builds a new ActivityDiagram wrapper, so two reads return
                    // different wrapper objects for the same parent.
                    return new ActivityDiagram(this.RiaSession, p);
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
                else
                {
                    // Equality is tested against the wrapped entity of the value, not the wrapper,
                    // and Parent is written only when it changes.
                    if (this.Instance.Parent == null || this.Instance.Parent.Equals(value.Instance) == false)
                    {
                        this.Instance.Parent = value.Instance;
                    }
                }
            }
        }
        #endregion
        #region property SourceActionNode
        /// <summary>
        /// SourceActionNode, SourceForkJoinNode, SourceDecisionNode and SourceInitialNode all read
        /// and write the single Source of the edge. At most one of them returns non-null at a time:
        /// the one whose type name matches the source's SubtypeName.
        /// </summary>
        public virtual ActivityActionNode SourceActionNode
        {
            get
            {
                // The null-conditional returns null both when Instance is null and when the edge
                // has no source.
                var es = this.Instance?.Source;
                if (es == null)
                {
                    return null;
                }
                // If Source is not already typed as IAbstractDiagramNode, the node is loaded again
                // by its Id through EntityService.QueryEntity in this session.
                var e = es as IAbstractDiagramNode;
                if (e == null)
                {
                    e = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, es.Id);
                }
                // For example, a source whose SubtypeName names ActivityDecisionNode yields null
                // here and a wrapper from SourceDecisionNode instead.
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode")
                {
                    return new ActivityActionNode(this.RiaSession, e);
                }
                else
                {
                    return null;
                }
            }
            // Setting null clears Source whatever node type it held, so it also empties the other
            // Source accessors.
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    this.Instance.Source = null;
                }
                else
                {
                    // Source is replaced only when it differs from the new node's entity.
                    if (this.Instance.Source == null || this.Instance.Source.Equals(value.Instance) == false)
                    {
                        this.Instance.Source = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region property SourceForkJoinNode
        /// <summary>
        /// This getter follows the same lookup as SourceActionNode but accepts only the
        /// ForkJoinNode type name. Its setter writes the shared Source.
        /// </summary>
        public virtual ActivityForkJoinNode SourceForkJoinNode
        {
            get
            {
                var es = this.Instance?.Source;
                if (es == null)
                {
                    return null;
                }
                var e = es as IAbstractDiagramNode;
                if (e == null)
                {
                    // The node is reloaded by Id when Source is not already an
                    // IAbstractDiagramNode.
                    e = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, es.Id);
                }
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode")
                {
                    return new ActivityForkJoinNode(this.RiaSession, e);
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
                    // Clearing here also clears the source seen by the other Source accessors.
                    this.Instance.Source = null;
                }
                else
                {
                    if (this.Instance.Source == null || this.Instance.Source.Equals(value.Instance) == false)
                    {
                        this.Instance.Source = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region property SourceDecisionNode
        /// <summary>
        /// This getter follows the same lookup as SourceActionNode but accepts only the
        /// DecisionNode type name.
        /// </summary>
        public virtual ActivityDecisionNode SourceDecisionNode
        {
            get
            {
                var es = this.Instance?.Source;
                if (es == null)
                {
                    return null;
                }
                var e = es as IAbstractDiagramNode;
                if (e == null)
                {
                    // The node is reloaded by Id when Source is not already an
                    // IAbstractDiagramNode.
                    e = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, es.Id);
                }
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode")
                {
                    return new ActivityDecisionNode(this.RiaSession, e);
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
                    this.Instance.Source = null;
                }
                else
                {
                    if (this.Instance.Source == null || this.Instance.Source.Equals(value.Instance) == false)
                    {
                        this.Instance.Source = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region property SourceInitialNode
        /// <summary>
        /// This getter follows the same lookup as SourceActionNode but accepts only the InitialNode
        /// type name.
        /// </summary>
        public virtual ActivityInitialNode SourceInitialNode
        {
            get
            {
                var es = this.Instance?.Source;
                if (es == null)
                {
                    return null;
                }
                var e = es as IAbstractDiagramNode;
                if (e == null)
                {
                    // The node is reloaded by Id when Source is not already an
                    // IAbstractDiagramNode.
                    e = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, es.Id);
                }
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode")
                {
                    return new ActivityInitialNode(this.RiaSession, e);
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
                    this.Instance.Source = null;
                }
                else
                {
                    if (this.Instance.Source == null || this.Instance.Source.Equals(value.Instance) == false)
                    {
                        this.Instance.Source = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region property TargetActionNode
        /// <summary>
        /// TargetActionNode, TargetForkJoinNode, TargetDecisionNode, TargetFinalNode and
        /// TargetFlowFinalNode all share the edge's single Target. Each returns a wrapper only when
        /// the target's SubtypeName equals its own type-name string.
        /// </summary>
        public virtual ActivityActionNode TargetActionNode
        {
            get
            {
                var es = this.Instance?.Target;
                if (es == null)
                {
                    return null;
                }
                var e = es as IAbstractDiagramNode;
                if (e == null)
                {
                    // The node is loaded again by Id when Target is not already typed as
                    // IAbstractDiagramNode.
                    e = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, es.Id);
                }
                // For example, a target whose SubtypeName names ActivityFinalNode yields null here
                // and a wrapper from TargetFinalNode.
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode")
                {
                    return new ActivityActionNode(this.RiaSession, e);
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
                    // Setting null clears Target for all five Target accessors at once.
                    this.Instance.Target = null;
                }
                else
                {
                    if (this.Instance.Target == null || this.Instance.Target.Equals(value.Instance) == false)
                    {
                        this.Instance.Target = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region property TargetForkJoinNode
        /// <summary>
        /// This getter matches only the ForkJoinNode type name; its setter overwrites the shared
        /// Target.
        /// </summary>
        public virtual ActivityForkJoinNode TargetForkJoinNode
        {
            get
            {
                var es = this.Instance?.Target;
                if (es == null)
                {
                    return null;
                }
                var e = es as IAbstractDiagramNode;
                if (e == null)
                {
                    e = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, es.Id);
                }
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode")
                {
                    return new ActivityForkJoinNode(this.RiaSession, e);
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
                    this.Instance.Target = null;
                }
                else
                {
                    if (this.Instance.Target == null || this.Instance.Target.Equals(value.Instance) == false)
                    {
                        this.Instance.Target = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region property TargetDecisionNode
        /// <summary>
        /// This getter matches only the DecisionNode type name; its setter overwrites the shared
        /// Target.
        /// </summary>
        public virtual ActivityDecisionNode TargetDecisionNode
        {
            get
            {
                var es = this.Instance?.Target;
                if (es == null)
                {
                    return null;
                }
                var e = es as IAbstractDiagramNode;
                if (e == null)
                {
                    e = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, es.Id);
                }
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode")
                {
                    return new ActivityDecisionNode(this.RiaSession, e);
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
                    this.Instance.Target = null;
                }
                else
                {
                    if (this.Instance.Target == null || this.Instance.Target.Equals(value.Instance) == false)
                    {
                        this.Instance.Target = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region property TargetFinalNode
        /// <summary>
        /// This getter matches only the FinalNode type name; its setter overwrites the shared
        /// Target.
        /// </summary>
        public virtual ActivityFinalNode TargetFinalNode
        {
            get
            {
                var es = this.Instance?.Target;
                if (es == null)
                {
                    return null;
                }
                var e = es as IAbstractDiagramNode;
                if (e == null)
                {
                    e = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, es.Id);
                }
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode")
                {
                    return new ActivityFinalNode(this.RiaSession, e);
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
                    this.Instance.Target = null;
                }
                else
                {
                    if (this.Instance.Target == null || this.Instance.Target.Equals(value.Instance) == false)
                    {
                        this.Instance.Target = value.Instance;
                    }
                }
            }
        }
        #endregion

        #region property TargetFlowFinalNode
        /// <summary>
        /// This getter matches only the FlowFinalNode type name; its setter overwrites the shared
        /// Target.
        /// </summary>
        public virtual ActivityFlowFinalNode TargetFlowFinalNode
        {
            get
            {
                var es = this.Instance?.Target;
                if (es == null)
                {
                    return null;
                }
                var e = es as IAbstractDiagramNode;
                if (e == null)
                {
                    e = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, es.Id);
                }
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode")
                {
                    return new ActivityFlowFinalNode(this.RiaSession, e);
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
                    this.Instance.Target = null;
                }
                else
                {
                    if (this.Instance.Target == null || this.Instance.Target.Equals(value.Instance) == false)
                    {
                        this.Instance.Target = value.Instance;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs every registered validator in registration order and concatenates their results.
        /// Handlers "A" then "B" give "A" + Environment.NewLine + "B". A first handler returning ""
        /// and a second returning "B" give "B", because no separator is added while the message is
        /// still empty. With no validators the result is the empty string.
        /// </summary>
        public override String Validate()
        {
            if (ValidationMethod != null)
            {
                var message = string.Empty;
                // The invocation list is walked one delegate at a time because invoking a
                // multicast Func directly would return only the last handler's result.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityControlLink, string>>())
                {
                    // The messages are joined with a line break between them.
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validationMethod(this.RiaSession, this);
                }
                return message;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The getter returns the current chain, or null when no validator is registered; only the
        /// Add and Remove methods assign it.
        /// </summary>
        public static Func<RiaSession, ActivityControlLink, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The private setters store the new chain with Interlocked.Exchange, so the reference
            // swap itself is atomic.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Passes the changed property's name to every registered update callback, in registration
        /// order.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// This is the chain used by both EntityUpdated and InvokeUpdatedMethods.
        /// </summary>
        public static Action<RiaSession, ActivityControlLink, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Runs every registered delete callback with this session and wrapper; nothing happens
        /// when none is registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, ActivityControlLink> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Delegate.Combine appends the handler, and combining with a null chain yields just the
        /// new handler. Adding the same handler twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ActivityControlLink, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ActivityControlLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, ActivityControlLink, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence. Removing the only handler leaves
            // null, after which Validate returns the empty string.
            ValidationMethod = (Func<RiaSession, ActivityControlLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, ActivityControlLink, string> updatedMethod)
        {
            // The update chain is extended the same way as the validation chain.
            UpdatedMethod = (Action<RiaSession, ActivityControlLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ActivityControlLink, string> updatedMethod)
        {
            // Removing an unregistered handler leaves the chain unchanged.
            UpdatedMethod = (Action<RiaSession, ActivityControlLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs every registered save callback with this session and wrapper.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, ActivityControlLink> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, ActivityControlLink> savedMethod)
        {
            // Save callbacks are chained with Delegate.Combine like the others and apply to all
            // links.
            SavedMethod = (Action<RiaSession, ActivityControlLink>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ActivityControlLink> savedMethod)
        {
            // This removes the last matching occurrence of the save callback.
            SavedMethod = (Action<RiaSession, ActivityControlLink>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, ActivityControlLink> deletedMethod)
        {
            // Delete callbacks are chained with Delegate.Combine and run from EntityDeleted.
            DeletedMethod = (Action<RiaSession, ActivityControlLink>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ActivityControlLink> deletedMethod)
        {
            // This removes the last matching occurrence of the delete callback.
            DeletedMethod = (Action<RiaSession, ActivityControlLink>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Holds the callbacks run from EntityLifecycleUpdated; they receive no property name.
        /// </summary>
        public static Action<RiaSession, ActivityControlLink> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityControlLink> entityLifecycleUpdatedMethod)
        {
            // Lifecycle callbacks are chained like the others and shared by all instances.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityControlLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityControlLink> entityLifecycleUpdatedMethod)
        {
            // This removes the last matching occurrence of the lifecycle callback.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityControlLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs every registered lifecycle callback with this session and wrapper, or does nothing
        /// when none is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Calls the same UpdatedMethod chain with the same arguments as EntityUpdated, so a
        /// handler registered once runs on either path.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }
    }
}

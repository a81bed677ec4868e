/*
 * Wraps one diagram edge entity as a typed connector link for block diagrams, keeping the edge in
 * Instance together with the session it belongs to. Plain properties pass straight through to the
 * edge. The relationship, owner, source and target properties build a fresh wrapper on each read,
 * and only when the linked entity's SubtypeName equals that wrapper's full type name; on set they
 * write the wrapped entity back. Validation, update, delete, save and lifecycle events go to
 * static delegates that callers add to or remove from, so one registration serves every instance
 * in every session. Each handler receives the session and the wrapper that raised the event.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.ObjectModel;
using System.Threading;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// Holds a single IAbstractDiagramEdge in Instance. The transient, persistent and deleted flags
    /// below read that edge directly, with no null check.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
    public class ConnectorRelationshipLink : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Backing fields for the static handler properties further down. Because they are static,
        /// a handler registered once runs for every ConnectorRelationshipLink in every session, and
        /// the session is passed to it on each call.
        /// </summary>
        private static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink, string> _validationMethod;
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink, string> _updatedMethod;
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> _deletedMethod;
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> _savedMethod;
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Only the constructors set this. Id and Version guard against null, but Name, StereoType,
        /// AllProperties and the lifecycle flags dereference it directly and would throw
        /// NullReferenceException if it were null.
        /// </summary>
        public IAbstractDiagramEdge Instance { get; private set; }

        public override object GetInstance() { return Instance; }

        public override bool IsEntityTransient => Instance.IsEntityTransient;

        public override bool IsEntityPersistent => Instance.IsEntityPersistent;

        public override bool IsEntityDeleted => Instance.IsEntityDeleted;

        /// <summary>
        /// Wraps an existing edge. A null session or instance throws ArgumentNullException before
        /// any state is assigned.
        /// </summary>
        public ConnectorRelationshipLink(Ixtevo.RiaFramework.RiaServices.RiaSession session, IAbstractDiagramEdge instance)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));

            RiaSession = session;
            // Stores what EntityService.UnproxyEntity returns, not the argument itself, so
            // Instance may be a different object from the one passed in. The setters' Equals
            // checks later compare against this stored object.
            Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }

        /// <summary>
        /// Creates a wrapper around a brand-new edge that is bound to the given session.
        /// </summary>
        public ConnectorRelationshipLink(Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));

            RiaSession = session;
            Instance = new IAbstractDiagramEdge();
            // The getters in this class recognise linked entities only by comparing SubtypeName
            // with a wrapper class's full name. This string follows the same convention, so it
            // must match this class's full name for edges created here to be recognised the same
            // way.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink";
        }

        /// <summary>
        /// Set once in a constructor. It is handed to every wrapper the getters build and to every
        /// static handler.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Falls back to 0 when no edge is wrapped, instead of throwing; Version below
                // follows the same rule.
                return (Instance != null) ? Instance.Id : 0;
            }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return (Instance != null) ? Instance.Version : 0;
            }
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            // Reads and writes the edge's Name directly, with no null guard, so the edge is the
            // only place the value is kept.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// The collection is read-only, so callers change its membership only through
        /// AddItemToAllProperties and RemoveItemFromAllProperties, which forward to the edge.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
        public virtual ConnectorRelationship ConnectorRelationship
        {
            get
            {
                if (Instance == null)
                    return null;

                // Reads the semantic element as an IDomainDependency and accepts it only when its
                // SubtypeName is the ConnectorRelationship full name. A null result or any other
                // subtype makes this getter return null.
                IDomainDependency entity = Instance.GetSemanticElementAs<IDomainDependency>();
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")
                {
                    // A new wrapper is built on every read, so two reads give distinct objects.
                    // Compare their Instance or Id rather than the wrappers themselves.
                    return new ConnectorRelationship(RiaSession, entity);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                // Null clears the semantic element. Otherwise the entity is assigned only when it
                // differs by Equals, so setting the same relationship again leaves SemanticElement
                // untouched.
                if (value == null)
                {
                    Instance.SemanticElement = null;
                }
                else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
                {
                    Instance.SemanticElement = value.Instance;
                }
            }
        }

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
        public virtual InternalBlockDiagram InternalBlockDiagram
        {
            get
            {
                if (Instance == null)
                    return null;

                // The owner is read as the edge's parent diagram. It counts only when its
                // SubtypeName is the InternalBlockDiagram full name; a parent of any other subtype
                // gives null.
                IAbstractDiagram entity = Instance.GetParentAs<IAbstractDiagram>();
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                {
                    return new InternalBlockDiagram(RiaSession, entity);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                // Null clears Parent. A different diagram replaces it, and the same diagram by
                // Equals causes no write.
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                {
                    Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// The Source properties are typed views of one Source slot. Each getter returns a wrapper
        /// only when the source node's SubtypeName equals its own class name. So for a given
        /// source, at most one of SourceFlowPortNode, SourceFlowPortPartNode,
        /// SourceStandardPortNode, SourceStandardPortPartNode, SourcePartNode and
        /// SourceReferenceNode is non-null, and any of their setters replaces what another one set.
        /// </summary>
        public virtual FlowPortNode SourceFlowPortNode
        {
            get
            {
                IDiagramElement entity = Instance?.Source;
                if (entity == null)
                    return null;
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                // When Source is not already an IAbstractDiagramNode object, the node is fetched
                // by the source's Id through EntityService.QueryEntity in this wrapper's session,
                // so the read can cost a query.
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                // For example, a source whose SubtypeName is the PartNode full name gives null
                // here, while SourcePartNode returns a PartNode for it.
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode")
                {
                    return new FlowPortNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                // The setter does no subtype check; the wrapped entity of the given FlowPortNode
                // is stored as Source, and null clears it.
                if (value == null)
                {
                    Instance.Source = null;
                }
                else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
                {
                    Instance.Source = value.Instance;
                }
            }
        }

        public virtual FlowPortPartNode SourceFlowPortPartNode
        {
            get
            {
                IDiagramElement entity = Instance?.Source;
                if (entity == null)
                    return null;
                // Same resolution as SourceFlowPortNode: the source is used directly if it is
                // already a node, and is otherwise queried by Id.
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                // Accepts only the FlowPortPartNode subtype; a source of any other subtype gives
                // null.
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode")
                {
                    return new FlowPortPartNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Source = null;
                }
                else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
                {
                    Instance.Source = value.Instance;
                }
            }
        }

        public virtual StandardPortNode SourceStandardPortNode
        {
            get
            {
                IDiagramElement entity = Instance?.Source;
                if (entity == null)
                    return null;
                // Same two-step lookup: first a cast, then a query by Id in this session.
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                // Only the StandardPortNode subtype produces a wrapper here.
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode")
                {
                    return new StandardPortNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Source = null;
                }
                else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
                {
                    Instance.Source = value.Instance;
                }
            }
        }

        public virtual StandardPortPartNode SourceStandardPortPartNode
        {
            get
            {
                IDiagramElement entity = Instance?.Source;
                if (entity == null)
                    return null;
                // Same lookup as the other Source getters; only the subtype string differs.
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                // Only the StandardPortPartNode subtype matches here.
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode")
                {
                    return new StandardPortPartNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Source = null;
                }
                else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
                {
                    Instance.Source = value.Instance;
                }
            }
        }

        public virtual PartNode SourcePartNode
        {
            get
            {
                IDiagramElement entity = Instance?.Source;
                if (entity == null)
                    return null;
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                // Only the PartNode subtype matches here. Setting this property overwrites any
                // port node previously set as the source.
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
                {
                    return new PartNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Source = null;
                }
                else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
                {
                    Instance.Source = value.Instance;
                }
            }
        }

        /// <summary>
        /// The Target properties mirror the Source ones on the Target slot. Each accepts only its
        /// own subtype, so for a given target at most one of them is non-null, and each setter
        /// replaces the shared Target.
        /// </summary>
        public virtual FlowPortNode TargetFlowPortNode
        {
            get
            {
                IDiagramElement entity = Instance?.Target;
                if (entity == null)
                    return null;
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                // A target that is not already a node object is queried by its Id in this
                // wrapper's session.
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode")
                {
                    return new FlowPortNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                // Null clears Target. Otherwise the node is assigned only when it differs by
                // Equals.
                if (value == null)
                {
                    Instance.Target = null;
                }
                else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
                {
                    Instance.Target = value.Instance;
                }
            }
        }

        public virtual FlowPortPartNode TargetFlowPortPartNode
        {
            get
            {
                IDiagramElement entity = Instance?.Target;
                if (entity == null)
                    return null;
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                // Same lookup as TargetFlowPortNode: a cast first, then a query by Id.
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                // Only the FlowPortPartNode subtype matches here.
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode")
                {
                    return new FlowPortPartNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Target = null;
                }
                else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
                {
                    Instance.Target = value.Instance;
                }
            }
        }

        public virtual StandardPortNode TargetStandardPortNode
        {
            get
            {
                IDiagramElement entity = Instance?.Target;
                if (entity == null)
                    return null;
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                // Same two-step resolution of the target node.
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                // Only the StandardPortNode subtype produces a wrapper here.
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode")
                {
                    return new StandardPortNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Target = null;
                }
                else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
                {
                    Instance.Target = value.Instance;
                }
            }
        }

        public virtual StandardPortPartNode TargetStandardPortPartNode
        {
            get
            {
                IDiagramElement entity = Instance?.Target;
                if (entity == null)
                    return null;
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                // Only the StandardPortPartNode subtype matches here.
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode")
                {
                    return new StandardPortPartNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Target = null;
                }
                else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
                {
                    Instance.Target = value.Instance;
                }
            }
        }

        public virtual PartNode TargetPartNode
        {
            get
            {
                IDiagramElement entity = Instance?.Target;
                if (entity == null)
                    return null;
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                // Only the PartNode subtype matches here. Setting this property replaces whatever
                // port node was the target.
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
                {
                    return new PartNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Target = null;
                }
                else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
                {
                    Instance.Target = value.Instance;
                }
            }
        }

        /// <summary>
        /// This is a view of the same Source slot as the port and part properties, matching only
        /// the ReferenceNode subtype. Assigning it replaces any other source.
        /// </summary>
        public virtual ReferenceNode SourceReferenceNode
        {
            get
            {
                IDiagramElement entity = Instance?.Source;
                if (entity == null)
                    return null;
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                // The source node is queried by Id when Source is not already a node object.
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
                {
                    return new ReferenceNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Source = null;
                }
                else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
                {
                    Instance.Source = value.Instance;
                }
            }
        }

        /// <summary>
        /// This is a view of the shared Target slot that matches only the ReferenceNode subtype.
        /// Assigning it replaces any other target.
        /// </summary>
        public virtual ReferenceNode TargetReferenceNode
        {
            get
            {
                IDiagramElement entity = Instance?.Target;
                if (entity == null)
                    return null;
                IAbstractDiagramNode diagramNode = entity as IAbstractDiagramNode;
                // The target node is queried by Id when Target is not already a node object.
                if (diagramNode == null)
                    diagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
                if (diagramNode != null && diagramNode.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
                {
                    return new ReferenceNode(RiaSession, diagramNode);
                }
                return null;
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Target = null;
                }
                else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
                {
                    Instance.Target = value.Instance;
                }
            }
        }

        #region Validation Method Handler

        /// <summary>
        /// Calls each validation handler separately through GetInvocationList, because invoking a
        /// multicast Func directly would return only the last handler's string. The results are
        /// joined with Environment.NewLine.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var validate = "";
                foreach (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink, string> h in ValidationMethod.GetInvocationList())
                {
                    // The separator is added only once the text so far is non-empty, and a null
                    // result adds nothing. For example, handlers returning "", "A", "" and "B"
                    // give "" then "A" then "A" plus a newline, and finally "A", two newlines,
                    // then "B". Empty results before the first text vanish, but later ones leave
                    // blank lines.
                    validate += (string.IsNullOrEmpty(validate) ? "" : Environment.NewLine) + h(RiaSession, this);
                }
                return validate;
            }
            // With no handler registered, validation yields an empty string.
            return string.Empty;
        }

        public static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter swaps the delegate with Interlocked.Exchange. The Add and Remove methods
            // build the combined delegate with += and -= through this property.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        #endregion

        #region Entity Updated Method Handler

        /// <summary>
        /// Passes the changed property's name to every registered update handler; with none
        /// registered it does nothing. In a multicast delegate, an exception thrown by one handler
        /// stops the handlers after it.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
        #endregion

        #region Entity Deleted Method Handler

        /// <summary>
        /// Runs the delete handlers with this wrapper, which still holds the edge being deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        #endregion

        /// <summary>
        /// Adding the same delegate twice makes it run twice per event.
        /// </summary>
        public static void AddValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink, string> validationMethod)
        {
            // -= removes the last occurrence of the delegate, and removing one that is not
            // registered changes nothing. Removing the only handler leaves ValidationMethod null,
            // so Validate returns string.Empty.
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// The update handlers added here serve both EntityUpdated and InvokeUpdatedMethods.
        /// </summary>
        public static void AddUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        #region Entity Save Method Handlers

        /// <summary>
        /// Runs the save handlers in the order they were added; with none registered it does
        /// nothing.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }
        #endregion

        /// <summary>
        /// Registration is static, so handlers added here fire for saves in every session until
        /// they are removed.
        /// </summary>
        public static void AddSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Same combine rules as the other Add methods: duplicates run twice, and removal takes out
        /// the last occurrence.
        /// </summary>
        public static void AddDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        #region Entity LifeCycle Updated Method Handlers

        /// <summary>
        /// Holds the lifecycle handlers, which receive only the session and the wrapper and no
        /// property name.
        /// </summary>
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, ConnectorRelationshipLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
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
        #endregion

        /// <summary>
        /// Raises the same update handlers as EntityUpdated, using a null-conditional call so the
        /// delegate field is read only once.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}

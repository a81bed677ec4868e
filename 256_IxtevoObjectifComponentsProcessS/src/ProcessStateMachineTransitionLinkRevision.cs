using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions
{
    /// <summary>
    ///Represents a transition between two nodes in a process state machine,
    ///where the link originates from one node and points to another node within the state machine.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ProcessStateMachineEntityWrappers.ProcessStateMachineTransitionLink))]
    public class ProcessStateMachineTransitionLinkRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Ria Session
        /// </summary>
        protected  RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Instance of contained entity in this wrapper.
        /// </summary>
        public IAbstractDiagramEdgeRevision Instance { get; private set; }
        
        #region Wrapper property section
        #region Wrapper property: Id
        /// <summary>
        /// Id of contained instance
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance != null ? Instance.Id : 0;
        #endregion Wrapper property: Id

#region Wrapper property: Version
        /// <summary>
        /// Version information of contained instance
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version => Instance != null ? Instance.Version : 0;
#endregion Wrapper property: Version

#region Object methods: GetInstance
        /// <summary>
        /// Gets the instance of this wrapper.
        /// </summary>
        /// <returns></returns>
        public override object GetInstance()
        {
            return Instance;
        }
#endregion Object methods


        /// <summary>
        /// The name of the node
        /// </summary>
        [DomainElementInstanceProperty]
        public  string Name => Instance.Name;

        /// <summary>
        /// Stereotype of the reflected element.
        /// </summary>
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        /// <summary>
        /// Properties of this node.
        /// </summary>
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="session">Related ria session.</param>
        /// <param name="instance">Related repository instance.</param>
        public ProcessStateMachineTransitionLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            // Both arguments are required; every navigation property below passes RiaSession to
            // the entity service and reads Instance, so neither may be null after construction.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// Transition type the link stands for.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), nameof(IDiagramElementRevision.SemanticElement))]
        public virtual ITransitionTypeRevision TransitionType
        {
            get
            {
                // A link with no semantic element has no transition type, so this returns null
                // rather than querying.
                IElementRevision semanticElement = Instance?.SemanticElement;
                if (semanticElement == null)
                {
                    return null;
                }
                // The element is used directly when it already has the transition type; otherwise
                // it is looked up by id at its own context revision point, so the result stays in
                // the same revision.
                return semanticElement as ITransitionTypeRevision
                       ?? EntityService.QueryEntity<ITransitionTypeRevision>(RiaSession, semanticElement.Id, semanticElement.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// State machine diagram that owns the link.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappersRevisions.ProcessStateMachineDiagramRevision")]
        public virtual ProcessStateMachineDiagramRevision StateMachineDiagram
        {
            get
            {
                // A link with no parent has no owning diagram, so null is returned.
                IElementRevision parent = Instance?.Parent;
                if (parent == null)
                {
                    return null;
                }
                // The parent is taken as a diagram revision when it already is one; otherwise it
                // is queried by id and context revision point.
                IAbstractDiagramRevision diagram = parent as IAbstractDiagramRevision
                                                   ?? EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
                // Only a diagram whose subtype name matches the process state machine diagram is
                // wrapped; a diagram of any other subtype gives null, as does a failed query.
                if (diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagram")
                    return new ProcessStateMachineDiagramRevision(RiaSession, diagram);

                return null;
            }
        }

        /// <summary>
        /// State node the link starts at.
        /// </summary>
        public virtual ProcessStateMachineStateNodeRevision SourceStateNode
        {
            get
            {
                // The source is resolved as a state node; if it is an any-state node or another
                // subtype, this returns null, and SourceAnyStateNode holds the result instead.
                IAbstractDiagramNodeRevision node = ResolveNode(Instance?.Source, "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode");
                return node != null ? new ProcessStateMachineStateNodeRevision(RiaSession, node) : null;
            }
        }

        /// <summary>
        /// Final node the link points to.
        /// </summary>
        public virtual ProcessStateMachineFinalNodeRevision TargetFinalNode
        {
            get
            {
                // TargetFinalNode and TargetStateNode read the same end, so for any one link at
                // most one of them is non-null, based on the target's subtype name.
                IAbstractDiagramNodeRevision node = ResolveNode(Instance?.Target, "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineFinalNode");
                return node != null ? new ProcessStateMachineFinalNodeRevision(RiaSession, node) : null;
            }
        }

        /// <summary>
        /// State node the link points to.
        /// </summary>
        public virtual ProcessStateMachineStateNodeRevision TargetStateNode
        {
            get
            {
                IAbstractDiagramNodeRevision node = ResolveNode(Instance?.Target, "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineStateNode");
                return node != null ? new ProcessStateMachineStateNodeRevision(RiaSession, node) : null;
            }
        }

        /// <summary>
        /// Any-state node the link starts at.
        /// </summary>
        public virtual ProcessStateMachineAnyStateNodeRevision SourceAnyStateNode
        {
            get
            {
                IAbstractDiagramNodeRevision node = ResolveNode(Instance?.Source, "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineAnyStateNode");
                return node != null ? new ProcessStateMachineAnyStateNodeRevision(RiaSession, node) : null;
            }
        }

        /// <summary>
        /// Resolves the given diagram element as a node revision of the given subtype.
        /// </summary>
        /// <param name="element">Diagram element at one end of the link.</param>
        /// <param name="subtypeName">Expected subtype name of the node.</param>
        /// <returns>The node revision, or null if it does not exist or has another subtype.</returns>
        private IAbstractDiagramNodeRevision ResolveNode(IDiagramElementRevision element, string subtypeName)
        {
            // A missing end yields null without a query, which the node properties pass on as a
            // null wrapper.
            if (element == null)
            {
                return null;
            }
            // The element is used as a node when it already is one; otherwise it is looked up by
            // id at its context revision point.
            IAbstractDiagramNodeRevision node = element as IAbstractDiagramNodeRevision
                                                ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            // The subtype name must match exactly (ordinal string equality); a node of another
            // subtype counts as absent.
            if (node != null && node.SubtypeName == subtypeName)
                return node;

            return null;
        }
    }
}

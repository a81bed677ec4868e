/*
 * Wraps a diagram edge revision so it can be read as an activity control link. Id, version, name,
 * stereotype and properties pass straight through to the wrapped edge. The semantic flow, the
 * owning diagram and the source and target nodes are resolved on each read. Each of these uses the
 * referenced element directly when it already has the wanted type, and otherwise queries it
 * through the entity service by id and context revision point, using the session given to the
 * constructor. Diagram and node results are then matched against an exact subtype name, so each
 * typed property returns a new wrapper on a match and null otherwise. Nothing is cached, so every
 * read repeats the lookup.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ActivityControlLink))]
    public class ActivityControlLinkRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The session is used only for entity queries and for the wrappers created for related
        /// elements.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramEdgeRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Yields 0 instead of throwing when no instance is set, and Version follows the
                // same rule.
                if ((object)this.Instance != null)
                    return Instance.Id;
                return 0;
            }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if ((object)this.Instance != null)
                    return Instance.Version;
                return 0;
            }
        }

        public override object GetInstance()
        {
            return this.Instance;
        }

        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        public ActivityControlLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            // Both arguments are required, and a null session or instance throws before either
            // property is set.
            if (session == null)
                throw new ArgumentNullException("session");

            if ((object)instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;
        }

        [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual ModelActivityFlowRevision ActivityFlow
        {
            get
            {
                // The edge is read as an IDiagramElementRevision to reach its semantic element. If
                // that element is already a ModelActivityFlowRevision it is returned as is,
                // otherwise the flow is queried with the same id at the element's own context
                // revision point.
                var revision = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
                if ((object)revision == null)
                    return null;

                if (revision is ModelActivityFlowRevision rev1)
                    return rev1;

                return EntityService.QueryEntity<ModelActivityFlowRevision>(this.RiaSession, revision.Id, revision.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
        public virtual ActivityDiagramRevision ActivityDiagram
        {
            get
            {
                var revision = ((IDiagramElementRevision)this.Instance)?.Parent;
                if ((object)revision == null)
                    return null;

                // The parent is used directly when it already is a diagram revision, and otherwise
                // a diagram is queried by the parent's id and context revision point.
                var diagram = revision is IAbstractDiagramRevision diagramRevision ? diagramRevision : EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, revision.Id, revision.ContextRevisionPointId);

                // Only a diagram whose subtype name equals the ActivityDiagram wrapper name
                // exactly is wrapped. Any other diagram kind, or a query that finds nothing, gives
                // null.
                if ((object)diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                    return new ActivityDiagramRevision(this.RiaSession, diagram);

                return null;
            }
        }

        /// <summary>
        /// The source properties all resolve the same source node and differ only in the subtype
        /// string they accept. Because a node has one subtype name, at most one of them is non-null
        /// for a given link. Sources offer an initial node but no final node.
        /// </summary>
        public virtual ActivityActionNodeRevision SourceActionNode => this.ResolveNode(this.Instance?.Source) is IAbstractDiagramNodeRevision node && node.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode" ? new ActivityActionNodeRevision(this.RiaSession, node) : null;

        public virtual ActivityForkJoinNodeRevision SourceForkJoinNode => this.ResolveNode(this.Instance?.Source) is IAbstractDiagramNodeRevision node && node.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode" ? new ActivityForkJoinNodeRevision(this.RiaSession, node) : null;

        public virtual ActivityDecisionNodeRevision SourceDecisionNode => this.ResolveNode(this.Instance?.Source) is IAbstractDiagramNodeRevision node && node.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode" ? new ActivityDecisionNodeRevision(this.RiaSession, node) : null;

        public virtual ActivityInitialNodeRevision SourceInitialNode => this.ResolveNode(this.Instance?.Source) is IAbstractDiagramNodeRevision node && node.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode" ? new ActivityInitialNodeRevision(this.RiaSession, node) : null;

        /// <summary>
        /// The target properties mirror the source ones, but they offer final and flow-final nodes
        /// instead of an initial node.
        /// </summary>
        public virtual ActivityActionNodeRevision TargetActionNode => this.ResolveNode(this.Instance?.Target) is IAbstractDiagramNodeRevision node && node.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode" ? new ActivityActionNodeRevision(this.RiaSession, node) : null;

        public virtual ActivityForkJoinNodeRevision TargetForkJoinNode => this.ResolveNode(this.Instance?.Target) is IAbstractDiagramNodeRevision node && node.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode" ? new ActivityForkJoinNodeRevision(this.RiaSession, node) : null;

        public virtual ActivityDecisionNodeRevision TargetDecisionNode => this.ResolveNode(this.Instance?.Target) is IAbstractDiagramNodeRevision node && node.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode" ? new ActivityDecisionNodeRevision(this.RiaSession, node) : null;

        public virtual ActivityFinalNodeRevision TargetFinalNode => this.ResolveNode(this.Instance?.Target) is IAbstractDiagramNodeRevision node && node.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode" ? new ActivityFinalNodeRevision(this.RiaSession, node) : null;

        public virtual ActivityFlowFinalNodeRevision TargetFlowFinalNode => this.ResolveNode(this.Instance?.Target) is IAbstractDiagramNodeRevision node && node.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode" ? new ActivityFlowFinalNodeRevision(this.RiaSession, node) : null;

        /// <summary>
        /// Gives null for a null element and returns the element itself when it already is a node
        /// revision. Otherwise it returns whatever the entity service finds for the element's id at
        /// its context revision point, and the callers still check the result's type and subtype.
        /// </summary>
        private IAbstractDiagramNodeRevision ResolveNode(IDiagramElementRevision element)
        {
            if ((object)element == null)
                return null;

            if (element is IAbstractDiagramNodeRevision node)
                return node;

            return EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
        }
    }
}

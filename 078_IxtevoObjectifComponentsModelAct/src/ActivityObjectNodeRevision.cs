/*
 * Presents a revision of an abstract diagram node as an activity object node, passing identity,
 * name, stereotype and properties through from the wrapped instance. The navigation getters
 * resolve related revisions: a related object that already has the wanted type is used as is, and
 * otherwise it is queried through EntityService with the stored session, its Id and its
 * ContextRevisionPointId. Lane references and edges are filtered by SubtypeName, and each match is
 * wrapped in a new revision object that shares the same session. The constructor rejects a null
 * session or instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ActivityObjectNode))]
    public class ActivityObjectNodeRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept so the navigation getters can query entities and build child wrappers in the same
        /// session that created this wrapper.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramNodeRevision Instance { get; private set; }

        /// <summary>
        /// Returns 0 when Instance is null. Name, StereoType and AllProperties below dereference
        /// Instance directly instead.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id => (Instance != null ? Instance.Id : 0);

        [DomainElementInstanceProperty]
        public Int64 Version => (Instance != null ? Instance.Version : 0);

        /// <summary>
        /// Returns the wrapped node revision, not this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name => Instance.Name;

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

        public ActivityObjectNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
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

        [Subsets(typeof(IDiagramElementRevision), nameof(IDiagramElementRevision.SemanticElement))]
        public virtual ModelActivityElementRevision ActivityElement
        {
            get
            {
                // The 'as' cast gives null when the instance is not an IDiagramElementRevision, so
                // the getter returns null then as well as when no semantic element is set.
                var subset = (Instance as IDiagramElementRevision)?.SemanticElement;
                if (subset == null)
                {
                    return null;
                }
                             // A reference that is not yet a ModelActivityElementRevision is
                             // re-queried by Id and ContextRevisionPointId, so the result stays at
                             // the same revision point as the reference.
                             if (subset is ModelActivityElementRevision loaded)
                {
                    return loaded;
                }
                return EntityService.QueryEntity<ModelActivityElementRevision>(RiaSession, subset.Id, subset.ContextRevisionPointId);
            }
        }
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.Owner), "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
        public virtual ActivityDiagramRevision ActivityDiagram
        {
            get
            {
                var subset = (Instance as IDiagramElementRevision)?.Parent;
                if (subset == null)
                {
                    return null;
                }
                // The parent may already be a diagram revision; otherwise it is fetched as one
                // using its Id and revision point.
                IAbstractDiagramRevision diagram = subset as IAbstractDiagramRevision;
                if (diagram == null)
                {
                    diagram = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, subset.Id, subset.ContextRevisionPointId);
                }
                // Only a diagram whose SubtypeName names ActivityDiagram is wrapped. Any other
                // diagram kind, or a query that returns null, gives null. Each read builds a new
                // wrapper, so two reads are never the same object.
                if (diagram != null && diagram.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
                {
                    return new ActivityDiagramRevision(RiaSession, diagram);
                }

                return null;
            }
        }
        public virtual IList<ActivityLaneNodeReferenceRevision> ActivityLaneReferences
        {
            get
            {
                // Gives an empty list, never null, when there is nothing to return. Each call
                // builds a new list, so callers' changes do not affect the node.
                IList<ActivityLaneNodeReferenceRevision> list = new List<ActivityLaneNodeReferenceRevision>();
                if (Instance == null)
                {
                    return list;
                }
                // OfType drops entries that do not implement the lane-reference interface, and the
                // SubtypeName test keeps only activity lane references.
                foreach (IAbstractDiagramLaneNodeReferenceRevision subset in Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().Where((IAbstractDiagramLaneNodeReferenceRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"))
                {
                    list.Add(new ActivityLaneNodeReferenceRevision(RiaSession, subset));
                }
                return list;
            }
        }

        public virtual IList<ActivityObjectLinkRevision> OutgoingControlLinks
        {
            get
            {
                IList<ActivityObjectLinkRevision> list = new List<ActivityObjectLinkRevision>();
                if (Instance == null)
                {
                    return list;
                }
                // Only outgoing simple edges whose subtype is ActivityObjectLink are kept. Other
                // edge kinds are ignored.
                foreach (IAbstractDiagramEdgeRevision subset in Instance.OutgoingSimpleEdges.Where((IAbstractDiagramEdgeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink"))
                {
                    list.Add(new ActivityObjectLinkRevision(RiaSession, subset));
                }
                return list;
            }
        }
        public virtual IList<ActivityObjectLinkRevision> IncomingControlLinks
        {
            get
            {
                IList<ActivityObjectLinkRevision> list = new List<ActivityObjectLinkRevision>();
                if (Instance == null)
                {
                    return list;
                }
                // Mirrors OutgoingControlLinks, reading IncomingSimpleEdges with the same
                // ActivityObjectLink subtype test.
                foreach (IAbstractDiagramEdgeRevision subset in Instance.IncomingSimpleEdges.Where((IAbstractDiagramEdgeRevision p) => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink"))
                {
                    list.Add(new ActivityObjectLinkRevision(RiaSession, subset));
                }
                return list;
            }
        }
    }
}

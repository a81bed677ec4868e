/*
 * Wraps one diagram node revision, together with the session it came from, as a flow-port-part
 * node view. Scalar members pass straight through to the wrapped revision. Navigation members
 * follow its SemanticElement, Parent and edge collections and rewrap what they find as other
 * revision wrappers. Each navigation getter first tries a direct cast, falls back to a session
 * query by Id and ContextRevisionPointId, and keeps the result only when its SubtypeName equals
 * one exact type name. Nothing is cached, so every read recomputes the result and builds new
 * wrapper objects.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(FlowPortPartNode))]
    public class FlowPortPartNodeRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Set once in the constructor, then passed to every wrapper this class creates and used
        /// for the fallback entity queries.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set once in the constructor, which rejects null, so after construction it always holds a
        /// revision.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance { get; private set; }

        /// <summary>
        /// Yields 0 when Instance is null, although the constructor already rules that case out.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Id
        { get { return (Instance != null)? Instance.Id :0; } }

        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Version
        { get { return (Instance != null)? Instance.Version :0; } }

        /// <summary>
        /// Hands the wrapped revision to the base class contract as a plain object.
        /// </summary>
        public override object GetInstance()
        {return Instance;}

        /// <summary>
        /// Name, StereoType and AllProperties read Instance with no null check and rely on the
        /// constructor having rejected a null instance.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public string Name
        { get {return Instance.Name;} }

        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        { get {return Instance.StereoType;} }

        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        { get {return Instance.AllProperties;} }

        /// <summary>
        /// Both arguments are required: the session feeds every navigation member and the instance
        /// backs every other member.
        /// </summary>
        public FlowPortPartNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;
            Instance = instance;
        }
        [SubsetsAttribute(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartRevision")]
        public virtual FlowPortPartRevision FlowPortPart
        {
            get
            {
                // The semantic element may not already be a full domain element revision, so it is
                // first checked by cast and otherwise looked up.
                var node = Instance?.SemanticElement;
                if (node == null) return null;

                // Trying the cast first means no query is issued when the object already has the
                // needed interface.
                var elementRevision = node as IDomainElementRevision;
                if (elementRevision == null)
                    elementRevision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, node.Id, node.ContextRevisionPointId);

                // The string comparison is exact and case-sensitive. A semantic element of any
                // other subtype, or a null query result, gives null rather than a wrapper of the
                // wrong kind.
                if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart")
                    return new FlowPortPartRevision(RiaSession, elementRevision);
                return null;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PartNodeRevision")]
        public virtual PartNodeRevision PartNode
        {
            get
            {
                // PartNode and ReferenceNode both read this same Parent and differ only in the
                // subtype name they accept, so for a given node at most one of them returns
                // non-null.
                var node = Instance?.Parent;
                if (node == null) return null;

                var elementRevision = node as IAbstractDiagramNodeRevision;
                if (elementRevision == null)
                    elementRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, node.Id, node.ContextRevisionPointId);

                // For example, a parent whose SubtypeName is the PartNode type name yields a
                // PartNodeRevision here, while ReferenceNode returns null for that parent.
                if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
                    return new PartNodeRevision(RiaSession, elementRevision);
                return null;
            }
        }

        public virtual System.Collections.Generic.IList<ConnectorRelationshipLinkRevision> OutgoingConnectorRelationshipLinks
        {
            get
            {
                // A new list is built on each read, so changes a caller makes to it do not reach
                // the wrapped revision, and repeated reads give distinct wrapper objects.
                IList<ConnectorRelationshipLinkRevision> list = new List<ConnectorRelationshipLinkRevision>();
                if (Instance == null) return list;
                // Only outgoing edges whose SubtypeName equals the connector link name are
                // wrapped; for example, with three outgoing edges of which one is a connector
                // link, the list holds one item.
                foreach (IAbstractDiagramEdgeRevision item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
                    list.Add(new ConnectorRelationshipLinkRevision(RiaSession, item));
                return list;
            }
        }
        public virtual System.Collections.Generic.IList<ConnectorRelationshipLinkRevision> IncomingConnectorRelationshipLinks
        {
            get
            {
                IList<ConnectorRelationshipLinkRevision> list = new List<ConnectorRelationshipLinkRevision>();
                if (Instance == null) return list;
                // Applies the same filter as the outgoing list, but to edges that end at this
                // node.
                foreach (IAbstractDiagramEdgeRevision item in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
                    list.Add(new ConnectorRelationshipLinkRevision(RiaSession, item));
                return list;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferenceNodeRevision")]
        public virtual ReferenceNodeRevision ReferenceNode
        {
            get
            {
                var node = Instance?.Parent;
                if (node == null) return null;

                var elementRevision = node as IAbstractDiagramNodeRevision;
                if (elementRevision == null)
                    elementRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, node.Id, node.ContextRevisionPointId);

                // A failed query or a parent of another subtype both fall through to null.
                if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
                    return new ReferenceNodeRevision(RiaSession, elementRevision);
                return null;
            }
        }
    }
}

/*
 * Wraps one diagram node revision and its session as a standard-port-part node view. The wrapper
 * exposes pass-through scalar members and navigation members that rewrap related revisions.
 * Single-valued navigation follows SemanticElement or Parent, casting when possible and otherwise
 * querying the session by Id and ContextRevisionPointId. A wrapper is returned only when the
 * SubtypeName equals one exact type name. List-valued navigation filters the node's outgoing or
 * incoming simple edges by SubtypeName and wraps each match. Every read recomputes from the
 * wrapped revision and builds new objects.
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
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(StandardPortPartNode))]
    public class StandardPortPartNodeRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Assigned only in the constructor. It is shared with every wrapper created here and used
        /// for the fallback lookups by Id and ContextRevisionPointId.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Never null after construction, because the constructor throws on a null instance.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance { get; private set; }

        /// <summary>
        /// The ternary gives 0 for a null Instance, a case the constructor prevents.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Id
        { get { return (Instance != null)? Instance.Id :0; } }

        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute()]
        public long Version
        { get { return (Instance != null)? Instance.Version :0; } }

        /// <summary>
        /// Returns the wrapped revision untyped, satisfying the base class contract.
        /// </summary>
        public override object GetInstance()
        {return Instance;}

        /// <summary>
        /// Name, StereoType and AllProperties dereference Instance directly, depending on the
        /// constructor's null check.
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
        /// Each argument is validated before anything is stored, so a half-initialised wrapper can
        /// never exist.
        /// </summary>
        public StandardPortPartNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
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

        [SubsetsAttribute(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartRevision")]
        public virtual StandardPortPartRevision StandardPortPart
        {
            get
            {
                // The semantic element may need resolving to a full domain element revision before
                // its SubtypeName can be compared.
                var node = Instance?.SemanticElement;
                if (node == null) return null;

                var elementRevision = node as IDomainElementRevision;
                // Only when the cast fails does the getter query the session, keyed by the
                // element's Id and ContextRevisionPointId.
                if (elementRevision == null)
                    elementRevision = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, node.Id, node.ContextRevisionPointId);

                // The SubtypeName must match the full StandardPortPart type name character for
                // character; anything else, including a null query result, returns null.
                if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")
                    return new StandardPortPartRevision(RiaSession, elementRevision);
                return null;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PartNodeRevision")]
        public virtual PartNodeRevision PartNode
        {
            get
            {
                // The owner is taken from Parent, the same object that ReferenceNode inspects. The
                // two getters accept different subtype names, so at most one can return a wrapper
                // for a given node.
                var node = Instance?.Parent;
                if (node == null) return null;

                var elementRevision = node as IAbstractDiagramNodeRevision;
                if (elementRevision == null)
                    elementRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, node.Id, node.ContextRevisionPointId);

                // For example, a parent whose SubtypeName is the PartNode type name gives a
                // PartNodeRevision, while ReferenceNode returns null for it.
                if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
                    return new PartNodeRevision(RiaSession, elementRevision);
                return null;
            }
        }

        public virtual System.Collections.Generic.IList<ConnectorRelationshipLinkRevision> OutgoingConnectorRelationshipLinks
        {
            get
            {
                // A fresh list is built on every read; edits to it do not change the wrapped
                // revision.
                IList<ConnectorRelationshipLinkRevision> list = new List<ConnectorRelationshipLinkRevision>();
                if (Instance == null) return list;
                // The three outgoing lists all draw from OutgoingSimpleEdges but accept different
                // subtype names, so no edge appears in more than one of them. For example,
                // outgoing edges of subtypes connector, realizes, realizes yield one connector
                // link, two realizes links and no uses links.
                foreach (IAbstractDiagramEdgeRevision item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
                    list.Add(new ConnectorRelationshipLinkRevision(RiaSession, item));
                return list;
            }
        }

        public virtual System.Collections.Generic.IList<StandardPortRealizesLinkRevision> StandardPortRealizesLinks
        {
            get
            {
                IList<StandardPortRealizesLinkRevision> list = new List<StandardPortRealizesLinkRevision>();
                if (Instance == null) return list;
                // Realizes links are taken from outgoing edges only; an incoming edge of this
                // subtype is not listed.
                foreach (IAbstractDiagramEdgeRevision item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
                    list.Add(new StandardPortRealizesLinkRevision(RiaSession, item));
                return list;
            }
        }

        public virtual System.Collections.Generic.IList<StandardPortUsesLinkRevision> StandardPortUsesLinks
        {
            get
            {
                IList<StandardPortUsesLinkRevision> list = new List<StandardPortUsesLinkRevision>();
                if (Instance == null) return list;
                // Uses links, like realizes links, are collected only from edges that start at
                // this node.
                foreach (IAbstractDiagramEdgeRevision item in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"))
                    list.Add(new StandardPortUsesLinkRevision(RiaSession, item));
                return list;
            }
        }

        public virtual System.Collections.Generic.IList<ConnectorRelationshipLinkRevision> IncomingConnectorRelationshipLink
        {
            get
            {
                IList<ConnectorRelationshipLinkRevision> list = new List<ConnectorRelationshipLinkRevision>();
                if (Instance == null) return list;
                // Mirrors the outgoing connector filter, applied to edges that end at this node.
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

                // A failed query and a parent of another subtype both end in null.
                if (elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
                    return new ReferenceNodeRevision(RiaSession, elementRevision);
                return null;
            }
        }
    }
}

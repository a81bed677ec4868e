/*
 * Wraps one diagram-node revision of subtype PortPartNode and exposes it through typed navigation
 * properties. The constructor fixes a session and a non-null node revision. Each navigation getter
 * reads one link of that revision: its semantic element, its parent, or its incoming or outgoing
 * edges. It checks the target's SubtypeName against an exact full type name and wraps a match in
 * the matching revision class with the same session. A linked element that is not already of the
 * needed revision interface is reloaded through EntityService by its Id and
 * ContextRevisionPointId. Results are worked out again on each read and are not cached.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PortPartNode))]
    public class PortPartNodeRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// This session is passed to every revision wrapper the navigation getters create, and it
        /// is used for the EntityService fallback queries.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only by the constructor, which rejects null, so members that read it without a null
        /// check do not meet null here.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            // Reports 0 when no instance is present; Version below follows the same rule.
            get { return Instance != null ? Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }
        /// <summary>
        /// Returns the wrapped node revision itself, typed as object.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
        }
        
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }
        

        public
        PortPartNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = instance;            
        }

        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortPartRevision")]
        public virtual PortPartRevision PortPart
        {
            // Resolves this node's semantic element and returns it as a PortPartRevision only when
            // its SubtypeName is exactly the full name of PortPart. Any other case gives null.
            get
            {
                IElementRevision ownerEl = null;

                if (Instance != null)
                {
                    ownerEl = Instance.SemanticElement;

                    if (ownerEl != null)
                    {
                        var owner = ownerEl as IDomainElementRevision;
                        
                        // The semantic element may be exposed only as IElementRevision.
                        // Re-querying by Id and ContextRevisionPointId loads the domain-element
                        // revision in the same revision context. If that query returns null, the
                        // getter ends by returning null.
                        if (owner == null)
                        {
                            owner = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, ownerEl.Id, ownerEl.ContextRevisionPointId);
                        }

                        if (owner != null && owner.SubtypeName == typeof(PortPart).FullName)
                        {
                            return new PortPartRevision(RiaSession, owner);
                        }
                    }
                }
                return null;
            }
        }
        
        [Subsets(typeof(IElementRevision), "Owner", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PartNodeRevision")]
        public virtual PartNodeRevision PartNode
        {
            // PartNode and ReferenceNode both read the same Parent but require different subtype
            // names. At most one of them is therefore non-null for a given node.
            get
            {
                IElementRevision ownerEl = null;

                if (Instance != null)
                {
                    ownerEl = Instance.Parent;

                    if (ownerEl != null)
                    {
                        var owner = ownerEl as IAbstractDiagramNodeRevision;
                        
                        if (owner == null)
                        {
                            owner = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, ownerEl.Id, ownerEl.ContextRevisionPointId);
                        }

                        // Exact name match: a parent of any other subtype, including a
                        // ReferenceNode, gives null here.
                        if (owner != null && owner.SubtypeName == typeof(PartNode).FullName)
                        {
                            return new PartNodeRevision(RiaSession, owner);
                        }
                    }
                }
                return null;
            }
        }
        
        [Subsets(typeof(IElementRevision), "Owner", 
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferenceNodeRevision")]
        public virtual ReferenceNodeRevision ReferenceNode
        {
            get
            {
                IElementRevision ownerEl = null;

                if (Instance != null)
                {
                    ownerEl = Instance.Parent;

                    if (ownerEl != null)
                    {
                        var owner = ownerEl as IAbstractDiagramNodeRevision;
                        
                        if (owner == null)
                        {
                            owner = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, ownerEl.Id, ownerEl.ContextRevisionPointId);
                        }

                        // Same parent resolution as PartNode. Only the accepted subtype and the
                        // wrapper class differ.
                        if (owner != null && owner.SubtypeName == typeof(ReferenceNode).FullName)
                        {
                            return new ReferenceNodeRevision(RiaSession, owner);
                        }
                    }
                }
                return null;
            }
        }
        
        public virtual IList<ItemFlowRelationshipLinkRevision> OutgoingItemFlowRelationshipLinks
        {
            get
            {
                // A fresh list is built on each read, so adding to it or removing from it does not
                // change the revision. It is empty, not null, when nothing matches.
                IList<ItemFlowRelationshipLinkRevision> toReturn = new List<ItemFlowRelationshipLinkRevision>();

                if (Instance == null)
                {
                    return toReturn; 
                }
                
                // Only outgoing edges of subtype ItemFlowRelationshipLink are kept. For example,
                // with three outgoing edges of which one has that subtype, the list holds one
                // wrapper.
                var edges = Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == typeof(ItemFlowRelationshipLink).FullName);
                
                foreach (var edge in edges)
                {
                    toReturn.Add(new ItemFlowRelationshipLinkRevision(RiaSession, edge)); 
                }
                
                return toReturn;
            }
        }
        
        public virtual IList<ItemFlowRelationshipLinkRevision> IncomingItemFlowRelationshipLinks
        {
            get
            {
                IList<ItemFlowRelationshipLinkRevision> toReturn = new List<ItemFlowRelationshipLinkRevision>();

                if (Instance == null)
                {
                    return toReturn; 
                }
                
                // The same filter as the outgoing links, applied to edges that end at this node.
                var edges = Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == typeof(ItemFlowRelationshipLink).FullName);
                
                foreach (var edge in edges)
                {
                    toReturn.Add(new ItemFlowRelationshipLinkRevision(RiaSession, edge)); 
                }
                
                return toReturn;
            }
        }
        
        
    }
}

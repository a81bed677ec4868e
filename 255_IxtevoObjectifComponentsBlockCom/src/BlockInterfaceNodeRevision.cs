using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

/**********************************************************
 * WARNING !!! The content of this file is generated.   ***
   EVERY CHANGE WILL BE LOST DURING THE NEXT GENERATION ***
 **********************************************************/
#pragma warning disable 0169,1591

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// This type is a read-only view over one IAbstractDiagramNodeRevision at a past revision. Each
    /// link property builds new wrappers on every access and holds no cache.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(BlockInterfaceNode))]
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    public class BlockInterfaceNodeRevision : AbstractDomainEntityWrapperRevision
    {
        

        protected RiaSession RiaSession { get; private set; }
        public IAbstractDiagramNodeRevision Instance { get; private set; }
        
        /// <summary>
        /// Entity Id of the instance. This is a redundant convenience accessor
        /// to Instance.Id.
        /// </summary>
        [DomainElementInstanceProperty]
            public long Id
        {
            // Returns 0 when Instance is null. The constructor rejects a null instance, so a 0
            // here only follows from Instance being reset through its private setter.
            get { return this.Instance != null? this.Instance.Id : 0; }
        }		
        
        /// <summary>
        /// Entity Version of the instance. This is a redundant convenience accessor
        /// to Instance.Version.
        /// </summary>
        [DomainElementInstanceProperty]
            public long Version
        {
            get { return this.Instance != null? this.Instance.Version : 0; }
        }		
        

        public override object GetInstance()
        {
            // Hands back the wrapped revision itself, not a copy, for code that works on the
            // untyped instance.
            return this.Instance;
        }
        
        /// <summary>
        /// Name of the element.<br/>It may be used for browsing or display purpose.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // Unlike Id and Version, this has no null guard. It relies on the constructor's
                // non-null rule for Instance.
                return this.Instance.Name;
            }
        }

        /// <summary>
        /// Associated stereotype defining its visualization and behavior.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }

        /// <summary>
        /// Properties owned by this element, including inherited ones.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }
        

        /// <summary>
        /// Initializes an instance that may be used before it is bound to an instance of the
        /// wrapped object.<br/>
        /// Initializes a new instance of the revisioned BlockInterfaceNode.
        /// </summary>
        /// <param name="session">Session in which context the object lives.</param>
        /// <param name="instance">The instance to wrap.</param>
        public BlockInterfaceNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            // Both arguments are mandatory. The link getters pass RiaSession on to entity queries
            // and to new wrappers, and the plain properties dereference Instance directly.
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }

        #region Links
        /// <summary>
        /// The BlockInterface of the owning context.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceRevision")]
        public virtual BlockInterfaceRevision BlockInterface
        {
            get
            {
                // The null-conditional is redundant after the constructor check, but it keeps the
                // getter returning null rather than throwing if Instance is ever unset by a
                // subclass.
                var backRef = this.Instance?.SemanticElement;
                if (backRef == null)
                    return null;
                // A reference that already carries a full revision is used as is. Only a bare
                // reference costs a query, made against the reference's own revision point so the
                // target matches the same past revision.
                var element = backRef as IDomainElementRevision;
                if (element == null)
                    element = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, backRef.Id, backRef.ContextRevisionPointId);
                if (element == null)
                    return null;
                // Matching is by exact subtype name string. A derived or renamed subtype yields
                // null rather than a wrapper, so the string must track the entity's full type
                // name.
                if (element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")
                    return new BlockInterfaceRevision(this.RiaSession, element);
                return null;
            }
        }

        /// <summary>
        /// The BlockDiagram element owning this Node element.
        /// 
        /// This object can be seen as the container of the object. Starting from the root object, each object shows its next owner,
        /// down to its direct one, defining the composition hierarchy.This matches the containment concept in UML.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
        public virtual BlockDiagramRevision BlockDiagram
        {
            get
            {
                // BlockDiagram and InternalBlockDiagram both resolve the same Parent. At most one
                // of them is non-null for a given node, depending on the parent's subtype name.
                var backRef = this.Instance?.Parent;
                if (backRef == null)
                    return null;
                var element = backRef as IAbstractDiagramRevision;
                // A parent that is not already an IAbstractDiagramRevision is fetched by id at its
                // own revision point. A failed query makes the owner null instead of throwing.
                if (element == null)
                    element = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, backRef.Id, backRef.ContextRevisionPointId);
                if (element == null)
                    return null;
                if (element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                    return new BlockDiagramRevision(this.RiaSession, element);
                return null;
            }
        }

        /// <summary>
        /// The InternalBlockDiagram element owning this Node element.
        /// 
        /// This object can be seen as the container of the object. Starting from the root object, each object shows its next owner,
        /// down to its direct one, defining the composition hierarchy.This matches the containment concept in UML.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
        public virtual InternalBlockDiagramRevision InternalBlockDiagram
        {
            get
            {
                var backRef = this.Instance?.Parent;
                if (backRef == null)
                    return null;
                var element = backRef as IAbstractDiagramRevision;
                if (element == null)
                    element = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, backRef.Id, backRef.ContextRevisionPointId);
                if (element == null)
                    return null;
                if (element.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                    return new InternalBlockDiagramRevision(this.RiaSession, element);
                return null;
            }
        }

        /// <summary>
        /// This is link to the comming block interfaces
        /// </summary>
        public virtual IList<GeneralisationRelationshipLinkRevision> IncomingGeneralisationRelationshipLinks
        {
            get
            {
                // A fresh list is built on every read. Changes made by a caller never reach the
                // model, and repeated reads repeat the filtering.
                var backRef = new List<GeneralisationRelationshipLinkRevision>();
                if (this.Instance == null)
                    return backRef;
                // Outgoing simple edges of the wrapped node feed this "Incoming" list, while the
                // Outgoing list below reads IncomingSimpleEdges, so each list is fed by the
                // opposite edge direction to its name. Both match on the same
                // GeneralisationRelationshipLink subtype name.
                var qresult = this.Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink");
                foreach (var element in qresult)
                {
                    backRef.Add(new GeneralisationRelationshipLinkRevision(this.RiaSession, element));
                }
                return backRef;
            }
        }

        /// <summary>
        /// Relationship for show the going standard port is realized by another block interface
        /// </summary>
        public virtual IList<StandardPortRealizesLinkRevision> StandardPortRealizesLinks
        {
            get
            {
                var backRef = new List<StandardPortRealizesLinkRevision>();
                if (this.Instance == null)
                    return backRef;
                // Port-realisation links come only from incoming edges. An edge of this subtype
                // that leaves this node is not listed.
                var qresult = this.Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink");
                foreach (var element in qresult)
                {
                    backRef.Add(new StandardPortRealizesLinkRevision(this.RiaSession, element));
                }
                return backRef;
            }
        }

        /// <summary>
        /// Port-usage links are taken from incoming simple edges whose subtype name is
        /// StandardPortUsesLink. The list is empty when no such edge exists.
        /// </summary>
        public virtual IList<StandardPortUsesLinkRevision> StandardPortUsesLinks
        {
            get
            {
                var backRef = new List<StandardPortUsesLinkRevision>();
                if (this.Instance == null)
                    return backRef;
                var qresult = this.Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink");
                foreach (var element in qresult)
                {
                    backRef.Add(new StandardPortUsesLinkRevision(this.RiaSession, element));
                }
                return backRef;
            }
        }

        /// <summary>
        /// This is link to the coming block interfaces
        /// </summary>
        public virtual IList<GeneralisationRelationshipLinkRevision> OutgoingGeneralisationRelationshipLinks
        {
            get
            {
                var backRef = new List<GeneralisationRelationshipLinkRevision>();
                if (this.Instance == null)
                    return backRef;
                // This reads IncomingSimpleEdges even though the property is named Outgoing.
                // Callers get generalisation links whose edge points into this node.
                var qresult = this.Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink");
                foreach (var element in qresult)
                {
                    backRef.Add(new GeneralisationRelationshipLinkRevision(this.RiaSession, element));
                }
                return backRef;
            }
        }

        /// <summary>
        /// This is a link to the BlockDiagramLaneNodeReferences.
        /// </summary>
        public virtual IList<BlockDiagramLaneNodeReferenceRevision> BlockDiagramLaneNodeReferences
        {
            get
            {
                var backRef = new List<BlockDiagramLaneNodeReferenceRevision>();
                if (this.Instance == null)
                    return backRef;
                // OfType drops lane references that are not
                // IAbstractDiagramLaneNodeReferenceRevision before the subtype-name filter is
                // applied.
                var qresult = this.Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference");
                foreach (var element in qresult)
                {
                    backRef.Add(new BlockDiagramLaneNodeReferenceRevision(this.RiaSession, element));
                }
                return backRef;
            }
        }
        #endregion

    }
}

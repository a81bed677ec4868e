/*
 * Wraps a port node's diagram-node revision so the RIA entity-wrapper framework can read its
 * historical state. The constructor stores a session and a non-null revision. The scalar
 * properties pass straight through to that revision. The association ends go from the revision to
 * its semantic element, its parent or its edges, and wrap a target in a typed revision wrapper
 * only when the target's SubtypeName string equals the one that wrapper expects. A related element
 * that does not already implement the needed revision interface is fetched again with
 * EntityService.QueryEntity, using the shared session, its Id and its ContextRevisionPointId. Each
 * association getter builds new wrapper objects on every access and caches nothing.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// These two attributes pair this wrapper with the revision interface it wraps and with the
    /// PortNode wrapper it is a revision of.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperRevision(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision))]
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode))]
    public class PortNodeRevision : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The session associated with this elements working set
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession 
        { 
            // Only the constructor sets this. It is passed to every QueryEntity call and to every
            // nested revision wrapper this class creates.
            get; 
            private set; 
        }

        /// <summary>
        /// Gets the revision instance associated with this wrapper.
        /// </summary>
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision Instance 
        { 
            // Only the constructor assigns this, after rejecting null, so every constructed
            // wrapper holds a revision.
            get; 
            private set; 
        }

        /// <summary>
        /// Gets the unique identifier of the instance.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public long Id 
        { 
            get 
            {
                // Falls back to 0 when no revision is held, rather than throwing.
                if (Instance != null)
                {
                    return Instance.Id;
                }
                return 0;
            } 
        }

        /// <summary>
        /// Gets the version number of the instance.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public long Version 
        { 
            get 
            {
                // Same fallback as Id: 0 when no revision is held.
                if (Instance != null)
                {
                    return Instance.Version;
                }
                return 0;
            } 
        }

        /// <summary>
        /// Gets the underlying revision instance object
        /// </summary>
        public override object GetInstance()
        {
             // Returns the wrapped revision as a plain object, for framework code that does not
             // know its interface type.
             return Instance;
        }

        /// <summary>
        /// The name of the instance
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public string Name 
        { 
            get 
            {
                 // Unlike Id and Version, there is no null check here. It depends on the
                 // constructor having rejected a null instance.
                 return Instance.Name;
            } 
        }

        /// <summary>
        /// Declares that this property stands for the StereoType of IElementRevision and forwards
        /// the wrapped revision's value.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            get
            {
                // Passes on the wrapped revision's read-only collection as it is returned.
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Creates the wrapper for the given revision instance.
        /// </summary>
        /// <param name="session">the session instance</param>
        /// <param name="instance">the instance</param>
        public PortNodeRevision(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision instance)
        {
            // Session is checked first, so when both arguments are null the exception names
            // "session".
            if (session == null)
            {
                throw new global::System.ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new global::System.ArgumentNullException("instance");
            }

            RiaSession = session;
            Instance = instance;
        }


        #region AssociationEnds
        /// <summary>
        /// This property provides an implementation of the association end 'Port'
        /// </summary>
[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision")]
        public virtual PortRevision Port
        {
            get 
            {
                // This is a direct cast, so a revision that does not implement
                // IDiagramElementRevision throws InvalidCastException. The ?. only covers a null
                // Instance.
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision instance = ((global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision)Instance)?.SemanticElement;

                if (instance == null)
                {
                    return null;
                }

                // If the semantic element already implements IDomainElementRevision, it is used as
                // it is and no query is made.
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision objRevision = instance as global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision;
                if (objRevision == null)
                {
                    // Otherwise the element is fetched again at the same revision point, so the
                    // result stays in the same historical context as this node.
                    objRevision = global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
                }

                if (objRevision != null)
                {
                    // An exact, case-sensitive string match. Any other subtype, or a query that
                    // finds nothing, makes Port return null.
                    if (objRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")
                    {
                        return new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortRevision(RiaSession, objRevision);
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// This property provides an implementation of the association end 'BlockNode'
        /// </summary>
[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision")]
        public virtual BlockNodeRevision BlockNode
        {
            get 
            {
                // BlockNode and InternalBlockDiagram both start from Parent but compare against
                // different subtype strings, so at most one of them returns a wrapper. For
                // example, a parent whose SubtypeName is the BlockNode string gives a
                // BlockNodeRevision here, and InternalBlockDiagram returns null.
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision instance = ((global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision)Instance)?.Parent;

                if (instance == null)
                {
                    return null;
                }

                // The parent is used directly when it already implements
                // IAbstractDiagramNodeRevision, which BlockNodeRevision's constructor takes.
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision objRevision = instance as global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision;
                if (objRevision == null)
                {
                    // Otherwise the parent is fetched as a diagram-node revision at its own
                    // ContextRevisionPointId.
                    objRevision = global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramNodeRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
                }

                if (objRevision != null)
                {
                    if (objRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
                    {
                        return new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision(RiaSession, objRevision);
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// This property provides an implementation of the association end 'InternalBlockDiagram'
        /// </summary>
[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
        public virtual InternalBlockDiagramRevision InternalBlockDiagram
        {
            get 
            {
                // This is the same parent lookup as in BlockNode, but here the parent is treated
                // as a diagram rather than as a node.
                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision instance = ((global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision)Instance)?.Parent;

                if (instance == null)
                {
                    return null;
                }

                global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision objRevision = instance as global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision;
                if (objRevision == null)
                {
                    // Otherwise the parent is fetched as a diagram revision at its own
                    // ContextRevisionPointId.
                    objRevision = global::Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
                }

                if (objRevision != null)
                {
                    // Only a parent whose subtype is exactly InternalBlockDiagram is wrapped. A
                    // BlockNode parent gives null here.
                    if (objRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                    {
                        return new global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision(RiaSession, objRevision);
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// OutgoingItemFlowRelationshipLinks
        /// </summary>
        public virtual global::System.Collections.Generic.IList<ItemFlowRelationshipLinkRevision> OutgoingItemFlowRelationshipLinks
        {
            get 
            {
                // A new list is built on each access, so callers that add to or remove from it do
                // not change the underlying edges.
                global::System.Collections.Generic.IList<ItemFlowRelationshipLinkRevision> joinList = new global::System.Collections.Generic.List<ItemFlowRelationshipLinkRevision>();
                if(Instance == null)
                {
                    return joinList;
                }
                // Keeps only edges whose SubtypeName matches the item-flow link, in the order
                // OutgoingSimpleEdges yields them. For example, three outgoing edges of which two
                // are item-flow links give a list of two wrappers.
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision p in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
                {
                    joinList.Add(new ItemFlowRelationshipLinkRevision(RiaSession, p));
                }
                return joinList;
            } 
        }
        /// <summary>
        /// IncomingItemFlowRelationshipLinks
        /// </summary>
        public virtual global::System.Collections.Generic.IList<ItemFlowRelationshipLinkRevision> IncomingItemFlowRelationshipLinks
        {
            get 
            {
                global::System.Collections.Generic.IList<ItemFlowRelationshipLinkRevision> joinList = new global::System.Collections.Generic.List<ItemFlowRelationshipLinkRevision>();
                if(Instance == null)
                {
                    return joinList;
                }
                // Applies the same filter to IncomingSimpleEdges. Edges of any other subtype are
                // left out, and an empty list comes back when none match.
                foreach (global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAbstractDiagramEdgeRevision p in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
                {
                    joinList.Add(new ItemFlowRelationshipLinkRevision(RiaSession, p));
                }
                return joinList;
            } 
        }
        #endregion
    }
}

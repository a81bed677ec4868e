/*
 * Wraps one revision of a diagram lane node reference and turns its lane and its referenced node
 * into typed block-component revision wrappers. The constructor stores a session and a revision
 * instance, and rejects null for either. Each navigation property reads a parent from that
 * instance and compares the parent's SubtypeName with a fully qualified wrapper type name. On a
 * match it returns a new wrapper that shares the same session; otherwise it returns null. All
 * seven node properties read the same AbstractDiagramNode, so for one reference at most one of
 * them can return a wrapper.
 */
using System;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// The attributes link this revision wrapper to the entity revision interface it wraps and to
    /// the live BlockDiagramLaneNodeReference wrapper it is a revision of.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramLaneNodeReferenceRevision))]
    [RevisionOfDomainEntityWrapper(typeof(BlockDiagramLaneNodeReference))]
    public class BlockDiagramLaneNodeReferenceRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The session is passed on to every wrapper that the navigation properties create, so
        /// related revisions share one session.
        /// </summary>
        protected RiaSession RiaSession { get; private set;}

        /// <summary>
        /// Instance is assigned only in the constructor, which rejects null.
        /// </summary>
        public IAbstractDiagramLaneNodeReferenceRevision Instance { get; private set; }

        /// <summary>
        /// Id falls back to 0 only when Instance is null; otherwise it passes the instance's Id
        /// straight through.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance?.Id ?? 0;

        [DomainElementInstanceProperty]
        public long Version => Instance?.Version ?? 0;

        /// <summary>
        /// Returns the wrapped revision instance itself, not a copy.
        /// </summary>
        public override Object GetInstance()
        {
            return Instance;
        }
        /// <summary>
        /// Initializes a new instance of the BlockDiagramLaneNodeReferenceRevision class.
        /// </summary>
        public BlockDiagramLaneNodeReferenceRevision(RiaSession session, IAbstractDiagramLaneNodeReferenceRevision instance)
        {
            // Both checks run before anything is assigned, so a failed construction leaves no
            // partly set object.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            
            this.RiaSession = session;
            this.Instance = instance;

        }

        /// <summary>
        /// Gives the owning lane as a BlockDiagramLaneRevision only when its subtype is the block
        /// lane type, and gives null for any other lane subtype.
        /// </summary>
        public virtual BlockDiagramLaneRevision BlockDiagramLane {
            get {
                // The null-conditional read returns null when there is no lane; the early return
                // below then skips the subtype check.
                IAbstractDiagramLaneRevision parentRevision = Instance?.AbstractDiagramLane;
                
                if (parentRevision == null)
                {
                    return null;
                }
                
                  IAbstractDiagramLaneRevision diagramLaneRevision = parentRevision;
                if (diagramLaneRevision == null)
                {
                    diagramLaneRevision = EntityService.QueryEntity<IAbstractDiagramLaneRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
                }

                // The comparison is an exact, case-sensitive string match on the full type name,
                // so renaming or moving the wrapper class would make this getter return null.
                if (diagramLaneRevision != null && diagramLaneRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane")
                {
                    // A new wrapper is built on each read, so two reads give two separate objects
                    // with the same Instance.
                    return new BlockDiagramLaneRevision(RiaSession, diagramLaneRevision);
                }
                return null;
            }
        }

        /// <summary>
        /// Gives the referenced node as a BlockNodeRevision only when the node's SubtypeName names
        /// BlockNode.
        /// </summary>
        public virtual BlockNodeRevision BlockNode {
            get {
                // The seven node getters repeat the same steps and differ only in the subtype
                // string and the wrapper they build.
                IAbstractDiagramNodeRevision parentRevision = Instance?.AbstractDiagramNode;
                
                if (parentRevision == null)
                {
                    return null;
                }
                
                  IAbstractDiagramNodeRevision diagramNodeRevision = parentRevision;
                if (diagramNodeRevision == null)
                {
                    diagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
                }

                // For example, a node whose SubtypeName ends in ".SignalNode" fails this test, so
                // BlockNode returns null while SignalNode returns a wrapper.
                if (diagramNodeRevision != null && diagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
                {
                    return new BlockNodeRevision(RiaSession, diagramNodeRevision);
                }
                return null;
            }
        }

        /// <summary>
        /// Reads the same node as BlockNode, but matches only the BlockInterfaceNode subtype.
        /// </summary>
        public virtual BlockInterfaceNodeRevision BlockInterfaceNode {
            get {
                IAbstractDiagramNodeRevision parentRevision = Instance?.AbstractDiagramNode;
                
                if (parentRevision == null)
                {
                    return null;
                }
                
                  IAbstractDiagramNodeRevision diagramNodeRevision = parentRevision;
                if (diagramNodeRevision == null)
                {
                    diagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
                }

                // A null node or any other subtype name falls through to null.
                if (diagramNodeRevision != null && diagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode")
                {
                    return new BlockInterfaceNodeRevision(RiaSession, diagramNodeRevision);
                }
                return null;
            }
        }

        /// <summary>
        /// Gives the node as a UnitNodeRevision when its subtype is UnitNode.
        /// </summary>
        public virtual UnitNodeRevision UnitNode {
            get {
                IAbstractDiagramNodeRevision parentRevision = Instance?.AbstractDiagramNode;
                
                if (parentRevision == null)
                {
                    return null;
                }
                
                  IAbstractDiagramNodeRevision diagramNodeRevision = parentRevision;
                if (diagramNodeRevision == null)
                {
                    diagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
                }

                // Only an exact match of the full name counts, not a prefix or suffix.
                if (diagramNodeRevision != null && diagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode")
                {
                    return new UnitNodeRevision(RiaSession, diagramNodeRevision);
                }
                return null;
            }
        }

        /// <summary>
        /// Gives the node as a QuantityKindNodeRevision when its subtype is QuantityKindNode.
        /// </summary>
        public virtual QuantityKindNodeRevision QuantityKindNode {
            get {
                IAbstractDiagramNodeRevision parentRevision = Instance?.AbstractDiagramNode;
                
                if (parentRevision == null)
                {
                    return null;
                }
                
                  IAbstractDiagramNodeRevision diagramNodeRevision = parentRevision;
                if (diagramNodeRevision == null)
                {
                    diagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
                }

                // The wrapper is built from the same node instance the check was made on.
                if (diagramNodeRevision != null && diagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode")
                {
                    return new QuantityKindNodeRevision(RiaSession, diagramNodeRevision);
                }
                return null;
            }
        }

        /// <summary>
        /// Gives the node as a BlockValueTypeNodeRevision when its subtype is BlockValueTypeNode.
        /// </summary>
        public virtual BlockValueTypeNodeRevision BlockValueTypeNode {
            get {
                IAbstractDiagramNodeRevision parentRevision = Instance?.AbstractDiagramNode;
                
                if (parentRevision == null)
                {
                    return null;
                }
                
                  IAbstractDiagramNodeRevision diagramNodeRevision = parentRevision;
                if (diagramNodeRevision == null)
                {
                    diagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
                }

                if (diagramNodeRevision != null && diagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode")
                {
                    return new BlockValueTypeNodeRevision(RiaSession, diagramNodeRevision);
                }
                return null;
            }
        }

        /// <summary>
        /// Gives the node as a FlowSpecificationNodeRevision when its subtype is
        /// FlowSpecificationNode.
        /// </summary>
        public virtual FlowSpecificationNodeRevision FlowSpecificationNode {
            get {
                IAbstractDiagramNodeRevision parentRevision = Instance?.AbstractDiagramNode;
                
                if (parentRevision == null)
                {
                    return null;
                }
                
                  IAbstractDiagramNodeRevision diagramNodeRevision = parentRevision;
                if (diagramNodeRevision == null)
                {
                    diagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
                }

                if (diagramNodeRevision != null && diagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode")
                {
                    return new FlowSpecificationNodeRevision(RiaSession, diagramNodeRevision);
                }
                return null;
            }
        }

        /// <summary>
        /// Gives the node as a SignalNodeRevision when its subtype is SignalNode.
        /// </summary>
        public virtual SignalNodeRevision SignalNode {
            get {
                IAbstractDiagramNodeRevision parentRevision = Instance?.AbstractDiagramNode;
                
                if (parentRevision == null)
                {
                    return null;
                }
                
                  IAbstractDiagramNodeRevision diagramNodeRevision = parentRevision;
                if (diagramNodeRevision == null)
                {
                    diagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, parentRevision.Id, parentRevision.ContextRevisionPointId);
                }

                // Like the other node getters, this gives null both when there is no node and when
                // the node has another subtype.
                if (diagramNodeRevision != null && diagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode")
                {
                    return new SignalNodeRevision(RiaSession, diagramNodeRevision);
                }
                return null;
            }
        }

    }}

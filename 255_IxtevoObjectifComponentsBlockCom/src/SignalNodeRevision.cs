/*
 * Wraps one revision of a diagram node as a SignalNode and lets callers reach the Signal it shows,
 * the BlockDiagram that owns it, its generalisation links and its lane references. The constructor
 * stores the session and the node, and all other members read that node each time they are called,
 * without caching. Single references are resolved by casting the related element, or else querying
 * EntityService by Id and ContextRevisionPointId, and are accepted only on an exact SubtypeName
 * match before being wrapped with the same session. Collection getters return a new list of new
 * wrappers on every call, so changing a returned list does not change the node.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    
    /// <summary>
    /// Revision implementation of a<see cref="SignalNode"/>
    /// </summary>
    /// <seealso cref="Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision" />
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(SignalNode))]
    public class SignalNodeRevision : AbstractDomainEntityWrapperRevision {
        
        /// <summary>
        /// Handed to each wrapper and EntityService query created here, keeping related revisions
        /// in this session.
        /// </summary>
        protected RiaSession RiaSession {get; private set; }
        
        /// <summary>
        /// Assigned only by the constructor, which throws on null; Name, StereoType and
        /// AllProperties dereference it without a check.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance {get; private set; }
        
        /// <summary>
        /// Yields 0 when Instance is null; Version does the same.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => (this.Instance != null ? this.Instance.Id : 0);
        
        [DomainElementInstanceProperty]
        public long Version => (this.Instance != null ? this.Instance.Version : 0);
        
        /// <summary>
        /// Get the instance, that this handler is acting on
        /// </summary>
        /// <returns>A <see cref="IAbstractDiagramNodeRevision"/></returns>
        public override object GetInstance() {
            // Returns the wrapped node itself, not this wrapper.
            return this.Instance;
        }
        
        [DomainElementInstanceProperty]
        public string Name => this.Instance.Name;
        
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType => this.Instance.StereoType;
        
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties => this.Instance.AllProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="SignalNodeRevision"/> class.
        /// </summary>
        /// <param name="session">The current <see cref="RiaSession"/></param>
        /// <param name="instance">The instance, that this handler is acting on</param>
        public SignalNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance) {
            // A null session or node throws ArgumentNullException naming the parameter, before
            // anything is stored.
            if ((session == null)) {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        
        /// <summary>
        /// Gibt den Zugriff zur Signaltype einer Nodeinstanz aus.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalRevision")]
        public virtual SignalRevision Signal {
            get {
                // SemanticElement is the model element behind the node; when it is null, Signal is
                // null too.
                IElementRevision e = this.Instance?.SemanticElement;
                if ((e == null)) {
                    return null;
                }
                // The cast is tried first; only when it fails is the element loaded by Id at its
                // ContextRevisionPointId.
                IDomainElementRevision d = e as IDomainElementRevision;
                if ((d == null)) {
                    d = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, e.Id, e.ContextRevisionPointId);
                }
                // Gives null when the query finds nothing or when the semantic element has any
                // subtype other than Signal.
                if (((d != null) 
                            && (d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal"))) {
                    return new SignalRevision(this.RiaSession, d);
                }
                return null;
            }
        }
        
        /// <summary>
        /// Gibt den Blockdiagramzugang zur Node aus.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
        public virtual BlockDiagramRevision BlockDiagram {
            get {
                IElementRevision e = this.Instance?.Parent;
                if ((e == null)) {
                    return null;
                }
                // The owner is handled as a diagram revision; a parent that is not one is queried
                // as IAbstractDiagramRevision, and only the BlockDiagram subtype is wrapped.
                IAbstractDiagramRevision d = e as IAbstractDiagramRevision;
                if ((d == null)) {
                    d = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, e.Id, e.ContextRevisionPointId);
                }
                if (((d != null) 
                            && (d.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"))) {
                    return new BlockDiagramRevision(this.RiaSession, d);
                }
                return null;
            }
        }
        
        /// <summary>
        /// Returns the incoming GeneralisationRelationshipLinks
        /// </summary>
        public virtual System.Collections.Generic.IList<GeneralisationRelationshipLinkRevision> IncomingGeneralisationRelationshipLinks {
            get {
                System.Collections.Generic.IList<GeneralisationRelationshipLinkRevision> collection = new System.Collections.Generic.List<GeneralisationRelationshipLinkRevision>();
                if ((this.Instance == null)) {
                    return collection;
                }
                // Takes the node's OutgoingSimpleEdges and keeps those whose SubtypeName equals
                // the GeneralisationRelationshipLink type name; there is no OfType step, since the
                // lambda filters the edges directly as IAbstractDiagramEdgeRevision.
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.OutgoingSimpleEdges.Where((IAbstractDiagramEdgeRevision p) => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))) {
                    collection.Add(new GeneralisationRelationshipLinkRevision(this.RiaSession, p));
                }
                return collection;
            }
        }
        
        /// <summary>
        /// Returns the outgoing GeneralisationRelationshipLinks
        /// </summary>
        public virtual System.Collections.Generic.IList<GeneralisationRelationshipLinkRevision> OutgoingGeneralisationRelationshipLinks {
            get {
                System.Collections.Generic.IList<GeneralisationRelationshipLinkRevision> collection = new System.Collections.Generic.List<GeneralisationRelationshipLinkRevision>();
                if ((this.Instance == null)) {
                    return collection;
                }
                // Reads IncomingSimpleEdges with the same subtype filter as the getter above.
                foreach (IAbstractDiagramEdgeRevision p in this.Instance.IncomingSimpleEdges.Where((IAbstractDiagramEdgeRevision p) => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))) {
                    collection.Add(new GeneralisationRelationshipLinkRevision(this.RiaSession, p));
                }
                return collection;
            }
        }
        
        /// <summary>
        /// Returns the BlockDiagramLaneNodeReferences
        /// </summary>
        public virtual System.Collections.Generic.IList<BlockDiagramLaneNodeReferenceRevision> BlockDiagramLaneNodeReferences {
            get {
                System.Collections.Generic.IList<BlockDiagramLaneNodeReferenceRevision> collection = new System.Collections.Generic.List<BlockDiagramLaneNodeReferenceRevision>();
                if ((this.Instance == null)) {
                    return collection;
                }
                // Lane references are narrowed first to IAbstractDiagramLaneNodeReferenceRevision,
                // then to the BlockDiagramLaneNodeReference subtype; an empty LaneReferences list
                // gives an empty result.
                foreach (IAbstractDiagramLaneNodeReferenceRevision p in this.Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().Where((IAbstractDiagramLaneNodeReferenceRevision p) => (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference"))) {
                    // The result is a separate List, so adding to or removing from it leaves the
                    // node's LaneReferences unchanged.
                    collection.Add(new BlockDiagramLaneNodeReferenceRevision(this.RiaSession, p));
                }
                return collection;
            }
        }
    }
}

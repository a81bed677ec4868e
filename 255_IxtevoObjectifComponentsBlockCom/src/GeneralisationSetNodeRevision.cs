/*
 * Presents one diagram node revision as a read-only, typed view of a generalisation set node,
 * holding the session and node revision given to its constructor. Getters read through the wrapped
 * instance on every call, so nothing is cached. Navigation getters take a related element from the
 * node and fetch it through EntityService with the shared session when it lacks the needed
 * interface. They wrap it in a new revision object only when its subtype name equals a fixed full
 * type name, and otherwise return null.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions {
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(GeneralisationSetNode))]
    public class GeneralisationSetNodeRevision : AbstractDomainEntityWrapperRevision {
        
        /// <summary>
        /// Reused for EntityService lookups and handed to every wrapper the getters create.
        /// </summary>
        protected RiaSession RiaSession {
            get;
            private set;
        }
        
        /// <summary>
        /// Set only by the constructor, which rejects null.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance {
            get;
            private set;
        }
        
        [DomainElementInstanceProperty()]
        public Int64 Id {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Id;
                }
                return 0;
            }
        }
        
        [DomainElementInstanceProperty()]
        public Int64 Version {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Version;
                }
                return 0;
            }
        }
        
        public override object GetInstance() {
            return this.Instance;
        }
        
        [DomainElementInstanceProperty()]
        public string Name {
            get {
                return this.Instance.Name;
            }
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType {
            get {
                return this.Instance.StereoType;
            }
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// A null session or instance throws ArgumentNullException before any state is set.
        /// </summary>
        public GeneralisationSetNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance) {
            if ((session == null)) {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationSetRevision")]
        public virtual GeneralisationSetRevision GeneralisationSet {
            get {
                // The explicit cast throws InvalidCastException if the node does not implement
                // IDiagramElementRevision; the ?. operator only covers a null instance.
                IElementRevision element = ((IDiagramElementRevision)(this.Instance))?.SemanticElement;
                if ((element == null)) {
                    return null;
                }
                // A semantic element that already has the domain-revision interface is used
                // directly; otherwise it is reloaded by Id at its ContextRevisionPointId, and a
                // null result counts as no match.
                IDomainElementRevision revision = (element as IDomainElementRevision);
                if ((revision == null)) {
                    revision = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                // The comparison is exact and case-sensitive, so any other element kind yields
                // null rather than an exception.
                if (((revision != null) 
                            && (revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet"))) {
                    return new GeneralisationSetRevision(this.RiaSession, revision);
                }
                return null;
            }
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision")]
        public virtual BlockNodeRevision BlockNode {
            get {
                // Resolves the owner the same way through Parent, fetching it as a diagram node
                // revision when needed and wrapping it only when its subtype is the block node
                // type.
                IElementRevision element = ((IDiagramElementRevision)(this.Instance))?.Parent;
                if ((element == null)) {
                    return null;
                }
                IAbstractDiagramNodeRevision revision = (element as IAbstractDiagramNodeRevision);
                if ((revision == null)) {
                    revision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                if (((revision != null) 
                            && (revision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode"))) {
                    return new BlockNodeRevision(this.RiaSession, revision);
                }
                return null;
            }
        }
        
        public virtual System.Collections.Generic.IList<GeneralisationRelationshipLinkRevision> OutgoingGeneralisationRelationshipLinks {
            get {
                // A new list is built on each read, so edits to it never reach the instance; no
                // matches gives an empty list, not null.
                IList<GeneralisationRelationshipLinkRevision> list = new List<GeneralisationRelationshipLinkRevision>();
                if ((this.Instance == null)) {
                    return list;
                }
                // Keeps the edges from IncomingSimpleEdges whose subtype is the generalisation
                // relationship link type, in the order they are yielded, and wraps each with the
                // shared session.
                foreach (IAbstractDiagramEdgeRevision e in (from p in this.Instance.IncomingSimpleEdges
                            where (p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink")
                            select p)) {
                    list.Add(new GeneralisationRelationshipLinkRevision(this.RiaSession, e));
                }
                return list;
            }
        }
    }
}

/*
 * Wraps a unique edge part revision so that it can be read as a class generalisation's unique part
 * within one RiaSession. The constructor requires both the session and the revision. Id, Version,
 * Name, StereoType and AllProperties pass straight through to the revision. Generalisation,
 * PreviousClassGenSharedPart and UniqueClassNode follow links from the revision. They either
 * return the linked entity directly, fetch it again through EntityService at the same revision
 * point, or wrap it when its SubtypeName matches. Otherwise they return null.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions {
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.ObjectModel;

    [DomainEntityWrapperRevision(typeof(IAbstractUniqueEdgePartRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ClassGeneralisationUniquePart))]
    public class ClassGeneralisationUniquePartRevision : AbstractDomainEntityWrapperRevision {
        /// <summary>
        /// This session is used for the EntityService lookups and is passed to the
        /// ClassGeneralisationSharedPartRevision and ClassNodeRevision wrappers created below.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Assigned once in the constructor, never null afterwards.
        /// </summary>
        public IAbstractUniqueEdgePartRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id {
            // The 0 fallback applies only to a null Instance, which the constructor prevents.
            get { return (Instance == null) ? 0L : Instance.Id; }
        }

        [DomainElementInstanceProperty]
        public long Version {
            get { return (Instance == null) ? 0L : Instance.Version; }
        }

        /// <summary>
        /// Returns the underlying revision as an object for the base class.
        /// </summary>
        public override object GetInstance() {
            return this.Instance;
        }

        [DomainElementInstanceProperty]
        public string Name {
            // Reads straight from Instance, which construction guarantees is non-null.
            get { return Instance.Name; }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Rejects a null session or instance with ArgumentNullException before storing either.
        /// </summary>
        public ClassGeneralisationUniquePartRevision(RiaSession session, IAbstractUniqueEdgePartRevision instance) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            if (instance == null) {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }


        [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual IGeneralisationRevision Generalisation {
            get {
                // Gives null unless the wrapped revision also implements IDiagramElementRevision
                // and has a semantic element.
                IElementRevision tempEntity = (Instance as IDiagramElementRevision)?.SemanticElement;
                if (tempEntity == null) {
                    return null;
                }
                // A semantic element that already implements IGeneralisationRevision is returned
                // without a query.
                IGeneralisationRevision returnEntity = tempEntity as IGeneralisationRevision;
                if (returnEntity != null) {
                    return returnEntity;
                }
                // Any other element is fetched by Id and ContextRevisionPointId, so the result
                // belongs to the same revision point.
                return EntityService.QueryEntity<IGeneralisationRevision>(this.RiaSession, tempEntity.Id, tempEntity.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IAbstractUniqueEdgePartRevision), "PreviousSharedPart", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassGeneralisationSharedPartRevision")]
        public virtual ClassGeneralisationSharedPartRevision PreviousClassGenSharedPart {
            get {
                IAbstractSharedEdgePartRevision tempEntity = Instance?.PreviousSharedPart;
                if (tempEntity == null) {
                    return null;
                }
                IAbstractSharedEdgePartRevision returnEntity = tempEntity;
                if (returnEntity == null) {
                    returnEntity = EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(this.RiaSession, tempEntity.Id, tempEntity.ContextRevisionPointId);
                }
                // The previous shared part is wrapped only when its SubtypeName is
                // ClassGeneralisationSharedPart, which matches the wrapper type returned here.
                if (returnEntity != null && returnEntity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart") {
                    return new ClassGeneralisationSharedPartRevision(this.RiaSession, returnEntity);
                }
                return null;
            }
        }

        public virtual ClassNodeRevision UniqueClassNode {
            get {
                IDiagramElementRevision tempEntity = Instance?.UniqueElement;
                if (tempEntity == null) {
                    return null;
                }
                // If the unique element is not already a diagram node, it is loaded by Id and
                // ContextRevisionPointId in the stored session.
                IAbstractDiagramNodeRevision returnEntity = tempEntity as IAbstractDiagramNodeRevision;
                if (returnEntity == null) {
                    returnEntity = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, tempEntity.Id, tempEntity.ContextRevisionPointId);
                }
                // Only a node whose SubtypeName is ClassNode is wrapped, so the property returns
                // null for any other node subtype and for a failed lookup.
                if (returnEntity != null && returnEntity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode") {
                    return new ClassNodeRevision(this.RiaSession, returnEntity);
                }
                return null;
            }
        }
    }
}

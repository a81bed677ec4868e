/*
 * Wraps a unique edge part revision so that it can be read as an aggregation's unique part within
 * one RiaSession. The constructor takes the session and the wrapped revision, and both are
 * required. Name, StereoType, AllProperties, Id and Version pass straight through to the wrapped
 * revision. Aggregation, PreviousAggrSharedPart and UniqueClassNode follow links from that
 * revision instead. Each of them returns null when the link is missing or when the linked entity's
 * SubtypeName does not match what the property expects.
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
    [RevisionOfDomainEntityWrapper(typeof(ClassAggregationUniquePart))]
    public class ClassAggregationUniquePartRevision : AbstractDomainEntityWrapperRevision {
        /// <summary>
        /// The same session is used for every EntityService lookup below and is handed to each
        /// wrapper this class creates, so linked wrappers query the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only by the constructor, which rejects null, so a constructed wrapper always holds a
        /// non-null revision.
        /// </summary>
        public IAbstractUniqueEdgePartRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id {
            // The null fallback yields 0, but after construction Instance is non-null, so this
            // reports the wrapped Id.
            get { return (Instance == null) ? 0L : Instance.Id; }
        }

        [DomainElementInstanceProperty]
        public long Version {
            get { return (Instance == null) ? 0L : Instance.Version; }
        }

        /// <summary>
        /// Exposes the wrapped revision itself as a plain object through the base type's contract.
        /// </summary>
        public override object GetInstance() {
            return this.Instance;
        }

        [DomainElementInstanceProperty]
        public string Name {
            // Dereferences Instance without a null check and relies on the constructor's
            // guarantee.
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
        /// Throws ArgumentNullException with the parameter name if either argument is null, so no
        /// half-built wrapper can exist.
        /// </summary>
        public ClassAggregationUniquePartRevision(RiaSession session, IAbstractUniqueEdgePartRevision instance) {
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
        public virtual IAggregationRevision Aggregation {
            get {
                // The semantic element can be reached only when the wrapped revision also
                // implements IDiagramElementRevision; otherwise the null-conditional gives null
                // and so does the property.
                IElementRevision tempEntity = (Instance as IDiagramElementRevision)?.SemanticElement;
                if (tempEntity == null) {
                    return null;
                }
                // An element that already implements IAggregationRevision is returned as is, with
                // no query.
                IAggregationRevision returnEntity = tempEntity as IAggregationRevision;
                if (returnEntity != null) {
                    return returnEntity;
                }
                // Otherwise the entity is fetched again by its Id and ContextRevisionPointId, so
                // the lookup stays at the same revision point.
                return EntityService.QueryEntity<IAggregationRevision>(this.RiaSession, tempEntity.Id, tempEntity.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IAbstractUniqueEdgePartRevision), "PreviousSharedPart", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassAggregationSharedPartRevision")]
        public virtual ClassAggregationSharedPartRevision PreviousAggrSharedPart {
            get {
                IAbstractSharedEdgePartRevision tempEntity = Instance?.PreviousSharedPart;
                if (tempEntity == null) {
                    return null;
                }
                IAbstractSharedEdgePartRevision returnEntity = tempEntity;
                if (returnEntity == null) {
                    returnEntity = EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(this.RiaSession, tempEntity.Id, tempEntity.ContextRevisionPointId);
                }
                // Only a previous shared part whose SubtypeName is exactly the aggregation shared
                // part type name gets wrapped; a part with any other subtype name gives null.
                if (returnEntity != null && returnEntity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart") {
                    return new ClassAggregationSharedPartRevision(this.RiaSession, returnEntity);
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
                // When the unique element is not already a diagram node, it is looked up by Id and
                // ContextRevisionPointId in the stored session.
                IAbstractDiagramNodeRevision returnEntity = tempEntity as IAbstractDiagramNodeRevision;
                if (returnEntity == null) {
                    returnEntity = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(this.RiaSession, tempEntity.Id, tempEntity.ContextRevisionPointId);
                }
                // The node is wrapped only when its SubtypeName names ClassNode, so unique
                // elements of other node kinds come back as null.
                if (returnEntity != null && returnEntity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode") {
                    return new ClassNodeRevision(this.RiaSession, returnEntity);
                }
                return null;
            }
        }
    }
}

/*
 * Wraps a shared edge part revision so that it can be read as part of a class generalisation
 * within one RiaSession. Name, StereoType, AllProperties, Id and Version pass straight through to
 * the wrapped revision. The two collection properties build a new list on each read. Each list
 * keeps only the linked parts whose SubtypeName matches the generalisation type and wraps each
 * match in the corresponding wrapper. The single-link properties follow MultiEdge or
 * PreviousSharedPart and return null unless the linked entity has the expected subtype. This lets
 * callers walk between generalisation shared parts, their unique parts and the owning link.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions {
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    [DomainEntityWrapperRevision(typeof(IAbstractSharedEdgePartRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ClassGeneralisationSharedPart))]
    public class ClassGeneralisationSharedPartRevision : AbstractDomainEntityWrapperRevision {
        /// <summary>
        /// Used for the EntityService lookups and handed to each wrapper built here, so the whole
        /// graph that is reached stays on one session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Only the constructor assigns this, and it refuses null, so properties may dereference
        /// it.
        /// </summary>
        public IAbstractSharedEdgePartRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id {
            // Gives 0 only for a null Instance, which construction rules out.
            get { return (Instance == null) ? 0L : Instance.Id; }
        }

        [DomainElementInstanceProperty]
        public long Version {
            get { return (Instance == null) ? 0L : Instance.Version; }
        }

        /// <summary>
        /// Hands back the wrapped revision object for base-class consumers.
        /// </summary>
        public override object GetInstance() {
            return this.Instance;
        }

        /// <summary>
        /// Both arguments must be non-null, otherwise an ArgumentNullException names the offending
        /// parameter.
        /// </summary>
        public ClassGeneralisationSharedPartRevision(RiaSession session, IAbstractSharedEdgePartRevision instance) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            if (instance == null) {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }

        [Subsets(typeof(IAbstractSharedEdgePartRevision), "FollowingSharedParts", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassGeneralisationSharedPartRevision")]
        public virtual IList<ClassGeneralisationSharedPartRevision> FollowingClassGenSharedParts {
            get {
                // Each read allocates a new list and new wrappers, so changing the returned list
                // does not touch the wrapped revision, and two reads do not share wrapper objects.
                IList<ClassGeneralisationSharedPartRevision> returnList = new List<ClassGeneralisationSharedPartRevision>();
                if (Instance == null) {
                    return returnList;
                }
                // OfType drops elements of other types, including null entries, and the exact
                // string comparison on SubtypeName drops other subtypes. For example, following
                // parts [generalisation, other, generalisation] give two wrappers in their
                // original order.
                foreach (IAbstractSharedEdgePartRevision tempEntity in Instance.FollowingSharedParts.OfType<IAbstractSharedEdgePartRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart")) {
                    returnList.Add(new ClassGeneralisationSharedPartRevision(this.RiaSession, tempEntity));
                }
                return returnList;
            }
        }

        [Subsets(typeof(IAbstractSharedEdgePartRevision), "UniqueParts", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassGeneralisationUniquePartRevision")]
        public virtual IList<ClassGeneralisationUniquePartRevision> UniqueClassGenParts {
            get {
                IList<ClassGeneralisationUniquePartRevision> returnList = new List<ClassGeneralisationUniquePartRevision>();
                if (Instance == null) {
                    return returnList;
                }
                // Works the same way for unique parts: only those whose SubtypeName is
                // ClassGeneralisationUniquePart are wrapped, and an empty source gives an empty
                // list.
                foreach (IAbstractUniqueEdgePartRevision tempEntity in Instance.UniqueParts.OfType<IAbstractUniqueEdgePartRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationUniquePart")) {
                    returnList.Add(new ClassGeneralisationUniquePartRevision(this.RiaSession, tempEntity));
                }
                return returnList;
            }
        }

        [Subsets(typeof(IAbstractSharedEdgePartRevision), "MultiEdge", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassGeneralisationLinkRevision")]
        public virtual ClassGeneralisationLinkRevision ClassGeneralisationLink {
            get {
                // MultiEdge is the edge that owns this shared part; a missing edge gives null at
                // once.
                IAbstractDiagramEdgeRevision tempEntity = Instance?.MultiEdge;
                if (tempEntity == null) {
                    return null;
                }
                IAbstractDiagramEdgeRevision returnEntity = tempEntity;
                if (returnEntity == null) {
                    returnEntity = EntityService.QueryEntity<IAbstractDiagramEdgeRevision>(this.RiaSession, tempEntity.Id, tempEntity.ContextRevisionPointId);
                }
                // The edge is wrapped only when its SubtypeName is ClassGeneralisationLink; an
                // edge of any other subtype gives null rather than an exception.
                if (returnEntity != null && returnEntity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink") {
                    return new ClassGeneralisationLinkRevision(this.RiaSession, returnEntity);
                }
                return null;
            }
        }

        [Subsets(typeof(IAbstractUniqueEdgePartRevision), "PreviousSharedPart", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassGeneralisationSharedPartRevision")]
        public virtual ClassGeneralisationSharedPartRevision PreviousClassGenSharedPart {
            get {
                // Reads the preceding shared part. Together with FollowingClassGenSharedParts,
                // this lets callers step from one generalisation shared part to its neighbours of
                // the same subtype.
                IAbstractSharedEdgePartRevision tempEntity = Instance?.PreviousSharedPart;
                if (tempEntity == null) {
                    return null;
                }
                IAbstractSharedEdgePartRevision returnEntity = tempEntity;
                if (returnEntity == null) {
                    returnEntity = EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(this.RiaSession, tempEntity.Id, tempEntity.ContextRevisionPointId);
                }
                // A preceding part is wrapped only when its SubtypeName is
                // ClassGeneralisationSharedPart; otherwise the result is null.
                if (returnEntity != null && returnEntity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart") {
                    return new ClassGeneralisationSharedPartRevision(this.RiaSession, returnEntity);
                }
                return null;
            }
        }

        [DomainElementInstanceProperty]
        public string Name {
            // No null check is needed here because Instance cannot be null after construction.
            get { return Instance.Name; }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType {
            // Returns the wrapped revision's stereotype unchanged, with no wrapping or query.
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties {
            // Passes through the wrapped revision's read-only property collection without copying
            // it.
            get { return Instance.AllProperties; }
        }
    }
}

/*
 * Two read-only wrappers present saved revisions of the shared and unique parts of a
 * package-import edge on a diagram. Each one holds a session and a revision instance, which the
 * constructor requires, and passes Id, Version, Name, StereoType and AllProperties straight
 * through from that instance. The navigation properties turn related revisions into new wrappers
 * that share the same session. Most of them keep only revisions whose SubtypeName equals a fixed
 * full wrapper type name. The unique part can also resolve elements through
 * EntityService.QueryEntity, using the element's Id and ContextRevisionPointId, when the related
 * object is not already of the needed type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    /// <summary>
    /// Revision view of one shared segment of an import edge: it can walk forward to later shared
    /// segments and unique parts, up to the owning multi-edge, and back to the previous shared
    /// segment.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractSharedEdgePartRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PackageImportSharedPart))]
    public class PackageImportSharedPartRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept only so that each wrapper created by a navigation property gets the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractSharedEdgePartRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            get { return Instance != null ? Instance.Id : 0L; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0L; }
        }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Both arguments are required, and each ArgumentNullException names the parameter that was
        /// null.
        /// </summary>
        public PackageImportSharedPartRevision(RiaSession session, IAbstractSharedEdgePartRevision instance)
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

        [Subsets(typeof(IAbstractSharedEdgePartRevision), "FollowingSharedParts", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageImportSharedPartRevision")]
        public virtual IList<PackageImportSharedPartRevision> FollowingImportSharedParts
        {
            get
            {
                // A new list and new wrapper objects are built on every read, so two reads give
                // different objects for the same parts, and changing the returned list does not
                // change the wrapped revision.
                IList<PackageImportSharedPartRevision> result = new List<PackageImportSharedPartRevision>();
                if (Instance == null)
                {
                    return result;
                }
                // OfType skips null entries and entries of other types, and the Where keeps only
                // package-import shared parts, in their original order. For example, three
                // following parts where one has another SubtypeName give a list of two.
                foreach (IAbstractSharedEdgePartRevision part in Instance.FollowingSharedParts
                    .OfType<IAbstractSharedEdgePartRevision>()
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart"))
                {
                    result.Add(new PackageImportSharedPartRevision(RiaSession, part));
                }
                return result;
            }
        }

        [Subsets(typeof(IAbstractSharedEdgePartRevision), "UniqueParts", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageImportUniquePartRevision")]
        public virtual IList<PackageImportUniquePartRevision> UniqueImportParts
        {
            get
            {
                IList<PackageImportUniquePartRevision> result = new List<PackageImportUniquePartRevision>();
                if (Instance == null)
                {
                    return result;
                }
                // Same filtering as for following shared parts, except that the items of
                // UniqueParts are matched against the unique-part interface and the unique-part
                // subtype name.
                foreach (IAbstractUniqueEdgePartRevision part in Instance.UniqueParts
                    .OfType<IAbstractUniqueEdgePartRevision>()
                    .Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart"))
                {
                    result.Add(new PackageImportUniquePartRevision(RiaSession, part));
                }
                return result;
            }
        }

        [Subsets(typeof(IAbstractSharedEdgePartRevision), "MultiEdge", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageImportLinkRevision")]
        public virtual PackageImportLinkRevision PackageImportLink
        {
            get
            {
                // The null-conditional gives null when there is no instance or when the part has
                // no owning multi-edge, and the check below returns null in that case.
                IAbstractDiagramEdgeRevision edge = Instance?.MultiEdge;
                if (edge == null)
                {
                    return null;
                }
                // An edge of any other subtype returns null, not a wrapper of the wrong kind.
                if (edge.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink")
                {
                    return new PackageImportLinkRevision(RiaSession, edge);
                }
                return null;
            }
        }

        [Subsets(typeof(IAbstractUniqueEdgePartRevision), "PreviousSharedPart", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageImportSharedPartRevision")]
        public virtual PackageImportSharedPartRevision PreviousImportSharedPart
        {
            get
            {
                // Gives null when there is no instance or no earlier shared part.
                IAbstractSharedEdgePartRevision part = Instance?.PreviousSharedPart;
                if (part == null)
                {
                    return null;
                }
                // Only a previous part of the package-import shared-part subtype is wrapped; any
                // other subtype gives null.
                if (part.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart")
                {
                    return new PackageImportSharedPartRevision(RiaSession, part);
                }
                return null;
            }
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            // Name, StereoType and AllProperties are passed straight through from the wrapped
            // revision, with no null check of their own.
            get { return Instance.Name; }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }
    }


    /// <summary>
    /// Revision view of the unique end part of an import edge: it leads to the semantic import, to
    /// the previous shared segment and to the package node it is attached to.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractUniqueEdgePartRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PackageImportUniquePart))]
    public class PackageImportUniquePartRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed on to every wrapper and entity query made by the navigation properties.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractUniqueEdgePartRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            get { return Instance != null ? Instance.Id : 0L; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0L; }
        }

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
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Both arguments are required, just as in the shared-part wrapper.
        /// </summary>
        public PackageImportUniquePartRevision(RiaSession session, IAbstractUniqueEdgePartRevision instance)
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

        [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual ImportRevision PackageImport
        {
            get
            {
                // Gives null when there is no instance or when the part has no semantic element.
                IElementRevision element = Instance?.SemanticElement;
                if (element == null)
                {
                    return null;
                }
                // An element that is already an ImportRevision is returned as it is, with no
                // query.
                ImportRevision import = element as ImportRevision;
                if (import != null)
                {
                    return import;
                }
                // Otherwise the import is looked up by the element's Id and
                // ContextRevisionPointId, so the result comes from the same revision point as the
                // element.
                return EntityService.QueryEntity<ImportRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IAbstractUniqueEdgePartRevision), "PreviousSharedPart", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageImportSharedPartRevision")]
        public virtual PackageImportSharedPartRevision PreviousImportSharedPart
        {
            get
            {
                IAbstractSharedEdgePartRevision part = Instance?.PreviousSharedPart;
                if (part == null)
                {
                    return null;
                }
                // As in the shared-part wrapper, a previous part of another subtype gives null.
                if (part.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart")
                {
                    return new PackageImportSharedPartRevision(RiaSession, part);
                }
                return null;
            }
        }

        public virtual PackageNodeRevision UniquePackageNode
        {
            get
            {
                // The unique element is the diagram element this end of the edge is attached to;
                // when it is missing, the result is null.
                IDiagramElementRevision element = Instance?.UniqueElement;
                if (element == null)
                {
                    return null;
                }
                // The cast avoids a query when the element already is a node revision; otherwise
                // the node is looked up by Id and revision point.
                IAbstractDiagramNodeRevision node = element as IAbstractDiagramNodeRevision;
                if (node == null)
                {
                    node = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, element.Id, element.ContextRevisionPointId);
                }
                // The node can still be null after the query. Only nodes of the package-node
                // subtype are wrapped, so an edge attached to any other kind of node gives null.
                if (node != null && node.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
                {
                    return new PackageNodeRevision(RiaSession, node);
                }
                return null;
            }
        }
    }
}

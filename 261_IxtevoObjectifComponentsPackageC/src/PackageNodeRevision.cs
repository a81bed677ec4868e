/*
 * Presents a stored diagram-node revision as a package node revision, for read-only use. Scalar
 * members are passed straight through to the wrapped instance. Relation members either resolve a
 * related element through EntityService with the shared RiaSession, or filter the node's edge
 * collections by an exact SubtypeName string and wrap each match in a typed revision wrapper. The
 * session and instance are set once by the constructor. Every relation getter builds its result
 * again on each call and caches nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    /// <summary>
    /// The attributes tie this wrapper to the IAbstractDiagramNodeRevision interface it reads from
    /// and to the PackageNode entity whose revisions it represents.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PackageNode))]
    public class PackageNodeRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Handed to every wrapper and query this class creates, so related revisions are resolved
        /// in the same session as this node.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramNodeRevision Instance { get; private set; }

        #region Properties

        /// <summary>
        /// Returns 0 instead of throwing when no instance is present. Version below follows the
        /// same rule.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => this.Instance != null ? Instance.Id : 0;

        [DomainElementInstanceProperty]
        public long Version => this.Instance != null ? Instance.Version : 0;

        /// <summary>
        /// Gives callers the underlying revision object itself, not this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Reads Instance with no null check. The constructor rejects a null instance, and the
        /// private setter stops it being changed later.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name => Instance.Name;

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Both arguments are required. A null for either throws ArgumentNullException before any
        /// field is assigned, so a half-built wrapper never exists.
        /// </summary>
        public PackageNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException(nameof (session));
            if (instance == null)
                throw new ArgumentNullException(nameof (instance));
            this.RiaSession = session;
            this.Instance = instance;
        }

        #endregion Properties

        #region Relations

        /// <summary>
        /// Returns the node's SemanticElement as a package revision. If the element already
        /// implements IPackageRevision it is cast and returned directly. Otherwise it is looked up
        /// again by Id and ContextRevisionPointId, so the package is read at the same revision
        /// point as the element. A missing SemanticElement gives null.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
        public virtual IPackageRevision Package
        {
            get
            {
                IElementRevision o = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
                if (o == null)
                    return null;
                if (o is IPackageRevision)
                    return (IPackageRevision)o;
                return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, o.Id, o.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Resolves the Parent element to a diagram revision, first by a cast and then by a session
        /// query. A wrapper is returned only when the diagram's SubtypeName equals the full
        /// PackageDiagram type name exactly. Diagrams of any other subtype, or a missing parent,
        /// give null. Each call creates a new PackageDiagramRevision.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision")]
        public virtual PackageDiagramRevision PackageDiagram
        {
            get
            {
                IElementRevision o = ((IDiagramElementRevision)this.Instance)?.Parent;
                if (o == null)
                    return null;
                IAbstractDiagramRevision diagramRevision = o as IAbstractDiagramRevision;
                if (diagramRevision == null)
                    diagramRevision = EntityService.QueryEntity< IAbstractDiagramRevision>(this.RiaSession, o.Id, o.ContextRevisionPointId);
                if (diagramRevision != null && diagramRevision.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
                    return new PackageDiagramRevision(this.RiaSession, diagramRevision);
                return null;
            }
        }

        /// <summary>
        /// OfType drops joined edges that are not diagram edges. The SubtypeName comparison is
        /// ordinal and case-sensitive, so only exact PackageImportLink names pass. For example, if
        /// JoinedEdges holds two import links and one merge link, this returns two wrappers and
        /// JoinedMergeLinks returns one. The list is new on every call, so adding to it or removing
        /// from it does not change the node.
        /// </summary>
        public virtual IList<PackageImportLinkRevision> JoinedImportLinks
        {
            get
            {
                IList<PackageImportLinkRevision> PackageImportLinkRevisionList = new List<PackageImportLinkRevision>();
                if (this.Instance == null)
                    return PackageImportLinkRevisionList;
                foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.JoinedEdges.OfType<IAbstractDiagramEdgeRevision>().Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink"))
                    PackageImportLinkRevisionList.Add(new PackageImportLinkRevision(this.RiaSession, diagramEdgeRevision));
                return PackageImportLinkRevisionList;
            }
        }

        /// <summary>
        /// Works like JoinedImportLinks over the same JoinedEdges, but keeps only edges whose
        /// SubtypeName is the PackageMergeLink type name. No match gives an empty list, not null.
        /// </summary>
        public virtual IList<PackageMergeLinkRevision> JoinedMergeLinks
        {
            get
            {
                IList<PackageMergeLinkRevision> mergeLinkRevisionList = new List<PackageMergeLinkRevision>();
                if (this.Instance == null)
                    return mergeLinkRevisionList;
                foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.JoinedEdges.OfType<IAbstractDiagramEdgeRevision>().Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink"))
                    mergeLinkRevisionList.Add(new PackageMergeLinkRevision(this.RiaSession, diagramEdgeRevision));
                return mergeLinkRevisionList;
            }
        }

        /// <summary>
        /// Reads ForkedEdges instead of JoinedEdges and keeps only unique edge parts whose
        /// SubtypeName is PackageImportUniquePart. Each match is wrapped as a
        /// PackageImportUniquePartRevision.
        /// </summary>
        public virtual IList<PackageImportUniquePartRevision> ForkedImportLinks
        {
            get
            {
                IList<PackageImportUniquePartRevision> uniquePartRevisionList = new List<PackageImportUniquePartRevision>();
                if (this.Instance == null)
                    return uniquePartRevisionList;
                foreach (IAbstractUniqueEdgePartRevision edgePartRevision in Instance.ForkedEdges.OfType<IAbstractUniqueEdgePartRevision>().Where<IAbstractUniqueEdgePartRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart"))
                    uniquePartRevisionList.Add(new PackageImportUniquePartRevision(this.RiaSession, edgePartRevision));
                return uniquePartRevisionList;
            }
        }

        /// <summary>
        /// Same pattern as ForkedImportLinks over ForkedEdges, selecting the PackageMergeUniquePart
        /// subtype name instead.
        /// </summary>
        public virtual IList<PackageMergeUniquePartRevision> ForkedMergePart
        {
            get
            {
                IList<PackageMergeUniquePartRevision> packageMergeForkWrapperList = new List<PackageMergeUniquePartRevision>();
                if (this.Instance == null)
                    return packageMergeForkWrapperList;
                foreach (IAbstractUniqueEdgePartRevision edgePartRevision in Instance.ForkedEdges.OfType<IAbstractUniqueEdgePartRevision>().Where<IAbstractUniqueEdgePartRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart"))
                    packageMergeForkWrapperList.Add(new PackageMergeUniquePartRevision(this.RiaSession, edgePartRevision));
                return packageMergeForkWrapperList;
            }
        }

        /// <summary>
        /// OutgoingSimpleEdges is already typed as diagram edges, so no OfType step is needed
        /// before filtering by subtype name. Only edges whose SubtypeName is exactly the
        /// PackageImportLink name are wrapped.
        /// </summary>
        public virtual IList<PackageImportLinkRevision> OutgoingImportLinks
        {
            get
            {
                IList<PackageImportLinkRevision> PackageImportLinkRevisionList = new List<PackageImportLinkRevision>();
                if (this.Instance == null)
                    return PackageImportLinkRevisionList;
                foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.OutgoingSimpleEdges.Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink"))
                    PackageImportLinkRevisionList.Add(new PackageImportLinkRevision(this.RiaSession, diagramEdgeRevision));
                return PackageImportLinkRevisionList;
            }
        }

        /// <summary>
        /// Filters OutgoingSimpleEdges for the PackageMergeLink subtype name and wraps each match
        /// as a PackageMergeLinkRevision.
        /// </summary>
        public virtual IList<PackageMergeLinkRevision> OutgoingMergeLinks
        {
            get
            {
                IList<PackageMergeLinkRevision> mergeLinkRevisionList = new List<PackageMergeLinkRevision>();
                if (this.Instance == null)
                    return mergeLinkRevisionList;
                foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.OutgoingSimpleEdges.Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink"))
                    mergeLinkRevisionList.Add(new PackageMergeLinkRevision(this.RiaSession, diagramEdgeRevision));
                return mergeLinkRevisionList;
            }
        }

        public virtual IList<PackageContainmentLinkRevision> IncomingContainmentLinks
        {
            get
            {
                IList<PackageContainmentLinkRevision> containmentLinkRevisionList = new List<PackageContainmentLinkRevision>();
                if (this.Instance == null)
                    return containmentLinkRevisionList;
                foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.OutgoingSimpleEdges.Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageContainmentLink"))
                    containmentLinkRevisionList.Add(new PackageContainmentLinkRevision(this.RiaSession, diagramEdgeRevision));
                return containmentLinkRevisionList;
            }
        }

        /// <summary>
        /// The incoming counterpart of OutgoingImportLinks. It filters IncomingSimpleEdges for the
        /// PackageImportLink subtype name.
        /// </summary>
        public virtual IList<PackageImportLinkRevision> IncomingPackageImportLinks
        {
            get
            {
                IList<PackageImportLinkRevision> PackageImportLinkRevisionList = new List<PackageImportLinkRevision>();
                if (this.Instance == null)
                    return PackageImportLinkRevisionList;
                foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.IncomingSimpleEdges.Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink"))
                    PackageImportLinkRevisionList.Add(new PackageImportLinkRevision(this.RiaSession, diagramEdgeRevision));
                return PackageImportLinkRevisionList;
            }
        }

        /// <summary>
        /// Filters IncomingSimpleEdges for the PackageMergeLink subtype name. A node with no
        /// incoming edges yields an empty list.
        /// </summary>
        public virtual IList<PackageMergeLinkRevision> IncomingMergeLinks
        {
            get
            {
                IList<PackageMergeLinkRevision> mergeLinkRevisionList = new List<PackageMergeLinkRevision>();
                if (this.Instance == null)
                    return mergeLinkRevisionList;
                foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.IncomingSimpleEdges.Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink"))
                    mergeLinkRevisionList.Add(new PackageMergeLinkRevision(this.RiaSession, diagramEdgeRevision));
                return mergeLinkRevisionList;
            }
        }

        public virtual IList<PackageContainmentLinkRevision> OutgoingContainmentLinks
        {
            get
            {
                IList<PackageContainmentLinkRevision> containmentLinkRevisionList = new List<PackageContainmentLinkRevision>();
                if (this.Instance == null)
                    return containmentLinkRevisionList;
                foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.IncomingSimpleEdges.Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageContainmentLink"))
                    containmentLinkRevisionList.Add(new PackageContainmentLinkRevision(this.RiaSession, diagramEdgeRevision));
                return containmentLinkRevisionList;
            }
        }

        #endregion Relations
    }
}

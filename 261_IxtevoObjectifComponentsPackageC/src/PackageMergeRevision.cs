/*
 * Presents a dependency revision as a package merge at one revision point. Its two collection
 * getters filter the dependency's DiagramElements by interface and SubtypeName, and wrap each
 * match as a merge link or merge unique part revision. MergedPackage and ReceivingPackage resolve
 * the client and server ends to package revisions, querying through EntityService when needed.
 * PackageMergeLinkRevision builds this type from its PackageMerge getter, and this type builds
 * those links, so the two navigate to each other.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
    
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(PackageMerge))]
    public class PackageMergeRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Assigned only in the constructor, which rejects null.
        /// </summary>
        public IDomainDependencyRevision Instance { get; private set; }
        [DomainElementInstanceProperty]
        public long Id => (Instance != null) ? Instance.Id : 0;
        [DomainElementInstanceProperty]
        public long Version => (Instance != null) ? Instance.Version : 0;
        public override object GetInstance()
        {
            return Instance;
        }
        [DomainElementInstanceProperty]
        public string Name => Instance.Name;
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType => Instance.StereoType;
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;
        public PackageMergeRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            // Both arguments are checked before any assignment.
            if (session == null) throw new ArgumentNullException(nameof(session));
            if (instance == null) throw new ArgumentNullException(nameof(instance));
            RiaSession = session;
            Instance = instance;
        }
        
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.DiagramElements), "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageMergeLinkRevision")]
        public virtual IList<PackageMergeLinkRevision> PackageMergeLinks
        {
            get
            {
                // A fresh list comes back on every read, so edits to it never reach the
                // dependency. When Instance is null, the result is an empty list rather than null.
                var lst = new List<PackageMergeLinkRevision>();
                if (Instance == null) return lst;
                // OfType drops elements that are not edges, and Where keeps only the
                // PackageMergeLink subtype, in DiagramElements order. For example, a link edge, a
                // unique part and a node give a list of one.
                foreach (var edg in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink"))
                    lst.Add(new PackageMergeLinkRevision(RiaSession, edg));
                return lst;
            }
        }
        
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.DiagramElements), "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageMergeUniquePartRevision")]
        public virtual IList<PackageMergeUniquePartRevision> PackageMergeUniqueParts
        {
            get
            {
                var lst = new List<PackageMergeUniquePartRevision>();
                if (Instance == null) return lst;
                // Filters the same DiagramElements, but keeps unique edge parts of the
                // PackageMergeUniquePart subtype.
                foreach (var edg in Instance.DiagramElements.OfType<IAbstractUniqueEdgePartRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart"))
                    lst.Add(new PackageMergeUniquePartRevision(RiaSession, edg));
                return lst;
            }
        }
        
        [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ClientElement))]
        public virtual IPackageRevision MergedPackage
        {
            get
            {
                // The client end of the dependency is returned as a plain IPackageRevision, with
                // no wrapper and no SubtypeName check.
                var elem = Instance?.ClientElement;
                if (elem == null) return null;
                var depr = elem as IPackageRevision;
                if (depr != null) return depr;
                // Queried by id at the element's own revision point when the client is not already
                // an IPackageRevision. The query result is returned as it comes.
                return EntityService.QueryEntity<IPackageRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId);
            }
        }
        
        [Subsets(typeof(IDependsRelationshipRevision), nameof(IDependsRelationshipRevision.ServerElement))]
        public virtual IPackageRevision ReceivingPackage
        {
            get
            {
                // The server end is resolved with the same steps as MergedPackage.
                var elem = Instance?.ServerElement;
                if (elem == null) return null;
                var depr = elem as IPackageRevision;
                if (depr != null) return depr;
                return EntityService.QueryEntity<IPackageRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId);
            }
        }
        
        [DomainElementInstanceProperty]
        [LargeTextFormat("RTF")]
        public String Note => (Instance != null) ? Instance.Note : null;
    }
}

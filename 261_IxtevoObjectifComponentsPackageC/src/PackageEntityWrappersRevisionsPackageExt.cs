/*
 * Adds to package revisions six lookups, each reading one related collection of the revision. Each
 * lookup keeps the items of a given revision interface whose subtype name equals a package type's
 * full name, then wraps them with the caller's session. Several lookups share a wrapper type but
 * read different collections, so the collection decides which relation is returned. Merges come
 * from Servers or Clients, and diagram references from Dependencies or Servers. Each call builds a
 * new list, which is empty when nothing matches.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    [EntityWrapperExtension(typeof(IPackageRevision))]
    public static class PackageEntityWrappersRevisionsPackageExt
    {
        #region Generated Subset Wrappers
        [ExtensionMethodWrapperType(typeof(PackageDiagramRevision))]
        [Subsets(typeof(IElementRevision), "ChildDiagramElements")]
        public static IList<PackageDiagramRevision> GetPackageDiagrams(this IPackageRevision iPackageRevision, RiaSession session)
        {
            var wrappers = new List<PackageDiagramRevision>();
            // Diagrams are taken from ChildDiagramElements, not from DiagramElements, which
            // GetPackageNodes reads.
            foreach (var elem in iPackageRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == typeof(PackageDiagram).FullName))
            {
                wrappers.Add(new PackageDiagramRevision(session, elem));
            }
            return wrappers;
        }
        [ExtensionMethodWrapperType(typeof(PackageDiagramReferenceRevision))]
        [Subsets(typeof(IElementRevision), "Dependencies")]
        public static IList<PackageDiagramReferenceRevision> GetChildPackageDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session)
        {
            var wrappers = new List<PackageDiagramReferenceRevision>();
            // This method reads Dependencies, whereas GetPackageDiagramReferences reads Servers,
            // so the two draw on different collections for the same wrapper type.
            foreach (var elem in iPackageRevision.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == typeof(PackageDiagramReference).FullName))
            {
                wrappers.Add(new PackageDiagramReferenceRevision(session, elem));
            }
            return wrappers;
        }
        [ExtensionMethodWrapperType(typeof(PackageNodeRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<PackageNodeRevision> GetPackageNodes(this IPackageRevision iPackageRevision, RiaSession session)
        {
            var wrappers = new List<PackageNodeRevision>();
            // Nodes are matched as diagram node revisions whose subtype is PackageNode; other
            // diagram elements in the same collection are skipped.
            foreach (var elem in iPackageRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == typeof(PackageNode).FullName))
            {
                wrappers.Add(new PackageNodeRevision(session, elem));
            }
            return wrappers;
        }
        [ExtensionMethodWrapperType(typeof(PackageMergeRevision))]
        [Subsets(typeof(IElementRevision), "Servers")]
        public static IList<PackageMergeRevision> GetReceivingPackageMerges(this IPackageRevision iPackageRevision, RiaSession session)
        {
            var wrappers = new List<PackageMergeRevision>();
            // Receiving merges come from Servers; GetMergedPackageMerges applies the same
            // PackageMerge filter to Clients instead.
            foreach (var elem in iPackageRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == typeof(PackageMerge).FullName))
            {
                wrappers.Add(new PackageMergeRevision(session, elem));
            }
            return wrappers;
        }
        [ExtensionMethodWrapperType(typeof(PackageDiagramReferenceRevision))]
        [Subsets(typeof(IElementRevision), "Servers")]
        public static IList<PackageDiagramReferenceRevision> GetPackageDiagramReferences(this IPackageRevision iPackageRevision, RiaSession session)
        {
            var wrappers = new List<PackageDiagramReferenceRevision>();
            // This uses the same Servers collection as GetReceivingPackageMerges but filters to
            // the PackageDiagramReference subtype.
            foreach (var elem in iPackageRevision.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == typeof(PackageDiagramReference).FullName))
            {
                wrappers.Add(new PackageDiagramReferenceRevision(session, elem));
            }
            return wrappers;
        }
        [ExtensionMethodWrapperType(typeof(PackageMergeRevision))]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static IList<PackageMergeRevision> GetMergedPackageMerges(this IPackageRevision iPackageRevision, RiaSession session)
        {
            var wrappers = new List<PackageMergeRevision>();
            // Reading Clients rather than Servers is the only difference from
            // GetReceivingPackageMerges.
            foreach (var elem in iPackageRevision.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == typeof(PackageMerge).FullName))
            {
                wrappers.Add(new PackageMergeRevision(session, elem));
            }
            return wrappers;
        }
        #endregion
    }
}

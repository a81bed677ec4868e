using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
    /// <summary>
    /// Extension methods for the <see cref="Import"/> interface.
    /// </summary>
	[EntityWrapperExtension(typeof(Import))]
    public static class PackageEntityWrappersImportExt
    {
        /// <summary>
/// Gets a list of package import links from the given import.
/// </summary>
/// <param name="import">The recipient element.</param>
/// <param name="session">The client session.</param>
        [ExtensionMethodWrapperType(typeof(PackageImportLink))]
        [Subsets(typeof(IElement), "DiagramElements")]
        public static IList<PackageImportLink> GetPackageImportLinks(this Import import, RiaSession session)
        {
            // A new list is built on every call and is empty when nothing matches; callers may
            // change it without affecting the import's DiagramElements.
            IList<PackageImportLink> l = new List<PackageImportLink>();

            // Only edges whose SubtypeName matches this wrapper's full type name exactly are kept,
            // so renaming or moving PackageImportLink without changing this string makes the
            // method return an empty list.
            foreach (IAbstractDiagramEdge dl in import.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink"))
            {
                // Each match is wrapped in a new PackageImportLink bound to the given session, so
                // two calls give two distinct wrapper objects for the same edge.
                l.Add(new PackageImportLink(session, dl));
            }
            return l;
        }
        /// <summary>
/// Gets a list of package import unique parts from the given import.
/// </summary>
/// <param name="import">The recipient element.</param>
/// <param name="session">The client session.</param>
        [ExtensionMethodWrapperType(typeof(PackageImportUniquePart))]
        [Subsets(typeof(IElement), "DiagramElements")]
        public static IList<PackageImportUniquePart> GetPackageImportUniqueParts(this Import import, RiaSession session)
        {
            IList<PackageImportUniquePart> l = new List<PackageImportUniquePart>();

            // OfType drops null entries and items that do not implement IAbstractUniqueEdgePart,
            // so they are never compared by subtype; the string match is exact and case-sensitive.
            foreach (IAbstractUniqueEdgePart dl in import.DiagramElements.OfType<IAbstractUniqueEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportUniquePart"))
            {
                l.Add(new PackageImportUniquePart(session, dl));
            }
            return l;
        }
    }

    /// <summary>
    /// Extension methods for the <see cref="IPackage"/> interface.
    /// </summary>
	[EntityWrapperExtension(typeof(IPackage))]
    public static class PackageEntityWrappersPackageExt
    {
        /// <summary>
/// Gets a list of package nodes from the given package.
/// </summary>
/// <param name="iPackage">The recipient element.</param>
/// <param name="session">The client session.</param>
        [ExtensionMethodWrapperType(typeof(PackageNode))]
        [Subsets(typeof(IElement), "DiagramElements")]
        public static IList<PackageNode> GetPackageNodes(this IPackage iPackage, RiaSession session)
        {
            IList<PackageNode> l = new List<PackageNode>();

            // Filtering keeps the order of DiagramElements; if an item appears twice there, it is
            // wrapped twice.
            foreach (IAbstractDiagramNode dl in iPackage.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode"))
            {
                l.Add(new PackageNode(session, dl));
            }
            return l;
        }
        /// <summary>
/// Gets a list of package diagrams from the given package.
/// </summary>
/// <param name="iPackage">The recipient element.</param>
/// <param name="session">The client session.</param>
        [ExtensionMethodWrapperType(typeof(PackageDiagram))]
        [Subsets(typeof(IElement), "ChildDiagramElements")]
        public static IList<PackageDiagram> GetPackageDiagrams(this IPackage iPackage, RiaSession session)
        {
            IList<PackageDiagram> l = new List<PackageDiagram>();

            // Unlike the other package lookups, this reads ChildDiagramElements, matching the
            // Subsets attribute above.
            foreach (IAbstractDiagram dl in iPackage.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"))
            {
                l.Add(new PackageDiagram(session, dl));
            }
            return l;
        }
        /// <summary>
/// Gets a list of received package merges from the given package.
/// </summary>
/// <param name="iPackage">The recipient element.</param>
/// <param name="session">The client session.</param>
        [ExtensionMethodWrapperType(typeof(PackageMerge))]
        [Subsets(typeof(IElement), "Servers")]
        public static IList<PackageMerge> GetReceivingPackageMerges(this IPackage iPackage, RiaSession session)
        {
            IList<PackageMerge> l = new List<PackageMerge>();

            // Reads Servers and keeps only PackageMerge dependencies; GetPackageDiagramReferences
            // reads the same collection for a different subtype, so the two results never share an
            // element.
            foreach (IDomainDependency dl in iPackage.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge"))
            {
                l.Add(new PackageMerge(session, dl));
            }
            return l;
        }
        /// <summary>
/// Gets a list of inward package to package dependencies diagram reference from the given package.
/// </summary>
/// <param name="iPackage">The recipient element.</param>
/// <param name="session">The client session.</param>
        [ExtensionMethodWrapperType(typeof(PackageDiagramReference))]
        [Subsets(typeof(IElement), "Dependencies")]
        public static IList<PackageDiagramReference> GetChildPackageDiagramReferences(this IPackage iPackage, RiaSession session)
        {
            IList<PackageDiagramReference> l = new List<PackageDiagramReference>();

            // Reads Dependencies, not Servers or Clients, which the Subsets attribute also names.
            foreach (IDomainDependency dl in iPackage.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagramReference"))
            {
                l.Add(new PackageDiagramReference(session, dl));
            }
            return l;
        }
        /// <summary>
/// Gets a list of merged package merges from the given package.
/// </summary>
/// <param name="iPackage">The recipient element.</param>
/// <param name="session">The client session.</param>
        [ExtensionMethodWrapperType(typeof(PackageMerge))]
        [Subsets(typeof(IElement), "Clients")]
        public static IList<PackageMerge> GetMergedPackageMerges(this IPackage iPackage, RiaSession session)
        {
            IList<PackageMerge> l = new List<PackageMerge>();

            // Same subtype filter as GetReceivingPackageMerges, but over Clients, so a merge is
            // listed here from the other end of the dependency.
            foreach (IDomainDependency dl in iPackage.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge"))
            {
                l.Add(new PackageMerge(session, dl));
            }
            return l;
        }
        /// <summary>
/// Gets a list of package to package dependencies diagram reference from the given package.
/// </summary>
/// <param name="iPackage">The recipient element.</param>
/// <param name="session">The client session.</param>
        [ExtensionMethodWrapperType(typeof(PackageDiagramReference))]
        [Subsets(typeof(IElement), "Servers")]
        public static IList<PackageDiagramReference> GetPackageDiagramReferences(this IPackage iPackage, RiaSession session)
        {
            IList<PackageDiagramReference> l = new List<PackageDiagramReference>();

            // The subtype string must equal the full name of PackageDiagramReference, as in
            // GetChildPackageDiagramReferences, or no items are returned.
            foreach (IDomainDependency dl in iPackage.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagramReference"))
            {
                l.Add(new PackageDiagramReference(session, dl));
            }
            return l;
        }
    }
}

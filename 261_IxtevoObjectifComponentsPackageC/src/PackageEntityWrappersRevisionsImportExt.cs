/*
 * Adds to import revisions two lookups over the same DiagramElements collection, one for package
 * import links and one for package import unique parts. Both narrow first by revision interface,
 * then by exact subtype name, and wrap each match with the caller's session.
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
    [EntityWrapperExtension(typeof(ImportRevision))]
    public static class PackageEntityWrappersRevisionsImportExt
    {
        #region Generated Subset Wrappers
        [ExtensionMethodWrapperType(typeof(PackageImportLinkRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<PackageImportLinkRevision> GetPackageImportLinks(this ImportRevision importRevision, RiaSession session)
        {
            var wrappers = new List<PackageImportLinkRevision>();
            // Only edge revisions whose subtype name equals PackageImportLink's full name are
            // kept. A new list is built on every call, so callers may change it without affecting
            // the revision.
            foreach (var elem in importRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == typeof(PackageImportLink).FullName))
            {
                wrappers.Add(new PackageImportLinkRevision(session, elem));
            }
            return wrappers;
        }
        [ExtensionMethodWrapperType(typeof(PackageImportUniquePartRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<PackageImportUniquePartRevision> GetPackageImportUniqueParts(this ImportRevision importRevision, RiaSession session)
        {
            var wrappers = new List<PackageImportUniquePartRevision>();
            // Matching here uses PackageImportUniquePart's full name rather than the link's, which
            // splits the shared collection by subtype.
            foreach (var elem in importRevision.DiagramElements.OfType<IAbstractUniqueEdgePartRevision>().Where(p => p.SubtypeName == typeof(PackageImportUniquePart).FullName))
            {
                wrappers.Add(new PackageImportUniquePartRevision(session, elem));
            }
            return wrappers;
        }
        #endregion
    }
}

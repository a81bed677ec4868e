/*
 * Adds to pattern revisions a lookup of the package diagrams they contain. It uses the same
 * ChildDiagramElements filter as the package-level GetPackageDiagrams.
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
    [EntityWrapperExtension(typeof(PatternRevision))]
    public static class PackageEntityWrappersRevisionsPatternExt
    {
        #region Generated Subset Wrappers
        [ExtensionMethodWrapperType(typeof(PackageDiagramRevision))]
        [Subsets(typeof(IElementRevision), "ChildDiagramElements")]
        public static IList<PackageDiagramRevision> GetPatternPackageDiagrams(this PatternRevision patternRevision, RiaSession session)
        {
            var wrappers = new List<PackageDiagramRevision>();
            // Only diagram revisions whose subtype name equals PackageDiagram's full name are
            // wrapped, each with the caller's session. A pattern without such diagrams yields an
            // empty list.
            foreach (var elem in patternRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == typeof(PackageDiagram).FullName))
            {
                wrappers.Add(new PackageDiagramRevision(session, elem));
            }
            return wrappers;
        }
        #endregion
    }
}

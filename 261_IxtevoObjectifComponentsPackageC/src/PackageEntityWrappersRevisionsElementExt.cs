/*
 * Adds to element revisions a lookup of the package diagrams that use the element as diagram
 * context. Each matching revision is wrapped in a PackageDiagramRevision bound to the given
 * session.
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
    [EntityWrapperExtension(typeof(IElementRevision))]
    public static class PackageEntityWrappersRevisionsElementExt
    {
        #region Generated Subset Wrappers
        [ExtensionMethodWrapperType(typeof(PackageDiagramRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<PackageDiagramRevision> GetPackageDiagramsWhereElementIsDiagramContext(this IElementRevision iElementRevision, RiaSession session)
        {
            var wrappers = new List<PackageDiagramRevision>();
            // OfType skips items of other types, and the subtype-name test keeps only diagrams
            // whose subtype is PackageDiagram. With no match the method returns an empty list,
            // never null.
            foreach (var elem in iElementRevision.DiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == typeof(PackageDiagram).FullName))
            {
                wrappers.Add(new PackageDiagramRevision(session, elem));
            }
            return wrappers;
        }
        #endregion
    }
}

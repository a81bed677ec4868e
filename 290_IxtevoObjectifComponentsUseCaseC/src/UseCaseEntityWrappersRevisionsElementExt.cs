/*
 * Gives any element revision a way to find the use case diagrams among its DiagramElements. Only
 * diagram revisions whose SubtypeName is the full UseCaseDiagram wrapper type name are kept. Each
 * kept revision is wrapped in a UseCaseDiagramRevision that uses the caller's session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
    [EntityWrapperExtension(typeof(IElementRevision))]
    public static class UseCaseEntityWrappersRevisionsElementExt
    {
        [ExtensionMethodWrapperType(typeof(UseCaseDiagramRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<UseCaseDiagramRevision> GetUseCaseDiagramsWhereElementIsDiagramContext(this IElementRevision iElementRevision, RiaSession session)
        {
            IList<UseCaseDiagramRevision> ret = new List<UseCaseDiagramRevision>();
            // OfType filters out nulls and every entry that is not an IAbstractDiagramRevision, so
            // edges and other elements never reach the subtype comparison.
            foreach (IAbstractDiagramRevision abstractDiagramRevision in iElementRevision.DiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"))
            {
                ret.Add(new UseCaseDiagramRevision(session, abstractDiagramRevision));
            }
            return ret;
        }
    }
}

/*
 * Adds a method to use case generalization revisions that picks out their generalization link
 * edges. The method scans DiagramElements and keeps the edge revisions whose SubtypeName is the
 * UseCaseGeneralizationLink wrapper's full type name. It wraps each of them in a
 * UseCaseGeneralizationLinkRevision that shares the caller's session.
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
    [EntityWrapperExtension(typeof(IUseCaseGeneralizationRevision))]
    public static class UseCaseEntityWrappersRevisionsUseCaseGeneralizationExt
    {
        /// <summary>
        /// The attribute arguments match the wrapper type returned and the DiagramElements property
        /// that supplies the candidates.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(UseCaseGeneralizationLinkRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<UseCaseGeneralizationLinkRevision> GetUseCaseGeneralizationLinks(this IUseCaseGeneralizationRevision iUseCaseGeneralizationRevision, RiaSession session)
        {
            IList<UseCaseGeneralizationLinkRevision> ret = new List<UseCaseGeneralizationLinkRevision>();
            // OfType drops nulls and any element that is not an edge revision, so the result may
            // be empty but is never null.
            foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in iUseCaseGeneralizationRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseGeneralizationLink"))
            {
                ret.Add(new UseCaseGeneralizationLinkRevision(session, diagramEdgeRevision));
            }
            return ret;
        }
    }
}

/*
 * Lets an actor generalization revision list its generalization link edges. The method walks
 * DiagramElements and keeps only edge revisions whose SubtypeName names the
 * ActorGeneralizationLink wrapper. It then wraps each of them in an
 * ActorGeneralizationLinkRevision that uses the caller's session.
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
    [EntityWrapperExtension(typeof(IActorGeneralizationRevision))]
    public static class UseCaseEntityWrappersRevisionsActorGeneralizationExt
    {
        /// <summary>
        /// The attribute arguments name the same wrapper type the method returns and the
        /// DiagramElements collection it reads.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ActorGeneralizationLinkRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActorGeneralizationLinkRevision> GetActorGeneralizationLinks(this IActorGeneralizationRevision iActorGeneralizationRevision, RiaSession session)
        {
            IList<ActorGeneralizationLinkRevision> ret = new List<ActorGeneralizationLinkRevision>();
            // OfType removes null entries and non-edge elements before the name test, so the
            // result may be empty but is never null.
            foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in iActorGeneralizationRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorGeneralizationLink"))
            {
                ret.Add(new ActorGeneralizationLinkRevision(session, diagramEdgeRevision));
            }
            return ret;
        }
    }
}

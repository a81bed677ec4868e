using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    /// <summary>
    /// The WhiteBox extension methods for wrapper class UseCase.
    /// </summary>
    [EntityWrapperExtension(typeof(IUseCaseRevision))]
    public static class ModelActivityEntityWrappersRevisionsUseCaseExt
    {
        /// <summary>
        /// Gets the ActDiagramRefinesUseCaseRshp revisions that this IUseCaseRevision subsets.
        /// </summary>
        /// <param name="iUseCaseRevision">An instance of the IUseCaseRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActDiagramRefinesUseCaseRshpRevision revisions that this IUseCaseRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActDiagramRefinesUseCaseRshpRevision), true)]
        [Subsets(typeof(IElementRevision), "Clients")]
        public static IList<ActDiagramRefinesUseCaseRshpRevision> GetActDiagramRefinesUseCaseRshp(this IUseCaseRevision iUseCaseRevision, RiaSession session)
        {
            IList<ActDiagramRefinesUseCaseRshpRevision> list = new List<ActDiagramRefinesUseCaseRshpRevision>();
            // This reads Clients instead of DiagramElements. Only domain dependency revisions
            // whose SubtypeName is exactly the ActDiagramRefinesUseCaseRshp type name are kept;
            // any other dependency pointing at the use case is ignored.
            foreach (IDomainDependencyRevision item in from p in iUseCaseRevision.Clients.OfType<IDomainDependencyRevision>()
                                                      where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp"
                                                      select p)
            {
                // Each matching relationship is wrapped with the caller's session, and the list is
                // empty when nothing refines this use case.
                list.Add(new ActDiagramRefinesUseCaseRshpRevision(session, item));
            }
            return list;
        }
    }
}

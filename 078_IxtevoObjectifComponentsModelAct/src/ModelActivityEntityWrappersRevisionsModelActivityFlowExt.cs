using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    /// <summary>
    /// The WhiteBox extension methods for wrapper class ModelActivityFlow.
    /// </summary>
    [EntityWrapperExtension(typeof(ModelActivityFlowRevision))]
    public static class ModelActivityEntityWrappersRevisionsModelActivityFlowExt
    {
        /// <summary>
        /// Gets the ActivityControlLink revisions that this ModelActivityFlowRevision subsets.
        /// </summary>
        /// <param name="modelActivityFlowRevision">An instance of the ModelActivityFlowRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityControlLinkRevision revisions that this ModelActivityFlowRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityControlLinkRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityControlLinkRevision> GetActivityControlLinks(this ModelActivityFlowRevision modelActivityFlowRevision, RiaSession session)
        {
            IList<ActivityControlLinkRevision> list = new List<ActivityControlLinkRevision>();
            // Edges are filtered by the exact ActivityControlLink subtype name. Object links come
            // from the same DiagramElements but are excluded here, so one flow's control and
            // object links are split across the two getters.
            foreach (IAbstractDiagramEdgeRevision item in from p in modelActivityFlowRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>()
                                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"
                                                          select p)
            {
                // The result is empty, not null, when the flow has no control link in this
                // revision.
                list.Add(new ActivityControlLinkRevision(session, item));
            }
            return list;
        }

        /// <summary>
        /// Gets the ActivityObjectLink revisions that this ModelActivityFlowRevision subsets.
        /// </summary>
        /// <param name="modelActivityFlowRevision">An instance of the ModelActivityFlowRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityObjectLinkRevision revisions that this ModelActivityFlowRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityObjectLinkRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityObjectLinkRevision> GetActivityObjectLinks(this ModelActivityFlowRevision modelActivityFlowRevision, RiaSession session)
        {
            IList<ActivityObjectLinkRevision> list = new List<ActivityObjectLinkRevision>();
            // Only edges whose SubtypeName is the ActivityObjectLink type name are kept. Control
            // links are returned by GetActivityControlLinks instead.
            foreach (IAbstractDiagramEdgeRevision item in from p in modelActivityFlowRevision.DiagramElements.OfType<IAbstractDiagramEdgeRevision>()
                                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink"
                                                          select p)
            {
                // Each matching edge is wrapped with the caller's session, in DiagramElements
                // order.
                list.Add(new ActivityObjectLinkRevision(session, item));
            }
            return list;
        }
    }
}

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    /// <summary>
    /// The WhiteBox extension methods for wrapper class ModelActivityElement.
    /// </summary>
    [EntityWrapperExtension(typeof(ModelActivityElementRevision))]
    public static class ModelActivityEntityWrappersRevisionsModelActivityElementExt
    {
        /// <summary>
        /// Gets the ActivityActionNode revisions that this ModelActivityElementRevision subsets.
        /// </summary>
        /// <param name="modelActivityElementRevision">An instance of the ModelActivityElementRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityActionNodeRevision revisions that this ModelActivityElementRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityActionNodeRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityActionNodeRevision> GetActivityActionNodes(this ModelActivityElementRevision modelActivityElementRevision, RiaSession session)
        {
            IList<ActivityActionNodeRevision> list = new List<ActivityActionNodeRevision>();
            // Only entries that are diagram nodes and whose SubtypeName equals the full type name
            // of ActivityActionNode are kept. The match is ordinal and case-sensitive, so renaming
            // or moving that type without updating this string silently yields an empty list.
            foreach (IAbstractDiagramNodeRevision item in from p in modelActivityElementRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>()
                                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode"
                                                          select p)
            {
                // Each match is wrapped in a new ActivityActionNodeRevision bound to the given
                // session. The result is a fresh list in DiagramElements order, and it is empty,
                // not null, when nothing matches.
                list.Add(new ActivityActionNodeRevision(session, item));
            }
            return list;
        }

        /// <summary>
        /// Gets the ActivityForkJoinNode revisions that this ModelActivityElementRevision subsets.
        /// </summary>
        /// <param name="modelActivityElementRevision">An instance of the ModelActivityElementRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityForkJoinNodeRevision revisions that this ModelActivityElementRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityForkJoinNodeRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityForkJoinNodeRevision> GetActivityForkJoinNodes(this ModelActivityElementRevision modelActivityElementRevision, RiaSession session)
        {
            IList<ActivityForkJoinNodeRevision> list = new List<ActivityForkJoinNodeRevision>();
            // The filter is the same as for action nodes, but compares against the
            // ActivityForkJoinNode type name. Entries that are not IAbstractDiagramNodeRevision
            // are dropped by OfType before the name is checked.
            foreach (IAbstractDiagramNodeRevision item in from p in modelActivityElementRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>()
                                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode"
                                                          select p)
            {
                list.Add(new ActivityForkJoinNodeRevision(session, item));
            }
            return list;
        }

        /// <summary>
        /// Gets the ActivityDecisionNode revisions that this ModelActivityElementRevision subsets.
        /// </summary>
        /// <param name="modelActivityElementRevision">An instance of the ModelActivityElementRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityDecisionNodeRevision revisions that this ModelActivityElementRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityDecisionNodeRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityDecisionNodeRevision> GetActivityDecisionNodes(this ModelActivityElementRevision modelActivityElementRevision, RiaSession session)
        {
            IList<ActivityDecisionNodeRevision> list = new List<ActivityDecisionNodeRevision>();
            // Only node revisions whose SubtypeName is exactly the ActivityDecisionNode type name
            // are kept. Any other node subtype in DiagramElements is skipped.
            foreach (IAbstractDiagramNodeRevision item in from p in modelActivityElementRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>()
                                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode"
                                                          select p)
            {
                list.Add(new ActivityDecisionNodeRevision(session, item));
            }
            return list;
        }

        /// <summary>
        /// Gets the ActivityInitialNode revisions that this ModelActivityElementRevision subsets.
        /// </summary>
        /// <param name="modelActivityElementRevision">An instance of the ModelActivityElementRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityInitialNodeRevision revisions that this ModelActivityElementRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityInitialNodeRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityInitialNodeRevision> GetActivityInitialNodes(this ModelActivityElementRevision modelActivityElementRevision, RiaSession session)
        {
            IList<ActivityInitialNodeRevision> list = new List<ActivityInitialNodeRevision>();
            // Initial nodes are selected by exact SubtypeName. If no initial node existed in this
            // revision, the list comes back empty.
            foreach (IAbstractDiagramNodeRevision item in from p in modelActivityElementRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>()
                                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode"
                                                          select p)
            {
                list.Add(new ActivityInitialNodeRevision(session, item));
            }
            return list;
        }

        /// <summary>
        /// Gets the ActivityFinalNode revisions that this ModelActivityElementRevision subsets.
        /// </summary>
        /// <param name="modelActivityElementRevision">An instance of the ModelActivityElementRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityFinalNodeRevision revisions that this ModelActivityElementRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityFinalNodeRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityFinalNodeRevision> GetActivityFinalNodes(this ModelActivityElementRevision modelActivityElementRevision, RiaSession session)
        {
            IList<ActivityFinalNodeRevision> list = new List<ActivityFinalNodeRevision>();
            // The filter keeps only ActivityFinalNode subtypes. ActivityFlowFinalNode has its own
            // subtype name, so flow final nodes are not included here.
            foreach (IAbstractDiagramNodeRevision item in from p in modelActivityElementRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>()
                                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode"
                                                          select p)
            {
                list.Add(new ActivityFinalNodeRevision(session, item));
            }
            return list;
        }

        /// <summary>
        /// Gets the ActivityFlowFinalNode revisions that this ModelActivityElementRevision subsets.
        /// </summary>
        /// <param name="modelActivityElementRevision">An instance of the ModelActivityElementRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityFlowFinalNodeRevision revisions that this ModelActivityElementRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityFlowFinalNodeRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityFlowFinalNodeRevision> GetActivityFlowFinalNodes(this ModelActivityElementRevision modelActivityElementRevision, RiaSession session)
        {
            IList<ActivityFlowFinalNodeRevision> list = new List<ActivityFlowFinalNodeRevision>();
            // Flow final nodes are matched on their own subtype string, separate from
            // ActivityFinalNode.
            foreach (IAbstractDiagramNodeRevision item in from p in modelActivityElementRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>()
                                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode"
                                                          select p)
            {
                list.Add(new ActivityFlowFinalNodeRevision(session, item));
            }
            return list;
        }

        /// <summary>
        /// Gets the ActivityObjectNode revisions that this ModelActivityElementRevision subsets.
        /// </summary>
        /// <param name="modelActivityElementRevision">An instance of the ModelActivityElementRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityObjectNodeRevision revisions that this ModelActivityElementRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityObjectNodeRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityObjectNodeRevision> GetActivityObjectNodes(this ModelActivityElementRevision modelActivityElementRevision, RiaSession session)
        {
            IList<ActivityObjectNodeRevision> list = new List<ActivityObjectNodeRevision>();
            // Only object nodes are selected here, by exact SubtypeName match.
            foreach (IAbstractDiagramNodeRevision item in from p in modelActivityElementRevision.DiagramElements.OfType<IAbstractDiagramNodeRevision>()
                                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode"
                                                          select p)
            {
                list.Add(new ActivityObjectNodeRevision(session, item));
            }
            return list;
        }

        /// <summary>
        /// Gets the ActivityDiagram revisions that this ModelActivityElementRevision subsets.
        /// </summary>
        /// <param name="modelActivityElementRevision">An instance of the ModelActivityElementRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityDiagramRevision revisions that this ModelActivityElementRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityDiagramRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityDiagramRevision> GetRefiningActivityDiagram(this ModelActivityElementRevision modelActivityElementRevision, RiaSession session)
        {
            IList<ActivityDiagramRevision> list = new List<ActivityDiagramRevision>();
            // Unlike the node getters, this one filters on IAbstractDiagramRevision, so it picks
            // out diagrams rather than nodes among the DiagramElements. A single element may yield
            // more than one diagram, which is why the result is a list.
            foreach (IAbstractDiagramRevision item in from p in modelActivityElementRevision.DiagramElements.OfType<IAbstractDiagramRevision>()
                                                      where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"
                                                      select p)
            {
                // Every match is wrapped against the same session as the caller, so the returned
                // diagrams load their data through that session.
                list.Add(new ActivityDiagramRevision(session, item));
            }
            return list;
        }
    }
}

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    /// <summary>
    /// The WhiteBox extension methods for wrapper class ModelActivityPartition.
    /// </summary>
    [EntityWrapperExtension(typeof(ModelActivityPartitionRevision))]
    public static class ModelActivityEntityWrappersRevisionsModelActivityPartitionExt
    {
        /// <summary>
        /// Gets the ActivityLane revisions that this ModelActivityPartitionRevision subsets.
        /// </summary>
        /// <param name="modelActivityPartitionRevision">An instance of the ModelActivityPartitionRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityLaneRevision revisions that this ModelActivityPartitionRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityLaneRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityLaneRevision> GetActivityLanes(this ModelActivityPartitionRevision modelActivityPartitionRevision, RiaSession session)
        {
            IList<ActivityLaneRevision> list = new List<ActivityLaneRevision>();
            // Only lane revisions whose SubtypeName is exactly the ActivityLane type name are
            // kept. Lanes of other diagram kinds that share this partition's DiagramElements are
            // excluded, and the list is empty when there are none.
            foreach (IAbstractDiagramLaneRevision item in from p in modelActivityPartitionRevision.DiagramElements.OfType<IAbstractDiagramLaneRevision>()
                                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLane"
                                                          select p)
            {
                // Each match becomes a new ActivityLaneRevision bound to the caller's session.
                // Order follows DiagramElements.
                list.Add(new ActivityLaneRevision(session, item));
            }
            return list;
        }
    }
}

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    /// <summary>
    /// The WhiteBox extension methods for wrapper class ModelActivityGroupElementReference.
    /// </summary>
    [EntityWrapperExtension(typeof(ModelActivityGroupElementReferenceRevision))]
    public static class ModelActivityEntityWrappersRevisionsModelActivityGroupElementReferenceExt
    {
        /// <summary>
        /// Gets the ActivityLaneNodeReference revisions that this ModelActivityGroupElementReferenceRevision subsets.
        /// </summary>
        /// <param name="modelActivityGroupElementReferenceRevision">An instance of the ModelActivityGroupElementReferenceRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityLaneNodeReferenceRevision revisions that this ModelActivityGroupElementReferenceRevision subsets.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityLaneNodeReferenceRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityLaneNodeReferenceRevision> GetActivityLaneNodeReference(this ModelActivityGroupElementReferenceRevision modelActivityGroupElementReferenceRevision, RiaSession session)
        {
            IList<ActivityLaneNodeReferenceRevision> list = new List<ActivityLaneNodeReferenceRevision>();
            // Lane node references are matched by interface first and then by the exact
            // ActivityLaneNodeReference subtype name. A rename of that type silently produces an
            // empty result.
            foreach (IAbstractDiagramLaneNodeReferenceRevision item in from p in modelActivityGroupElementReferenceRevision.DiagramElements.OfType<IAbstractDiagramLaneNodeReferenceRevision>()
                                                                       where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityLaneNodeReference"
                                                                       select p)
            {
                // A fresh wrapper is created for each match on every call, so repeated calls do
                // not return the same instances.
                list.Add(new ActivityLaneNodeReferenceRevision(session, item));
            }
            return list;
        }
    }
}

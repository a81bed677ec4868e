using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    /// <summary>
    /// The WhiteBox extension methods for wrapper class IElementRevision.
    /// </summary>
    [EntityWrapperExtension(typeof(IElementRevision))]
    public static class ModelActivityEntityWrappersRevisionsElementExt
    {
        /// <summary>
        /// Gets the ActivityDiagram revisions, where the IElementRevision is diagram context.
        /// </summary>
        /// <param name="iElementRevision">An instance of the IElementRevision wrapper class.</param>
        /// <param name="session">An instance of a RiA session to use for retrieving entities.</param>
        /// <returns>A list of ActivityDiagramRevision revisions, where the IElementRevision is diagram context.</returns>
        [ExtensionMethodWrapperType(typeof(ActivityDiagramRevision))]
        [Subsets(typeof(IElementRevision), "DiagramElements")]
        public static IList<ActivityDiagramRevision> GetActivityDiagramsWhereElementIsDiagramContext(this IElementRevision iElementRevision, RiaSession session)
        {
            IList<ActivityDiagramRevision> list = new List<ActivityDiagramRevision>();
            // This collects the activity diagrams listed in any element's DiagramElements by
            // checking the exact ActivityDiagram subtype name. Diagrams of other kinds are
            // skipped.
            foreach (IAbstractDiagramRevision item in from p in iElementRevision.DiagramElements.OfType<IAbstractDiagramRevision>()
                                                      where p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"
                                                      select p)
            {
                // Each diagram revision is wrapped with the caller's session, and the list is
                // empty when the element is context of no activity diagram.
                list.Add(new ActivityDiagramRevision(session, item));
            }
            return list;
        }
    }
  }

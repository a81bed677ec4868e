/*
 * Lists, for a ModelActivityRevision, the activity diagrams among its child diagram elements as
 * they stood in that revision.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
    [EntityWrapperExtensionAttribute(typeof(ModelActivityRevision))]
    public static class ModelActivityEntityWrappersRevisionsModelActivityExt
    {
        /// <summary>
        /// These attributes name ActivityDiagramRevision as the returned wrapper type and link the
        /// result to the ChildDiagramElements collection of IElementRevision, which the body reads.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ActivityDiagramRevision))]
        [RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElementRevision), "ChildDiagramElements")]
        public static System.Collections.Generic.IList<ActivityDiagramRevision> GetActivityDiagrams(this ModelActivityRevision modelActivityRevision, RiaSession session)
        {
            var returnList = new List<ActivityDiagramRevision>();
            // OfType skips children that are not IAbstractDiagramRevision, and the subtype test
            // keeps only activity diagrams; with no match the method returns an empty list.
            foreach (var iAbsRev in modelActivityRevision.ChildDiagramElements.OfType<IAbstractDiagramRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")) {
                returnList.Add(new ActivityDiagramRevision(session, iAbsRev));
            }
            return returnList;
        }
    }
}

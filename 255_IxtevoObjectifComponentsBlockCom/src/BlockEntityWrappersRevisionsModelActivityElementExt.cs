/*
 * Lists the ActivityActionDerivedBlockRshp revisions found among the clients of one model activity
 * element revision. Each matching dependency is wrapped with the caller's session.
 */
using System.Collections.Generic;
using System.Linq;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    #region ModelActivityElementRevision

    [EntityWrapperExtension(typeof(EntityRevisions.ModelActivityElementRevision))]
    public static class BlockEntityWrappersRevisionsModelActivityElementExt
    {
        #region extensions
        [ExtensionMethodWrapperType(typeof(ActivityActionDerivedBlockRshpRevision))]
        [Subsets(typeof(EntityRevisions.IElementRevision), "Clients")]
        public static IList<ActivityActionDerivedBlockRshpRevision> GetActivityActionDerivedBlockRshps(this EntityRevisions.ModelActivityElementRevision modelActivityElementRevision, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // A fresh list is built per call, so an element with no matching client gives an empty
            // list.
            IList<ActivityActionDerivedBlockRshpRevision> result = new List<ActivityActionDerivedBlockRshpRevision>();
            // Clients is narrowed twice: first to dependency revisions, because the wrapper is
            // built over a dependency, then by SubtypeName, so dependencies of other kinds are
            // skipped. The order of Clients is kept.
            foreach (var dep in modelActivityElementRevision.Clients.OfType<EntityRevisions.IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp"))
                result.Add(new ActivityActionDerivedBlockRshpRevision(session, dep));
            return result;
        }
        #endregion
    }
    #endregion
}

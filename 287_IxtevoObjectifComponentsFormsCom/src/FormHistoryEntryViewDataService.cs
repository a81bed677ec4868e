namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

    /// <summary>
    /// Produces the <see cref="FormHistoryEntryViewData"/>.
    /// </summary>
    public class FormHistoryEntryViewDataService : RevisionViewDataServiceBase<FormHistoryEntryViewData, IElementRevision>
    {
        #region additional copy methods

        /// <summary>
        /// Create the result view data from an entity revision.
        /// </summary>
        /// <param name="session">The Session in which all the operations take place.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="depth">The depth for object graph traversal.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntityRevision(RiaSession session, FormHistoryEntryViewData resultViewData, object parentEntity, IElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // newDepth is not used; the nested history entry below receives the original depth.
            int newDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // The grandchild counts are computed only at depth 1, and their result is not
                // kept.
                if (depth == 1)
                {
                    EntityId entityId1 = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId1);
                }
                // The element-level history view data is built from the same revision, so a null
                // revision leaves it unset.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }
        #endregion
    }
}

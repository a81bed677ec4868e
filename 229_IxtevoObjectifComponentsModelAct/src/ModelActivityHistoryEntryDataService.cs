/*
 * Produces one history row for a model activity revision by filling ElementHistoryEntryView
 * through the view data factory.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using System;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

    public class ModelActivityHistoryEntryDataService : RevisionViewDataServiceBase<ModelActivityHistoryEntryData, ModelActivityRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, ModelActivityHistoryEntryData resultViewData, object parentEntity, ModelActivityRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Clamped at zero, so a depth of 0 stays 0.
            int newDepth = Math.Max(0, depth - 1);

            // A null revision leaves the row empty.
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, parentEntityId);
                }

                // The revision object itself is passed to the factory, unlike the diagram entry
                // service, which passes its Instance.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
            }
        }
    }
}

/*
 * Fills a use-case-story selection dialog's view data from a use case: its name, its stories
 * converted into story view data, and the id of its owner. With no use case, only the owner id is
 * set, taken from the parent entity, so a dialog for a new item still knows where it belongs.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class SelectUseCaseStoryDialogDataService :
        EntityViewDataServiceBase<SelectUseCaseStoryDialogData, IUseCase>
    {
        protected override void CopyFromEntity(RiaSession session,
                                               SelectUseCaseStoryDialogData resultViewData,
                                               object parentEntity,
                                               IUseCase sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth exactly 1; at any other depth, e.g.
                // 2, null is passed to the collection query below.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts =
                        GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;

                // Stories go through GetItems with the filter before conversion, and the
                // collection keeps the caller's depth rather than a reduced one.
                var items =
                    GetItems(session, sourceEntity.UseCaseStories, "UseCaseStories", filter);
                resultViewData.UseCaseStories =
                    ViewDataServiceFactory.QueryViewDataCollection<UseCaseStoryViewData>(
                       session, items, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,
                                                                                     sourceEntity.Owner);
                }
            }
            else
            {
                // When there is neither an entity nor a parent, the view data keeps only its
                // defaults.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
    }
}

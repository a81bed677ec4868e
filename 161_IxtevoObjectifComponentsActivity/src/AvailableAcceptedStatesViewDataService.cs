/*
 * Builds the view data for a state machine. Its States collection is run through GetItems with the
 * filter and narrowed to IState. The view data factory then turns those states into
 * AvailableAcceptedStateViewData items, which the single-state service in this namespace fills.
 * Grandchild counts are only fetched when building at depth 1. The owner id comes from the
 * machine's owner, or from the parent entity when there is no machine.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServices;

    public class AvailableAcceptedStatesViewDataService : EntityViewDataServiceBase<
        AvailableAcceptedStatesViewData,
        IStateMachine>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            AvailableAcceptedStatesViewData resultViewData,
            object parentEntity,
            IStateMachine sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // The empty default lets the OfType call below run when there is no source entity.
            IEnumerable<IStateElement> stateElements = new List<IStateElement>();
            if (sourceEntity != null)
            {
                stateElements = GetItems(
                    session,
                    sourceEntity.States,
                    nameof(IStateMachine.States),
                    filter);
            }

            // Non-IState elements are dropped. For example, three filtered elements of which one
            // is not an IState give two state items. OfType is lazy, so filtering happens when the
            // factory enumerates it.
            IEnumerable<IState> states     = stateElements.OfType<IState>();
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Counts are fetched only for the top level; at any other depth the factory gets
                // null.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // The same depth and filter passed in here are handed on to the factory for each
                // state.
                resultViewData.States = ViewDataServiceFactory.QueryViewDataCollection<AvailableAcceptedStateViewData>(
                    session,
                    states,
                    depth,
                    filter,
                    grandChildCounts);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}

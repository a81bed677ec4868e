/*
 * Builds the stereotype view of a state machine: its UUID, its owner id, and a collection of state
 * view data. The states are the machine's States as returned by GetItems with the filter.
 * Grand-child counts are fetched only at depth 1 and are passed into the state collection query.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class ReqIfStereotypeViewStateMachineViewDataService : EntityViewDataServiceBase<ReqIfStereotypeViewStateMachineViewData, IStateMachine>
    {
        protected override void CopyFromEntity(RiaSession session, ReqIfStereotypeViewStateMachineViewData resultViewData, Object parentEntity, IStateMachine sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // Empty by default, so a null machine contributes no states.
            IEnumerable<IStateElement> states = new List<IStateElement>();
            if (sourceEntity != null)
            {
                // GetItems receives the States collection, its member name "States" and the
                // caller's filter.
                states = GetItems<IStateElement>(session, sourceEntity.States, nameof(sourceEntity.States), filter);
            }
            if (sourceEntity != null)
            {
                // This stays null at any depth other than 1. At depth 1 it holds the result of
                // GetGrandChildCounts for the machine's id, which is then handed to the state
                // query.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Uuid = sourceEntity.Uuid;
                // Each state that GetItems returned becomes a
                // ReqIfStereotypeViewStateElementViewData at the same depth and filter.
                resultViewData.States = ViewDataServiceFactory.QueryViewDataCollection<ReqIfStereotypeViewStateElementViewData>(session, states, depth, filter, grandChildCounts);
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

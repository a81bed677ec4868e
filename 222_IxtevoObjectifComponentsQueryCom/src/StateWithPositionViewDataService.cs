/*
 * Converts a workflow state to view data carrying its icon, position and name, plus an owner id.
 * An existing state supplies its own owner; when there is no state, the parent entity's id is
 * used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class StateWithPositionViewDataService
        : EntityViewDataServiceBase<StateWithPositionViewData, IState>
    {
        protected override void CopyFromEntity(RiaSession session,
            StateWithPositionViewData resultViewData,
            object parentEntity,
            IState sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Icon = sourceEntity.Icon;
                resultViewData.Position = sourceEntity.Position;

                resultViewData.Name = sourceEntity.Name;

                // A state without an owner leaves OwnerEntityId unset; the parent is not consulted
                // in that case.
                if(sourceEntity.Owner != null)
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

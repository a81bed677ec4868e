/*
 * Fills the view data for one state element with its name, its owner's entity id and, when the
 * element is also an IState, its icon. When no source entity is given, the owner id comes from the
 * parent entity instead.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaServices;

    public class AvailableAcceptedStateViewDataService : EntityViewDataServiceBase<
        AvailableAcceptedStateViewData,
        IStateElement>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            AvailableAcceptedStateViewData resultViewData,
            object parentEntity,
            IStateElement sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Only IState carries an Icon, so other IStateElement kinds leave Icon as it
                // already was on the view data.
                IState state = sourceEntity as IState;
                if (state != null)
                {
                    resultViewData.Icon = state.Icon;
                }
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                // Without an owner, OwnerEntityId is left unset rather than falling back to the
                // parent.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // This path runs only when there is no source entity, so the parent is the only
                // owner available.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}

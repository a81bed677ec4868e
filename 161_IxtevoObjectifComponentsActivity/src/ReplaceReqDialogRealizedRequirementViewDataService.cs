/*
 * Maps an activity-realizes-requirement relationship to a dialog row holding its relative
 * workload, the realized requirement's id and the owning activity's id. When no relationship
 * exists yet, CopyFromEntity only takes the owner id from the parent. CopyToEntity writes the
 * workload, resolves the requirement from its id and saves. CreateEntity attaches a new
 * relationship to an activity or element parent, unwrapping domain wrappers.
 */
#pragma warning disable S125, S1066, S1117, S1135, S1172, S1481

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ReplaceReqDialogRealizedRequirementViewDataService : EntityViewDataServiceBase<ReplaceReqDialogRealizedRequirementViewData, ActivityRealizeReqRship>
    {
        protected override void CopyFromEntity(RiaSession session, ReplaceReqDialogRealizedRequirementViewData resultViewData, object parentEntity, ActivityRealizeReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.RelativeWorkload = sourceEntity.RelativeWorkload;
                if (sourceEntity.Requirement != null)
                {
                    // Left unset when the relationship has no requirement.
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                }

                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityRealizeReqRship targetEntity, ReplaceReqDialogRealizedRequirementViewData sourceViewData)
        {
            targetEntity.RelativeWorkload = sourceViewData.RelativeWorkload;
            // The requirement is looked up again from the id on every save, even when it did not
            // change.
            targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.RequirementId);

            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityRealizeReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityRealizeReqRship result = null;
            // Activity is tested before IElement, so an activity parent sets Parent rather than
            // Instance.Parent.
            if (parentEntity is Activity)
            {
                Activity rshipActivity = (Activity)parentEntity;
                result = new ActivityRealizeReqRship(session);
                result.Parent = rshipActivity;
            }
            else if (parentEntity is IElement)
            {
                IElement rshipElement = (IElement)parentEntity;
                result = new ActivityRealizeReqRship(session);
                result.Instance.Parent = rshipElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the wrapper and retries; returns null if the wrapped instance fits no
                // branch.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}

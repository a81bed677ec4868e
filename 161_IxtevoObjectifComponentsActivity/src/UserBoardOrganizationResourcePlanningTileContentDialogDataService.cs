/*
 * Maps the resource-planning content of a user-board tile to dialog data and back. The copied
 * fields are the data point interval, the report minimum and maximum dates, the relative interval
 * (time unit and count) for the maximum date, and the owning tile's id. CopyToEntity writes the
 * same five fields back and saves, with no lookups or conflict checks. CreateEntity attaches new
 * content to a tile found by type name, to an element, or to the instance inside a domain wrapper.
 */
#pragma warning disable S125, S1066, S1117, S1135, S1172, S1481

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class UserBoardOrganizationResourcePlanningTileContentDialogDataService : EntityViewDataServiceBase<UserBoardOrganizationResourcePlanningTileContentDialogData, UserBoardOrganizationResourcePlanningTileContent>
    {
        protected override void CopyFromEntity(RiaSession session, UserBoardOrganizationResourcePlanningTileContentDialogData resultViewData, object parentEntity, UserBoardOrganizationResourcePlanningTileContent sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Fixed dates and the relative interval are both copied, and neither form is
                // cleared when the other is set.
                resultViewData.DataPointInterval = sourceEntity.DataPointInterval;
                resultViewData.ReportMinDate = sourceEntity.ReportMinDate;
                resultViewData.ReportMaxDate = sourceEntity.ReportMaxDate;

                // Unit and count are copied as a pair.
                resultViewData.ReportMaxDateRelativeIntervalTimeUnit = sourceEntity.ReportMaxDateRelativeIntervalTimeUnit;
                resultViewData.ReportMaxDateRelativeIntervalCount = sourceEntity.ReportMaxDateRelativeIntervalCount;

                if (sourceEntity.UserBoardTile != null)
                {
                    // The owner is the tile holding this content; with no entity, the parent's id
                    // is used.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UserBoardTile);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, UserBoardOrganizationResourcePlanningTileContent targetEntity, UserBoardOrganizationResourcePlanningTileContentDialogData sourceViewData)
        {
            // Every field is overwritten from the dialog, including values the user left
            // unchanged.
            targetEntity.DataPointInterval = sourceViewData.DataPointInterval;
            targetEntity.ReportMinDate = sourceViewData.ReportMinDate;
            targetEntity.ReportMaxDate = sourceViewData.ReportMaxDate;

            targetEntity.ReportMaxDateRelativeIntervalTimeUnit = sourceViewData.ReportMaxDateRelativeIntervalTimeUnit;
            targetEntity.ReportMaxDateRelativeIntervalCount = sourceViewData.ReportMaxDateRelativeIntervalCount;

            // Saves only the content entity; the owning tile is not touched.
            session.SaveOrUpdate(targetEntity);
        }

        protected override UserBoardOrganizationResourcePlanningTileContent CreateEntity(RiaSession session, object parentEntity)
        {
            UserBoardOrganizationResourcePlanningTileContent result = null;

            // Warning: UserBoardTile cannot be referenced directly because of the current dependency assembly structure. UserBoardTile is in BackstageComponent, which cannot be included in ActivityViewDataServices.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")
            {
                AbstractDomainEntityWrapper entity = (AbstractDomainEntityWrapper)parentEntity;
                result = new UserBoardOrganizationResourcePlanningTileContent(session);
                // The tile goes in through its base wrapper type via SetOwnerWrapper.
                result.SetOwnerWrapper(entity);
            }
            else if (parentEntity is IElement)
            {
                IElement rshipElement = (IElement)parentEntity;
                result = new UserBoardOrganizationResourcePlanningTileContent(session);
                // Element parents set Instance.Parent instead of an owner wrapper.
                result.Instance.Parent = rshipElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps the wrapper and retries; returns null when the wrapped instance fits no
                // branch.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when the parent matched none of the branches.
            return result;
        }
    }
}

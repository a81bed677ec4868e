/*
 * Maps an ActivityRegion entity to and from its dialog view data and creates new regions.
 * CopyFromEntity copies the region's X, Y, DX and DY, then builds a lane dialog for each of its
 * lanes, keeping only the lanes that pass the filter. CopyToEntity writes the four values back,
 * saves the region, and then passes its lanes and the dialog's lane dialogs to
 * SaveOwnedEntityList. The three-argument CreateEntity gives a new region an empty name and the
 * region stereotype.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// The data service for the IDialogData ActivityRegionDialogData.
    /// </summary>
    public class ActivityRegionDialogDataService : EntityViewDataServiceBase<ActivityRegionDialogData, ActivityRegion>
    {
        #region Protected methods
        protected override void CopyFromEntity(RiaSession session, ActivityRegionDialogData resultViewData, object parentEntity, ActivityRegion sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are fetched only at depth 1 and go to the lane collection
                // query; otherwise null is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.DX = sourceEntity.Instance.DX;
                resultViewData.DY = sourceEntity.Instance.DY;

                // The lanes are selected by the filter under the property name "ActivityLanes",
                // and then queried at this dialog's own depth, not at a reduced one.
                IEnumerable<ActivityLane> activityLanes = GetItems<ActivityLane>(session, sourceEntity.ActivityLanes, "ActivityLanes", filter);
                resultViewData.ActivityLaneDialogs = ViewDataServiceFactory.QueryViewDataCollection<ActivityLaneDialogData>(session, activityLanes, depth, filter, grandChildCounts);

                if (sourceEntity.ActivityDiagram != null)
                {
                    // The owner is the region's diagram; without one, OwnerEntityId stays unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityDiagram);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityRegion targetEntity, ActivityRegionDialogData sourceViewData)
        {
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.DX = sourceViewData.DX;
            targetEntity.Instance.DY = sourceViewData.DY;

            // The region is saved before SaveOwnedEntityList runs, so the lane list is processed
            // against an already-saved region.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityLanes, sourceViewData.ActivityLaneDialogs);
        }

        protected override ActivityRegion CreateEntity(RiaSession session, object parentEntity, ActivityRegionDialogData sourceViewData)
        {
            // The two-argument overload must return a region, so the parent must match one of its
            // cases before Name and StereoType are set.
            ActivityRegion entity = this.CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            entity.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.ACTIVITY_REGION);

            return entity;
        }

        protected override ActivityRegion CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityRegion entity = null;

            // The first match wins: a diagram owns the region, and a plain element becomes the
            // parent of its Instance.
            if (parentEntity is ActivityDiagram)
            {
                ActivityDiagram context = (ActivityDiagram)parentEntity;
                entity = new ActivityRegion(session);
                entity.ActivityDiagram = context;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new ActivityRegion(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Parents of any other type give null.
            return entity;
        }
    }
    #endregion
}

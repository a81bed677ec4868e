/*
 * Maps an ActivityLane entity to and from its dialog view data and creates new lanes.
 * CopyFromEntity first loads the current user's dialog settings. It then copies the lane's
 * orientation, start and width and queries its partition dialog, or, when there is no lane yet,
 * initialises a partition dialog for a new one. CopyToEntity stores the settings, writes the
 * geometry back, inserts, relinks or clears the partition, and saves the lane. The three-argument
 * CreateEntity builds the lane through the two-argument one, which picks its owner from the parent
 * type, and then gives it an empty name and the lane stereotype.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// The data service for the IDialogData ActivityLaneDialogData.
    /// </summary>
    public class ActivityLaneDialogDataService : EntityViewDataServiceBase<ActivityLaneDialogData, ActivityLane>
    {
        #region Protected methods
        protected override void CopyFromEntity(RiaSession session, ActivityLaneDialogData resultViewData, object parentEntity, ActivityLane sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Children load one level shallower, clamped at zero: depth 3 gives 2, and depth 0
            // stays 0.
            int childDepth = Math.Max(0, depth - 1);
            // The parent is used under this name only to initialise the partition dialog for a
            // lane that does not exist yet.
            object activityDiagram = parentEntity;

            // Dialog settings are loaded before the branch, so both new and existing lanes get the
            // current user's settings for this dialog type.
            DatabaseUser databaseUser = session.GetDatabaseUser();
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are fetched only at depth 1 and handed to the partition query,
                // which then runs at depth 0; at other depths null is passed.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                
                // Orientation, start and width are copied straight from the wrapped Instance, and
                // CopyToEntity writes the same three fields back.
                resultViewData.Orientation = sourceEntity.Instance.Orientation;
                resultViewData.Start = sourceEntity.Instance.Start;
                resultViewData.Width = sourceEntity.Instance.Width;

                if (sourceEntity.ActivityPartition != null)
                {
                    resultViewData.ActivityPartitionDialog = ViewDataServiceFactory.QueryViewData<ActivityPartitionDialogData>(session, sourceEntity.ActivityPartition, childDepth, filter, grandChildCounts);
                }

                // A parent lane takes precedence over a region as the owner. A lane with neither
                // leaves OwnerEntityId unset.
                if (sourceEntity.ParentActivityLane != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityLane);
                }
                else if (sourceEntity.ActivityRegion != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ActivityRegion);
                }
            }
            else
            {
                // For a lane not yet created, the owner id comes from the supplied parent, if any.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // Only the partition dialog is initialised here; orientation, start and width keep
                // their view-data defaults.
                resultViewData.ActivityPartitionDialog = ViewDataServiceFactory.InitViewData<ActivityPartitionDialogData>(session, activityDiagram, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ActivityLane targetEntity, ActivityLaneDialogData sourceViewData)
        {
            // The settings are saved before the entity fields, keyed by the dialog's runtime type,
            // the same key used when they were loaded.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.Instance.Orientation = sourceViewData.Orientation;
            targetEntity.Instance.Start = sourceViewData.Start;
            targetEntity.Instance.Width = sourceViewData.Width;

            // ActivityPartition
            if (sourceViewData.ActivityPartitionDialog == null)
            {
                // A null partition dialog clears only the link and leaves the partition entity as
                // it is.
                targetEntity.ActivityPartition = null;            
            }
            else if (sourceViewData.ActivityPartitionDialog.IsTransient)
            {
                // A transient partition is inserted first, and the returned id is used to load the
                // entity that is then linked to the lane.
                EntityId activityPartitionEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ActivityPartitionDialog);
                targetEntity.ActivityPartition = EntityService.QueryEntity<ModelActivityPartition>(session, activityPartitionEntityId);
            }
            else
            {
                // A stored partition is relinked only when the lane has none or its id differs
                // from the dialog's; its data is then updated in every case.
                if (targetEntity.ActivityPartition == null || sourceViewData.ActivityPartitionDialog.EntityId != EntityService.GetEntityId(session, targetEntity.ActivityPartition))
                {
                    targetEntity.ActivityPartition = EntityService.QueryEntity<ModelActivityPartition>(session, sourceViewData.ActivityPartitionDialog.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ActivityPartitionDialog);
            }

            // The lane is saved after the settings, the geometry and the partition link have all
            // been applied.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ActivityLane CreateEntity(RiaSession session, object parentEntity, ActivityLaneDialogData sourceViewData)
        {
            // This relies on the two-argument overload returning a lane, so the parent must match
            // one of its cases, or Name would be set on null.
            ActivityLane entity = this.CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            // The stereotype is looked up by name among the global stereotypes, through the
            // ACTIVITY_LANE constant.
            entity.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.ACTIVITY_LANE);

            return entity;
        }

        protected override ActivityLane CreateEntity(RiaSession session, object parentEntity)
        {
            ActivityLane entity = null;

            // The first matching parent type decides ownership: a lane nests under a parent lane,
            // a region holds it directly, and a plain element becomes the Instance's parent.
            if (parentEntity is ActivityLane)
            {
                ActivityLane parentLane = (ActivityLane)parentEntity;
                entity = new ActivityLane(session);
                entity.ParentActivityLane = parentLane;
            }
            else if (parentEntity is ActivityRegion)
            {
                ActivityRegion parentRegion = (ActivityRegion)parentEntity;
                entity = new ActivityLane(session);
                entity.ActivityRegion = parentRegion;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new ActivityLane(session);
                entity.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Any other parent type yields null.
            return entity;
        }
    }
    #endregion
}

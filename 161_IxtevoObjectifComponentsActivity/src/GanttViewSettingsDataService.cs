/*
 * Maps a user's or element's Gantt view settings between the stored GanttViewSettings entity and
 * the GanttViewSettingsData used by the view, by overriding hooks of EntityViewDataServiceBase.
 * CopyFromEntity reads eleven settings fields out of the entity, CopyToEntity writes the same
 * eleven fields back and saves through the session, and CreateEntity builds a new entity tied to
 * its parent. Unlike the other settings services in this document, it does not override
 * GetOrCreateEntity, so the empty name and global stereotype of a new entity are set inside
 * CopyToEntity instead.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class GanttViewSettingsDataService : EntityViewDataServiceBase<GanttViewSettingsData, GanttViewSettings>
    {
        /// <summary>
        /// When sourceEntity is null, only OwnerEntityId is set from the parent and every settings
        /// field keeps its default; with neither a source nor a parent nothing is written.
        /// entityType, depth and filter are not read.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            GanttViewSettingsData resultViewData,
            object parentEntity, GanttViewSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ViewUuid = sourceEntity.ViewUuid;
                resultViewData.MinorScaleType = sourceEntity.MinorScaleType;
                resultViewData.VisibleTimeRangeStart = sourceEntity.VisibleTimeRangeStart;
                resultViewData.SelectedTimeRangeStart = sourceEntity.SelectedTimeRangeStart;
                resultViewData.SelectedTimeRangeEnd = sourceEntity.SelectedTimeRangeEnd;
                resultViewData.HourWidth = sourceEntity.HourWidth;
                resultViewData.IsFloatingLabelsEnabled = sourceEntity.IsFloatingLabelsEnabled;
                resultViewData.ExpandedActivitiesSettings = sourceEntity.ExpandedActivitiesSettings;
                resultViewData.IsGanttAreaHidden = sourceEntity.IsGanttAreaHidden;
                resultViewData.FilterDueDateConfig = sourceEntity.FilterDueDateConfig;
                resultViewData.IsInputOutputVisible = sourceEntity.IsInputOutputVisible;

                // OwnerEntityId comes only from the User link, so an entity attached to an element
                // through Instance.Parent leaves it unset.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// The base type reads this override; here it is fixed to true for every instance of the
        /// service.
        /// </summary>
        protected override bool IgnoreVersionConflicts { get { return true; } }

        protected override void CopyToEntity(RiaSession session, GanttViewSettings targetEntity, GanttViewSettingsData sourceViewData)
        {
            // Name is reset to empty on every save, while the stereotype is looked up only when
            // the entity has none, so an existing stereotype is kept.
            targetEntity.Name = string.Empty;
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(GanttViewSettings));
            }
            targetEntity.ViewUuid = sourceViewData.ViewUuid;
            targetEntity.MinorScaleType = sourceViewData.MinorScaleType;
            targetEntity.VisibleTimeRangeStart = sourceViewData.VisibleTimeRangeStart;
            targetEntity.SelectedTimeRangeStart = sourceViewData.SelectedTimeRangeStart;
            targetEntity.SelectedTimeRangeEnd = sourceViewData.SelectedTimeRangeEnd;
            targetEntity.HourWidth = sourceViewData.HourWidth;
            targetEntity.IsFloatingLabelsEnabled = sourceViewData.IsFloatingLabelsEnabled;
            targetEntity.ExpandedActivitiesSettings = sourceViewData.ExpandedActivitiesSettings;
            targetEntity.IsGanttAreaHidden = sourceViewData.IsGanttAreaHidden;
            targetEntity.FilterDueDateConfig = sourceViewData.FilterDueDateConfig;
            targetEntity.IsInputOutputVisible = sourceViewData.IsInputOutputVisible;
            // Saving comes after all eleven copies, so the stored entity carries every value from
            // the view data.
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Chooses the owner by the parent's runtime type: a User becomes the User link, an
        /// IElement becomes the Parent of the entity's Instance, and an IDomainEntityWrapper is
        /// unwrapped with GetInstance and dispatched again. Any other parent type yields null, and
        /// a null parent reaches parentEntity.GetType() and throws NullReferenceException.
        /// </summary>
        protected override GanttViewSettings CreateEntity(RiaSession session, object parentEntity)
        {
            GanttViewSettings newProcessPageSettings = null;
            if (parentEntity is User user)
            {
                newProcessPageSettings = new GanttViewSettings(session)
                {
                    User = user
                };
            }
            else if (parentEntity is IElement element)
            {
                // The nested initializer sets Parent on the Instance object the new entity already
                // holds; it does not assign a new Instance.
                newProcessPageSettings = new GanttViewSettings(session)
                {
                    Instance =
                    {
                        Parent = element
                    }
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion stops once the unwrapped object is a User, an IElement or none of the
                // handled types.
                newProcessPageSettings = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return newProcessPageSettings;
        }
    }
}

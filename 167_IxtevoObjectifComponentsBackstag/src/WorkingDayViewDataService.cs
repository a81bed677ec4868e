/*
 * Converts a WorkingDay entity to WorkingDayViewData and writes edits back, including its working
 * type and its owned time intervals. Reading copies the scalar fields, the working type one level
 * shallower and the filtered interval list, and takes the owner from the user before the project.
 * A new day instead gets an initialized working type owned by the parent. Writing aligns the
 * working kind with the chosen type, checks the entity version, copies the fields, saves or links
 * the working type, saves the day and then synchronizes its intervals.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class WorkingDayViewDataService : EntityViewDataServiceBase<WorkingDayViewData, WorkingDay>
    {
        protected override void CopyFromEntity(RiaSession session, WorkingDayViewData resultViewData, object parentEntity, WorkingDay sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Copy properties
            int nextDepth = Math.Max(0, depth - 1);

            // owner stays the parent entity and is used only to initialize the working type for a
            // new day.
            object owner = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // At depth 1 the grandchild counts are prefetched and shared by the working-type
                // and interval queries below.
                if (depth == 1)
                {
                    // query 1 step ahead
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, id);
                }

                resultViewData.Description = sourceEntity.Description;
                resultViewData.WorkingKind = sourceEntity.WorkingKind;
                resultViewData.EndDate = sourceEntity.EndDate;
                resultViewData.StartDate = sourceEntity.StartDate;
                resultViewData.IsHolidayICalImport = sourceEntity.IsHolidayICalImport;

                IEnumerable<WorkingDayTimeInterval> workingDayTimeIntervals = GetItems(session, sourceEntity.WorkingDayTimeIntervals, "WorkingDayTimeIntervals", filter);

                if (sourceEntity.WorkingType != null)
                {
                    // The working type is converted at nextDepth, so depth 3 gives 2 and depth 0
                    // stays 0. The intervals use the unchanged depth.
                    resultViewData.WorkingType = ViewDataServiceFactory.QueryViewData<WorkingTypeViewData>(session, sourceEntity.WorkingType, nextDepth, filter, counts);
                }

                resultViewData.WorkingDayTimeIntervals = ViewDataServiceFactory.QueryViewDataCollection<WorkingDayTimeIntervalViewData>(session, workingDayTimeIntervals, depth, filter, counts);

                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
                else if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // A new day still gets a working type view, which InitViewData creates at
                // nextDepth with the parent as owner.
                resultViewData.WorkingType = ViewDataServiceFactory.InitViewData<WorkingTypeViewData>(session, owner, nextDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, WorkingDay targetEntity, WorkingDayViewData sourceViewData)
        {
            // Guarantee that set WorkingKind from another property is the same that is saved.
            if (sourceViewData.WorkingType != null &&
                sourceViewData.WorkingType.WorkingKind != sourceViewData.WorkingKind)
            {
                // The type's kind wins over the view's own kind. If the type says one kind and the
                // view another, the view data is overwritten with the type's kind before it is
                // copied to the entity.
                sourceViewData.WorkingKind = sourceViewData.WorkingType.WorkingKind;
            }

            // Concurrency Control
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                // The version check runs before any entity field is assigned, so a mismatch leaves
                // the entity's fields untouched. Only the view data's WorkingKind may already have
                // been changed above.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            targetEntity.Description = sourceViewData.Description;
            targetEntity.WorkingKind = sourceViewData.WorkingKind;
            targetEntity.EndDate = sourceViewData.EndDate;
            targetEntity.StartDate = sourceViewData.StartDate;
            targetEntity.IsHolidayICalImport = sourceViewData.IsHolidayICalImport;

            //
            // Copy child entities
            //
            if (sourceViewData.WorkingType == null)
            {
                // Clearing the working type in the view data clears it on the entity too.
                targetEntity.WorkingType = null;
            }
            else
            {
                // if Dependent view-data is transient then save it first.
                // and the add it to targetEntity.
                if (sourceViewData.WorkingType.IsTransient)
                {
                    // A working type that is not stored yet is inserted first, then loaded by its
                    // new id, so the entity references the persisted instance.
                    EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.WorkingType);
                    WorkingType dependentEntity = EntityService.QueryEntity<WorkingType>(session, id);
                    targetEntity.WorkingType = dependentEntity;
                }
                else
                {
                    // The reference is reloaded only when the entity has no type or points to a
                    // different id. In both cases the type's own view data is then saved through
                    // UpdateViewData.
                    if (targetEntity.WorkingType == null ||
                        sourceViewData.WorkingType.EntityId != EntityService.GetEntityId(session, targetEntity.WorkingType))
                    {
                        targetEntity.WorkingType = EntityService.QueryEntity<WorkingType>(session, sourceViewData.WorkingType.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.WorkingType);
                }
            }

            // The working day is saved before its owned time intervals are synchronized with the
            // view data's list.
            session.SaveOrUpdate(targetEntity);

            //
            // Copy ownedelements
            //
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.WorkingDayTimeIntervals,
                sourceViewData.WorkingDayTimeIntervals);
        }

        /// <summary>
        /// Sets the base flag to true; CopyToEntity still does its own version comparison above.
        /// </summary>
        protected override bool IgnoreVersionConflicts => true;

        protected override WorkingDay CreateEntity(RiaSession session, object parentEntity)
        {
            WorkingDay workingday = null;
            // A user parent is checked before a project parent. A wrapper is unwrapped and handled
            // recursively, and any other parent that is not a wrapper yields null.
            if (parentEntity is User)
            {
                User user = ((User)parentEntity);
                workingday = new WorkingDay();
                user.AddItemToWorkingDays(workingday);
            }
            else if (parentEntity is Project)
            {
                Project project = ((Project)parentEntity);
                workingday = new WorkingDay();
                project.AddItemToWorkingDays(workingday);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                workingday = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return workingday;
        }
    }
}

/*
 * Copies a working-time interval between its entity and view data. The interval has a start, an
 * end and an interval type, and its owner is either a working weekday or a working day.
 * CopyToEntity moves times whose year is before the SQL Server datetime minimum up to that minimum
 * year before storing. CreateEntity adds a new interval to the weekday or day it is created under,
 * unwrapping wrapped parents.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    [LoggedInServiceRequirement]
    public class WorkingDayTimeIntervalViewDataService : EntityViewDataServiceBase<WorkingDayTimeIntervalViewData, WorkingDayTimeInterval>
    {
        protected override void CopyFromEntity(RiaSession session, WorkingDayTimeIntervalViewData resultViewData, object parentEntity, WorkingDayTimeInterval sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.StartTime = sourceEntity.StartTime;
                resultViewData.EndTime = sourceEntity.EndTime;
                resultViewData.WorkingDayTimeIntervalType = sourceEntity.WorkingDayTimeIntervalType;

                // The weekday takes precedence as owner. The day is used only when no weekday is
                // set.
                if (sourceEntity.WorkingWeekday != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.WorkingWeekday);
                else if (sourceEntity.WorkingDay != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.WorkingDay);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, WorkingDayTimeInterval targetEntity, WorkingDayTimeIntervalViewData sourceViewData)
        {
            // SqlDateTime.MinValue is 1753-01-01, and only the year is shifted. Example: a time of
            // day carried on 0001-01-01 08:30 gets a correction of 1752 and becomes 1753-01-01
            // 08:30, keeping the time unchanged.
            if (SqlDateTime.MinValue.Value.Year > sourceViewData.StartTime.Date.Year)
            {
                int yearCorrection = SqlDateTime.MinValue.Value.Year - sourceViewData.StartTime.Date.Year;
                sourceViewData.StartTime = sourceViewData.StartTime.AddYears(yearCorrection);
            }

            // The end time gets the same year correction on its own, so each value is moved by its
            // own year gap.
            if (SqlDateTime.MinValue.Value.Year > sourceViewData.EndTime.Date.Year)
            {
                int yearCorrection = SqlDateTime.MinValue.Value.Year - sourceViewData.EndTime.Date.Year;
                sourceViewData.EndTime = sourceViewData.EndTime.AddYears(yearCorrection);
            }
            // The corrected values are also written into the view data above, so the caller's
            // object holds them too.
            targetEntity.StartTime = sourceViewData.StartTime;
            targetEntity.EndTime = sourceViewData.EndTime;
            targetEntity.WorkingDayTimeIntervalType = sourceViewData.WorkingDayTimeIntervalType;

            session.SaveOrUpdate(targetEntity);
        }

        protected override WorkingDayTimeInterval CreateEntity(RiaSession session, object parentEntity)
        {
            WorkingDayTimeInterval result = null;
            // The new interval is registered through the owner's add method, for either a weekday
            // or a day.
            if (parentEntity is WorkingWeekday)
            {
                WorkingWeekday workingWeekday = (WorkingWeekday) parentEntity;
                result = new WorkingDayTimeInterval();
                workingWeekday.AddItemToWorkingDayTimeIntervals(result);
            }
            else if (parentEntity is WorkingDay)
            {
                WorkingDay workingDay = (WorkingDay) parentEntity;
                result = new WorkingDayTimeInterval();
                workingDay.AddItemToWorkingDayTimeIntervals(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the inner instance tested again. A parent that
                // matches none of the cases returns null.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}

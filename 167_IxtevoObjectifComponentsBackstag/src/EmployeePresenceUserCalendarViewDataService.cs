/*
 * Maps a Calendar entity to calendar view data and back again. Reading copies five scalar fields
 * and the working weekdays, and takes the owner from the first non-null of User, ProjectUser,
 * ResourcePoolUser and Project, in that order. At depth 1 it also fetches grandchild counts once
 * and hands them to the weekday query. Saving writes the same five fields back, saves the calendar
 * and then reconciles its weekday list. Creation attaches a new calendar to one of the same four
 * parent types.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	[CompiledRiaService]
    [ViewDataService]
    public class EmployeePresenceUserCalendarViewDataService : EntityViewDataServiceBase<EmployeePresenceUserCalendarViewData, Calendar>
    {
        protected override void CopyFromEntity(RiaSession session, EmployeePresenceUserCalendarViewData resultViewData, object parentEntity, Calendar sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The grandchild counts stay null unless depth is 1, so only the top-level
                // calendar query asks for them; deeper levels pass null to the weekday query.
                GrandChildCounts grandChildCounts = null;

                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.AvailableWorkingTimeUnit = sourceEntity.AvailableWorkingTimeUnit;
                resultViewData.CalendarType = sourceEntity.CalendarType;
                resultViewData.AvailableWorkingTime = sourceEntity.AvailableWorkingTime;
                resultViewData.ValidFromDate = sourceEntity.ValidFromDate;
                resultViewData.ValidToDate = sourceEntity.ValidToDate;
                // GetItems gets the weekday collection, its property name and the caller's filter,
                // and its result, not the raw collection, is what gets converted to view data.
                var workingWeekdays = GetItems(session, sourceEntity.WorkingWeekdays, "WorkingWeekdays", filter);

                // The same filter is applied a second time here, along with the grandchild counts
                // from above.
                resultViewData.WorkingWeekdays = ViewDataServiceFactory.QueryViewDataCollection<EmployeePresenceUserWorkingWeekdayViewData>(session, workingWeekdays, depth, filter, grandChildCounts);

                // This chain is a priority order: a calendar with both a User and a Project gets
                // the User's id as owner. If all four are null, OwnerEntityId is left unset.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
                else if (sourceEntity.ProjectUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
                else if (sourceEntity.ResourcePoolUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ResourcePoolUser);
                }
                else if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
             }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Calendar targetEntity, EmployeePresenceUserCalendarViewData sourceViewData)
        {
            // Only these five fields and the weekday list are written back; OwnerEntityId is never
            // applied to the entity.
            targetEntity.AvailableWorkingTimeUnit = sourceViewData.AvailableWorkingTimeUnit;
            targetEntity.CalendarType = sourceViewData.CalendarType;
            targetEntity.AvailableWorkingTime = sourceViewData.AvailableWorkingTime;
            targetEntity.ValidFromDate = sourceViewData.ValidFromDate;
            targetEntity.ValidToDate = sourceViewData.ValidToDate;
            // The calendar is saved first, and only then is its owned weekday list matched against
            // the view data's list.
            session.SaveOrUpdate(targetEntity);

	        ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.WorkingWeekdays, sourceViewData.WorkingWeekdays);
		}

        /// <summary>
        /// The parent type decides which collection the new calendar joins, checked in the order
        /// User, ProjectUser, ResourcePoolUser, Project. The result is null when no branch matches.
        /// </summary>
        protected override Calendar CreateEntity(RiaSession session, object parentEntity)
        {
            Calendar entity = null;

            if (parentEntity is User)
            {
                User parent = (User)parentEntity;
                entity = new Calendar();
                parent.AddItemToCalendars(entity);
            }
            else if (parentEntity is ProjectUser)
            {
                ProjectUser parent = (ProjectUser)parentEntity;
                entity = new Calendar();
                parent.AddItemToCalendars(entity);
            }
            else if (parentEntity is ResourcePoolUser)
            {
                ResourcePoolUser parent = (ResourcePoolUser)parentEntity;
                entity = new Calendar();
                parent.AddItemToCalendars(entity);
            }
            else if (parentEntity is Project)
            {
                Project parent = (Project)parentEntity;
                entity = new Calendar();
                parent.AddItemToCalendars(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            
            return entity;
        }
    }
}

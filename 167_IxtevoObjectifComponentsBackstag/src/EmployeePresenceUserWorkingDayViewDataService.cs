/*
 * Maps a WorkingDay entity to working-day view data and back again. Reading fills in the start
 * date, end date and working kind, plus a remaining available working time worked out from the
 * day's user calendar at its start date. The owner is taken from User, or from Project if there is
 * no User, or from the parent when there is no source. Saving copies only start date, working kind
 * and end date back before it persists the entity. Creation attaches a new working day to a User
 * or Project parent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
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
    public class EmployeePresenceUserWorkingDayViewDataService : EntityViewDataServiceBase<EmployeePresenceUserWorkingDayViewData, WorkingDay>
    {
        protected override void CopyFromEntity(RiaSession session, EmployeePresenceUserWorkingDayViewData resultViewData, object parentEntity, WorkingDay sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
	        {
               // This value is computed on every read from the day's User and StartDate through
               // EmployeePresenceService; it is not stored on the entity and CopyToEntity never
               // writes it back.
               resultViewData.RemainingAvailableWorkingTime = EmployeePresenceService.GetAvailableWorkingTimeFromUserCalendar(session, sourceEntity.User, sourceEntity.StartDate);
            }
            
            if (sourceEntity != null)
            {
                resultViewData.StartDate = sourceEntity.StartDate;
                resultViewData.WorkingKind = sourceEntity.WorkingKind;
                resultViewData.EndDate = sourceEntity.EndDate;

                // User takes priority over Project; if both are null, OwnerEntityId stays unset.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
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

        /// <summary>
        /// RemainingAvailableWorkingTime and OwnerEntityId from the view data are ignored here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, WorkingDay targetEntity, EmployeePresenceUserWorkingDayViewData sourceViewData)
        {
            targetEntity.StartDate = sourceViewData.StartDate;
            targetEntity.WorkingKind = sourceViewData.WorkingKind;
            targetEntity.EndDate = sourceViewData.EndDate;

            session.SaveOrUpdate(targetEntity);
        }

        protected override WorkingDay CreateEntity(RiaSession session, object parentEntity)
        {
            WorkingDay entity = null;

            // The new working day joins the parent's WorkingDays collection. A wrapper is
            // unwrapped and retried, and any other parent type returns null.
            if (parentEntity is User)
            {
                var parent = (User) parentEntity;
                entity = new WorkingDay();
                parent.AddItemToWorkingDays(entity);
            }
            else if (parentEntity is Project)
            {
                var parent = (Project) parentEntity;
                entity = new WorkingDay();
                parent.AddItemToWorkingDays(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}

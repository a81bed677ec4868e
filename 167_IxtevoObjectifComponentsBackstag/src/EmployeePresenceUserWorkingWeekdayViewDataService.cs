/*
 * Maps a calendar's WorkingWeekday to and from its view data and creates new weekday entries under
 * a Calendar. Only the Weekday value is copied in either direction. The owner id is that of the
 * calendar, and writing saves the weekday through the session.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class EmployeePresenceUserWorkingWeekdayViewDataService : EntityViewDataServiceBase<EmployeePresenceUserWorkingWeekdayViewData, WorkingWeekday>
  {
    protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, EmployeePresenceUserWorkingWeekdayViewData resultViewData, object parentEntity, WorkingWeekday sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.Weekday = sourceEntity.Weekday;
        if (sourceEntity.Calendar != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Calendar);
        }
      }
      else if (parentEntity != null)
      {
        // For a new item with no source entity, the owner id comes from the parent. If both are
        // null, it stays unset.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaFramework.RiaServices.RiaSession session, WorkingWeekday targetEntity, EmployeePresenceUserWorkingWeekdayViewData sourceViewData)
    {
      targetEntity.Weekday = sourceViewData.Weekday;
      session.SaveOrUpdate(targetEntity);

    }

    protected override WorkingWeekday CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity)
    {
      WorkingWeekday entity = null;

      // parentEntity must not be null. A Calendar parent gets the new weekday through
      // AddItemToWorkingWeekdays, a wrapper is unwrapped and the call retried, and any other type
      // returns null.
      if (typeof(Calendar).IsAssignableFrom(parentEntity.GetType()))
      {
        Calendar calendar = (Calendar)parentEntity;
        entity = new WorkingWeekday();
        calendar.AddItemToWorkingWeekdays(entity);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return entity;
    }
  }
}

/*
 * Maps an employee presence entry to and from its view data and creates new entries under an
 * EmployeePresence. Reading copies the times, break, date and note and records the owning
 * presence's id. It also adds the available working time, taken from the calendar of the first
 * organization user linked to the presence's database user. Writing copies the same fields back
 * and saves the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class EmployeePresenceEntryViewDataService : EntityViewDataServiceBase<EmployeePresenceEntryViewData, EmployeePresenceEntry>
  {
    protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, EmployeePresenceEntryViewData resultViewData, object parentEntity, EmployeePresenceEntry sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Any null link in the chain, a null source entity included, or an empty OrganizationUsers
      // list gives a null user and leaves AvailableWorkingTime unset. A non-null user implies
      // sourceEntity is non-null, so its Date can be read below.
      var user = sourceEntity?.EmployeePresence?.DatabaseUser?.OrganizationUsers?.FirstOrDefault();
      if(user != null)
      {
        resultViewData.AvailableWorkingTime = EmployeePresenceService.GetAvailableWorkingTimeFromUserCalendar(session, user, sourceEntity.Date);
      }

      if (sourceEntity != null)
      {
        resultViewData.TimeFrom = sourceEntity.TimeFrom;
        resultViewData.TimeTo = sourceEntity.TimeTo;
        resultViewData.ActualWorkingTime = sourceEntity.ActualWorkingTime;
        resultViewData.Break = sourceEntity.Break;
        resultViewData.Date = sourceEntity.Date;
        resultViewData.Note = sourceEntity.Note;
        if (sourceEntity.EmployeePresence != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.EmployeePresence);
        }
      }
      else if (parentEntity != null)
      {
        // Without a source entity, the parent supplies the owner id.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaFramework.RiaServices.RiaSession session, EmployeePresenceEntry targetEntity, EmployeePresenceEntryViewData sourceViewData)
    {
      targetEntity.TimeFrom = sourceViewData.TimeFrom;
      targetEntity.TimeTo = sourceViewData.TimeTo;
      targetEntity.ActualWorkingTime = sourceViewData.ActualWorkingTime;
      targetEntity.Break = sourceViewData.Break;
      targetEntity.Date = sourceViewData.Date;
      targetEntity.Note = sourceViewData.Note;

      session.SaveOrUpdate(targetEntity);

    }

    protected override EmployeePresenceEntry CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity)
    {
      EmployeePresenceEntry entity = null;

      // parentEntity must not be null. An EmployeePresence parent is linked by setting the entry's
      // EmployeePresence, a wrapper is unwrapped and the call retried, and any other type yields
      // null.
      if (typeof(EmployeePresence).IsAssignableFrom(parentEntity.GetType()))
      {
        EmployeePresence employeePresence = (EmployeePresence)parentEntity;
        entity = new EmployeePresenceEntry();
        entity.EmployeePresence = employeePresence;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return entity;
    }
  }
}

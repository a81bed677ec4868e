/*
 * Fills a read-only summary of a created root activity: only CopyFromEntity is overridden, and it
 * copies the activity's name and its owner's id.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
  public class CreatedRootActivityInfoViewDataService : EntityViewDataServiceBase<CreatedRootActivityInfoViewData, Activity>
  {
    protected override void CopyFromEntity(RiaSession session, CreatedRootActivityInfoViewData resultViewData, object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Name;

        // An activity without an owner leaves OwnerEntityId at its default value.
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        // When no activity is given, the parent's id is used as the owner, so the view data still
        // points at where the activity belongs.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
  }
}

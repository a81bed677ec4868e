/*
 * Supplies backstage view data whose copy step fills in nothing for any source entity, parent,
 * depth or filter. The result view data is returned without any field taken from an entity.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class BackstageViewDataService : EntityViewDataServiceBase<BackstageViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, BackstageViewData resultViewData, object parentEntity, object sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
  }
}

/*
 * Maps create menu view data but copies nothing from its source, so the result keeps its incoming
 * state; the backstage menu queries it with a new empty object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class CreateMenuViewDataService : EntityViewDataServiceBase<CreateMenuViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, CreateMenuViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
  }
}

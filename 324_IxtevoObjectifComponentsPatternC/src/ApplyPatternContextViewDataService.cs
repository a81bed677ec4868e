/*
 * Maps an ApplyPatternContextViewData without copying anything from the source object. The empty
 * CopyFromEntity leaves the view data exactly as the base service hands it over, whatever the
 * parent or source is.
 */
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
  public class ApplyPatternContextViewDataService : EntityViewDataServiceBase<ApplyPatternContextViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, ApplyPatternContextViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      //nothing to do here
    }
  }
}

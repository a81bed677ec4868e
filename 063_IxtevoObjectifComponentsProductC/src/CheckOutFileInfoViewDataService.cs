/*
 * Pairs CheckOutFileInfoViewData with an untyped source entity for the shared base class. The copy
 * step reads nothing from the source, so items the directory service asks for keep their default
 * values unless the base class sets them.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class CheckOutFileInfoViewDataService :
    EntityViewDataServiceBase
    <CheckOutFileInfoViewData, object>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      CheckOutFileInfoViewData resultViewData,
      object parentEntity,
      object sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      // do nothing
    }
  }
}

/*
 * Supplies the view-data service for a mapping from a property value to a spreadsheet value. Its
 * copy step does nothing, so resultViewData comes back exactly as it was handed in, whatever
 * parent, entity, depth or filter is given.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class PropertyValueToExcelValueMappingViewDataService : EntityViewDataServiceBase<PropertyValueToExcelValueMappingViewData, object>
  {
    protected override void CopyFromEntity(
      RiaSession session, PropertyValueToExcelValueMappingViewData resultViewData,
      object parentEntity, object sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
    }
  }
}

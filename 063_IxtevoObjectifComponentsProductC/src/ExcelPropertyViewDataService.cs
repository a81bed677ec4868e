/*
 * Fills a spreadsheet property's view data with its existing values. A local collection is turned
 * into ExcelPropertyValueViewData items through the view-data service factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class ExcelPropertyViewDataService : EntityViewDataServiceBase<ExcelPropertyViewData, object>
  {
    protected override void CopyFromEntity(
      RiaSession session, ExcelPropertyViewData resultViewData,
      object parentEntity, object sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      var childDepth = Math.Max(0, depth-1);
      IEnumerable<object> existingValues = new List<object>();
      
      // The values are queried at the caller's depth rather than childDepth, with the filter
      // passed on as given.
      resultViewData.ExistingValues = ViewDataServiceFactory.QueryViewDataCollection<ExcelPropertyValueViewData>(session, existingValues, depth, filter);
    }
  }
}

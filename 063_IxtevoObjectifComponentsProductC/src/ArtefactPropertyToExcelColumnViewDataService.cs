/*
 * Fills the view data for one artefact-property-to-column mapping by attaching its value mappings.
 * A local collection is handed to the view-data service factory, which turns each item into a
 * PropertyValueToExcelValueMappingViewData.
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
  public class ArtefactPropertyToExcelColumnViewDataService : EntityViewDataServiceBase<ArtefactPropertyToExcelColumnViewData, object>
  {
    protected override void CopyFromEntity(
      RiaSession session, ArtefactPropertyToExcelColumnViewData resultViewData,
      object parentEntity, object sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      var childDepth = Math.Max(0, depth-1);
      IEnumerable<object> existingValueMappings = new List<object>();
      
      // The collection is queried at the caller's depth rather than the reduced childDepth, and
      // the filter is passed on unchanged.
      resultViewData.ExistingValueMappings = ViewDataServiceFactory.QueryViewDataCollection<PropertyValueToExcelValueMappingViewData>(session, existingValueMappings, depth, filter);
    }
  }
}

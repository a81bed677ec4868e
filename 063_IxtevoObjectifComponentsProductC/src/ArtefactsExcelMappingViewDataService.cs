/*
 * Fills the artefact-to-spreadsheet mapping view with three child collections (spreadsheet
 * properties, property-to-column links and artefact properties) and one optional stereotype
 * property. Each collection goes through the view-data service factory at the caller's depth. The
 * single stereotype view is queried at childDepth, and only when its source is non-null.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
//@imp start@
//@imp end@

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class ArtefactsExcelMappingViewDataService : EntityViewDataServiceBase<ArtefactsExcelMappingViewData, object>
  {
    //@@code start parentDataService@@

    //@@code end parentDataService@@

    protected override void CopyFromEntity(
      RiaSession session, ArtefactsExcelMappingViewData resultViewData,
      object parentEntity, object sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      //@@constructor start
      //@@constructor end

      var childDepth = Math.Max(0, depth - 1);
      IEnumerable<object> excelPropertyViews = new List<object>();
      IEnumerable<object> artefactPropertyToExcelColumnViews = new List<object>();
      IEnumerable<object> artefactPropertyViews = new List<object>();
      // While stereoType stays null, StereoTypeArtefactPropertyView is left as it was.
      object stereoType = null;

      //@@code start CopyViewDataProperties@@

      //@@code end CopyViewDataProperties@@

      resultViewData.ExcelPropertyViews = ViewDataServiceFactory.QueryViewDataCollection<ExcelPropertyViewData>(session, excelPropertyViews, depth, filter);
      resultViewData.ArtefactPropertyToExcelColumnViews = ViewDataServiceFactory.QueryViewDataCollection<ArtefactPropertyToExcelColumnViewData>(session, artefactPropertyToExcelColumnViews, depth, filter);
      resultViewData.ArtefactPropertyViews = ViewDataServiceFactory.QueryViewDataCollection<ArtefactPropertyViewData>(session, artefactPropertyViews, depth, filter);
      if (stereoType != null)
      {
        // childDepth is depth minus one, floored at zero, so depth 3 gives 2 and depth 0 stays 0
        // rather than going negative.
        resultViewData.StereoTypeArtefactPropertyView = ViewDataServiceFactory.QueryViewData<ArtefactPropertyViewData>(session, stereoType, childDepth, filter);
      }
    }
  }
}

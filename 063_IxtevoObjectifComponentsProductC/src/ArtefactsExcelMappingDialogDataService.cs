/*
 * Builds the dialog view data for mapping artefacts to spreadsheet columns, which holds two nested
 * mapping views, Master and Detail. Each is filled through the view-data service factory from a
 * source object held in a local, and only when that local is non-null. Both are queried one level
 * shallower than the dialog itself.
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
  public class ArtefactsExcelMappingDialogDataService : EntityViewDataServiceBase<ArtefactsExcelMappingDialogData, object>
  {
    //@@code start parentDataService@@

    //@@code end parentDataService@@

    protected override void CopyFromEntity(
      RiaSession session, ArtefactsExcelMappingDialogData resultViewData,
      object parentEntity, object sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      //@@constructor start
      //@@constructor end

      var childDepth = Math.Max(0, depth - 1);
      // Both sources start null, so Master and Detail stay unset unless the CopyViewDataProperties
      // block assigns them.
      object arefactsExcelMappingViewDataMaster = null;
      object arefactsExcelMappingViewDataDetail = null;

      //@@code start CopyViewDataProperties@@

      //@@code end CopyViewDataProperties@@

      if (arefactsExcelMappingViewDataMaster != null)
      {
        resultViewData.Master = ViewDataServiceFactory.QueryViewData<ArtefactsExcelMappingViewData>(session, arefactsExcelMappingViewDataMaster, childDepth, filter);
      }
      if (arefactsExcelMappingViewDataDetail != null)
      {
        resultViewData.Detail = ViewDataServiceFactory.QueryViewData<ArtefactsExcelMappingViewData>(session, arefactsExcelMappingViewDataDetail, childDepth, filter);
      }
    }
  }
}

/*
 * Builds the view data for a check-out directory by filling its NotCheckedOutFiles collection
 * through the shared view-data factory as CheckOutFileInfoViewData items. The parent and source
 * entities are typed as object and never read, so the result depends only on the session, depth
 * and filters passed in.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class CheckOutDirectoryInfoViewDataService :
    EntityViewDataServiceBase
    <CheckOutDirectoryInfoViewData, object>
  {

    protected override void CopyFromEntity(
      RiaSession session,
      CheckOutDirectoryInfoViewData resultViewData,
      object parentEntity,
      object sourceEntity,
      Type entityType,
      int depth,
      IEnumerable<Filter> filter)
    {
      int childDepth = Math.Max( 0, depth - 1 );

      IEnumerable<object> notCheckedOutFiles = new List<object>();

      resultViewData.NotCheckedOutFiles =
        ViewDataServiceFactory.QueryViewDataCollection<CheckOutFileInfoViewData>( session, notCheckedOutFiles, depth, filter );
    }
  }
}

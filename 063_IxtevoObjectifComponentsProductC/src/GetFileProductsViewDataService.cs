/*
 * Builds the file-product list view data. A collection of FileProduct entities is handed to the
 * view-data service factory, which maps each entity to a GetFileProductViewData and stores the
 * result in FileProducts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

//@@reffered namespace2@@
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class GetFileProductsViewDataService : EntityViewDataServiceBase<GetFileProductsViewData, object>
  {
    //@@code start parentDataService@@

    //@@code end parentDataService@@

    protected override void CopyFromEntity(
      RiaSession session, GetFileProductsViewData resultViewData,
      object parentEntity, object sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // ----------------- Constructor end ---------------- //

      var childDepth = Math.Max(0, depth - 1);
      IEnumerable<FileProduct> fileProducts = new List<FileProduct>();
      
      // The entities are queried at the full depth with the caller's filter, not at childDepth.
      resultViewData.FileProducts = ViewDataServiceFactory.QueryViewDataCollection<GetFileProductViewData>(session, fileProducts, depth, filter);
    }
  }
}

/*
 * Fills the file dialog view data from a FileProduct: its name, size, content identifier and owner
 * id. When the file has a parent directory, it also records where the file sits among that
 * directory's files. Without an entity, only the owner id is set, and it is taken from the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
//@imp start@
//@imp end@

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class ShowFileProductDialogViewDataService : EntityViewDataServiceBase<ShowFileProductDialogViewData, FileProduct>
  {
    //@@code start parentDataService@@

    //@@code end parentDataService@@

    protected override void CopyFromEntity(
      RiaSession session, ShowFileProductDialogViewData resultViewData,
      object parentEntity, FileProduct sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      //@@constructor start
      //@@constructor end
      if (sourceEntity != null && sourceEntity.ParentDirectoryProduct != null)
      {
        var container = sourceEntity.ParentDirectoryProduct.FileProducts;
        // Position is counted in name order. For files b, a, c with the source named b, the sorted
        // list is a, b, c, IndexOf gives 1, and FilePosition becomes 2 of 3. A file not found in
        // the list gets IndexOf -1 and so position 0.
        var sortedContainer = container.OrderBy(f => f.Name).ToList();
        var index = sortedContainer.IndexOf(sourceEntity);
        resultViewData.FilesInDirectory = container.Count;
        resultViewData.FilePosition = index+1;
      }

      if (sourceEntity != null)
      {
        resultViewData.FileSizeInBytes = sourceEntity.FileSizeInBytes;
        resultViewData.Name = sourceEntity.Name;
        resultViewData.Content = sourceEntity.ContentIdentifier;
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    //@@code start QueryMethods@@

    //@@code end QueryMethods@@
  }
}

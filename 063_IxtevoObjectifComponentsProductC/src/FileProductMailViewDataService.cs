/*
 * Maps a FileProduct to and from FileProductMailViewData, which carries the file size, the name
 * and the owner id. Unlike the other services here, it loads no child collections or sub-views.
 * New files are created under a directory, a pattern or any IElement, and wrappers are unwrapped
 * first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class FileProductMailViewDataService : EntityViewDataServiceBase<FileProductMailViewData, FileProduct>
  {
    protected override void CopyFromEntity(RiaSession session, FileProductMailViewData resultViewData, object parentEntity, FileProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // A null source entity means a new file is being prepared, so only the owner id is set,
      // taken from the parent.
      if (sourceEntity != null)
      {
        resultViewData.FileSizeInBytes = sourceEntity.FileSizeInBytes;
        resultViewData.Name = sourceEntity.Name;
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

    protected override void CopyToEntity(RiaSession session, FileProduct targetEntity, FileProductMailViewData sourceViewData)
    {
      // Only the size and the name are written back; the owner is not changed here.
      targetEntity.FileSizeInBytes = sourceViewData.FileSizeInBytes;
      targetEntity.Name = sourceViewData.Name;
      session.SaveOrUpdate(targetEntity);
    }

    protected override FileProduct CreateEntity(RiaSession session, object parentEntity)
    {
      FileProduct fileProduct = null;
      // The pattern variables give typed access without a second cast. A directory parent is
      // tested before a pattern, and both before the general IElement case.
      if (parentEntity is DirectoryProduct directoryProduct)
      {
        fileProduct = new FileProduct
        {
          ParentDirectoryProduct = directoryProduct
        };
      }
      else if (parentEntity is Pattern pattern)
      {
        fileProduct = new FileProduct
        {
          ParentAsPattern = pattern
        };
      }
      else if (parentEntity is IElement element)
      {
        fileProduct = new FileProduct();
        element.AddItemToOwnedElements(fileProduct);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // The wrapped instance goes through the same checks again; a parent that matches none of
        // them leaves the result null.
        fileProduct = CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
      }
      return fileProduct;
    }
  }
}

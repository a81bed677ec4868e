/*
 * Moves a DirectoryProduct to and from its upload view data. CopyFromEntity reads the path, name,
 * uuid and owner id, CopyToEntity writes the name and uuid back and saves, and CreateEntity builds
 * a new directory under one of several parent kinds. When there is no entity yet, the owner id
 * comes from the parent instead.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class UploadFileProductDirectoryDataService : EntityViewDataServiceBase<UploadFileProductDirectoryData, DirectoryProduct>
  {
    protected override void CopyFromEntity(
      RiaSession session, UploadFileProductDirectoryData resultViewData,
      object parentEntity, DirectoryProduct sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // The path is the element's hierarchy in the project, joined with backslashes.
        resultViewData.Path = sourceEntity.GetElementHierarchyInProject("\\", false);
      }

      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Name;
        resultViewData.Uuid = sourceEntity.Uuid;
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

    protected override void CopyToEntity(RiaSession session, DirectoryProduct targetEntity,     UploadFileProductDirectoryData sourceViewData)
    {
      targetEntity.Name = sourceViewData.Name;
      targetEntity.Uuid = sourceViewData.Uuid;
      // Path and OwnerEntityId are not written back. The save follows the assignments so that it
      // stores them.
      session.SaveOrUpdate(targetEntity);
    }

    protected override DirectoryProduct CreateEntity(RiaSession session, object parentEntity)
    {
      DirectoryProduct result = null;

      // Parent kinds are tested in order and the first match decides, so an object that fits
      // several kinds is linked by the earliest one. A wrapper is unwrapped and retried, and no
      // match returns null. The parent must not be null, as the last test calls GetType on it.
      if (parentEntity is IPackage org)
      {
        result = new DirectoryProduct();
        result.ParentAsPackage = org;
      }
      else if (parentEntity is DirectoryProduct dp)
      {
        result = new DirectoryProduct();
        result.ParentDirectoryProduct = dp;
      }
      else if (parentEntity is Pattern p)
      {
        result = new DirectoryProduct();
        result.ParentAsPattern = p;
      }
      else if (parentEntity is Extension e)
      {
        result = new DirectoryProduct();
        result.Extension = e;
      }
      else if (parentEntity is IElement element)
      {
        result = new DirectoryProduct();
        element.AddItemToOwnedElements(result);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return result;
    }
  }
}

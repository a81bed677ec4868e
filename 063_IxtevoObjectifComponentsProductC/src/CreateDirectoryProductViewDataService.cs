/*
 * Converts a DirectoryProduct to and from CreateDirectoryProductViewData, and creates new
 * directory products under several kinds of parent. Reading fills the name, the owner id and the
 * child directories and files. Each child collection is converted by ViewDataServiceFactory, which
 * can recurse back into this service for subdirectories. Writing copies the name, saves the
 * directory and then saves both owned child lists. CreateEntity picks how to attach the new
 * directory from the runtime type of the parent, and unwraps wrapper objects first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class CreateDirectoryProductViewDataService : EntityViewDataServiceBase<CreateDirectoryProductViewData, DirectoryProduct>
  {
    protected override void CopyFromEntity(RiaSession session, CreateDirectoryProductViewData resultViewData, object parentEntity, DirectoryProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // Grandchild counts are fetched only for the top-level item at depth 1; at any other depth
        // null is passed to both child queries.
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = GetGrandChildCounts(session, parentEntityId);
        }
        resultViewData.Name = sourceEntity.Name;
        // Each child collection goes through GetItems with its own property name and the filter,
        // so the filter is applied separately to subdirectories and to files.
        IEnumerable<DirectoryProduct> items = GetItems(session, sourceEntity.SubDirectoryProducts, "SubDirectoryProducts", filter);
        IEnumerable<FileProduct> items2 = GetItems(session, sourceEntity.FileProducts, "FileProducts", filter);
        resultViewData.SubDirectoryProducts = ViewDataServiceFactory.QueryViewDataCollection<CreateDirectoryProductViewData>(session, items, depth, filter, grandChildCounts);
        resultViewData.FileProducts = ViewDataServiceFactory.QueryViewDataCollection<GetFileProductViewData>(session, items2, depth, filter, grandChildCounts);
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

    protected override void CopyToEntity(RiaSession session, DirectoryProduct targetEntity, CreateDirectoryProductViewData sourceViewData)
    {
      targetEntity.Name = sourceViewData.Name;
      // The directory is saved before its owned lists, so the child entries are saved against a
      // directory already held by the session.
      session.SaveOrUpdate(targetEntity);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.SubDirectoryProducts, sourceViewData.SubDirectoryProducts);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.FileProducts, sourceViewData.FileProducts);
    }

    protected override DirectoryProduct CreateEntity(RiaSession session, object parentEntity)
    {
      DirectoryProduct directoryProduct = null;
      // The type checks run in order and the first match wins, so a parent that matches several
      // branches gets only the first kind of link.
      if (parentEntity is IPackage)
      {
        IPackage package = (IPackage)parentEntity;
        directoryProduct = new DirectoryProduct();
        directoryProduct.ParentAsPackage = package;
      }
      else if (parentEntity is DirectoryProduct)
      {
        DirectoryProduct parentDirectoryProduct = (DirectoryProduct)parentEntity;
        directoryProduct = new DirectoryProduct();
        directoryProduct.ParentDirectoryProduct = parentDirectoryProduct;
      }
      else if (parentEntity is Pattern)
      {
        Pattern parentAsPattern = (Pattern)parentEntity;
        directoryProduct = new DirectoryProduct();
        directoryProduct.ParentAsPattern = parentAsPattern;
      }
      else if (parentEntity is Extension)
      {
        Extension extension = (Extension)parentEntity;
        directoryProduct = new DirectoryProduct();
        directoryProduct.Extension = extension;
      }
      else if (parentEntity is IElement)
      {
        IElement obj = (IElement)parentEntity;
        directoryProduct = new DirectoryProduct();
        // An IElement parent takes ownership through its own AddItemToOwnedElements method instead
        // of through a parent property on the new directory.
        obj.AddItemToOwnedElements(directoryProduct);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped and the method calls itself on the inner instance, so a wrapped
        // DirectoryProduct is handled like a plain one.
        directoryProduct = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      // The result is null when the parent matches none of the branches.
      return directoryProduct;
    }
  }
}

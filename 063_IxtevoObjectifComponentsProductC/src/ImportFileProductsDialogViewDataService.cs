/*
 * Maps a FileProduct, or one of its revisions, to ImportFileProductsDialogViewData, which holds
 * the file description and a nested ElementStateViewData. The nested element state is built by
 * ViewDataServiceFactory from the same entity or revision, so the element's state travels with the
 * description. When no entity exists yet, the nested view is initialised from the parent instead.
 * Writing copies the description, applies any element state supplied, then saves the file.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class ImportFileProductsDialogViewDataService : EntityAndRevisionViewDataServiceBase<ImportFileProductsDialogViewData, FileProduct, FileProductRevision>
  {
    protected override void CopyFromEntity(RiaSession session, ImportFileProductsDialogViewData resultViewData, object parentEntity, FileProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
          GetGrandChildCounts(session, parentEntityId);
        }
        resultViewData.FileDescription = sourceEntity.FileDescription;
        // The element state is queried from the same file entity with the same depth and filter,
        // not from a child property.
        resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        // For a file not yet created, the owner id comes from the parent, and the element state is
        // initialised against that parent.
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
      }
    }

    /// <summary>
    /// Revisions are read only: there is no owner id and no parent fallback, so a null revision
    /// leaves the view data unchanged.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, ImportFileProductsDialogViewData resultViewData, object parentEntity, FileProductRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
          GetGrandChildCounts(session, parentEntityId);
        }
        resultViewData.FileDescription = sourceEntity.FileDescription;
        // This QueryViewData overload takes the revision without an entity type.
        resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
      }
    }

    protected override void CopyToEntity(RiaSession session, FileProduct targetEntity, ImportFileProductsDialogViewData sourceViewData)
    {
      targetEntity.FileDescription = sourceViewData.FileDescription;
      // The element state is applied only when the client sent one; the file is saved in both
      // cases.
      if (sourceViewData.Element != null)
      {
        ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
      }
      session.SaveOrUpdate(targetEntity);
    }

    protected override FileProduct CreateEntity(RiaSession session, object parentEntity)
    {
      FileProduct fileProduct = null;
      // Parents are checked in this order: directory, pattern, any IElement, then a wrapper that
      // is unwrapped and checked again.
      if (parentEntity is DirectoryProduct)
      {
        DirectoryProduct parentEntity2 = (DirectoryProduct)parentEntity;
        fileProduct = new FileProduct();
        fileProduct.ParentDirectoryProduct = parentEntity2;
      }
      else if (parentEntity is Pattern)
      {
        Pattern parentEntity3 = (Pattern)parentEntity;
        fileProduct = new FileProduct();
        fileProduct.ParentAsPattern = parentEntity3;
      }
      else if (parentEntity is IElement)
      {
        IElement obj = (IElement)parentEntity;
        fileProduct = new FileProduct();
        obj.AddItemToOwnedElements(fileProduct);
      }
      else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        fileProduct = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return fileProduct;
    }
  }
}

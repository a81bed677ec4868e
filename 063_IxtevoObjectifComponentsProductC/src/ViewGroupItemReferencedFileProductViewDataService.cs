/*
 * Builds ViewGroupItemReferencedFileProductViewData for a FileProduct referenced from a view group
 * item, and supplies those file products to the matching extension point. CopyFromEntity fills the
 * name, the owner, the check-out user, the stereotype id, name and hierarchy, and whether the
 * current database user is an admin for the file. It also nests the file's current element state.
 * LoadExtendingEntities is the hook that pairs each referenced file with this view data type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
  public class ViewGroupItemReferencedFileProductViewDataService : EntityViewDataServiceBase<ViewGroupItemReferencedFileProductViewData, FileProduct>
  {
    protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedFileProductViewData resultViewData, object parentEntity, FileProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        if (sourceEntity.StereoType != null)
        {
          // The hierarchy is built only when a stereotype is set, so the field is left untouched
          // for files without one.
          resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
        }
        DatabaseUser databaseUser = session.GetDatabaseUser();
        // The admin flag is false when the session has no database user; otherwise it is decided
        // against this file as the element context.
        resultViewData.CurrentUserIsAdminForFile = (databaseUser != null && databaseUser.IsAdminInContextOfElement(session, sourceEntity));
      }
      if (sourceEntity != null)
      {
        // Grandchild counts are requested only at depth 1.
        if (depth == 1)
        {
          EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);
          GetGrandChildCounts(session, parentEntityId);
        }
        resultViewData.Name = sourceEntity.Name;
        if (sourceEntity.CheckOutUser != null)
        {
          // The check-out user id stays unset while the file is not checked out.
          resultViewData.CheckOutUserId = EntityService.GetEntityId(session, sourceEntity.CheckOutUser);
        }
        if (sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
        // For a file not yet created, the current element state is initialised from the parent.
        resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
      }
    }

    /// <summary>
    /// Answers only when the parent view data type has this exact full name and the extension point
    /// is ReferencedElements; for any other pair it yields nothing. The method is an iterator, so
    /// none of this runs until the result is enumerated.
    /// </summary>
    public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
    {
      if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" && extensionPointName == "ReferencedElements")
      {
        if (parentEntity is ViewGroupReferenceItem)
        {
          ViewGroupReferenceItem viewGroupReferenceItem = (ViewGroupReferenceItem)parentEntity;
          // The single referenced file is wrapped in a one-element array so that it goes through
          // GetItems and the same filter as a collection.
          foreach (object item in GetItems(session, new FileProduct[1]
          {
            viewGroupReferenceItem.FileProduct
          }, "FileProduct", filter))
          {
            // Each item is paired with the view data type the caller should build for it.
            yield return new KeyValuePair<object, Type>(item, typeof(ViewGroupItemReferencedFileProductViewData));
          }
        }
      }
    }
  }
}

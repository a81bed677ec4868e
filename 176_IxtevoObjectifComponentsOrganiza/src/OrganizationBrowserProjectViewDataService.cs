/*
 * Maps a Project entity to the project node view data of the organization browser, copying name,
 * stereotype, owner and contained value streams. Value streams are loaded through GetItems only
 * when depth is positive or no stored child count exists. Otherwise only the count is kept and the
 * collection is built lazily from it. Grandchild counts are looked up at depth 1 and handed to the
 * collection query used at non-zero depths.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
using OrganizationBrowserViewDatas = Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
  public class
    OrganizationBrowserProjectViewDataService : EntityViewDataServiceBase<OrganizationBrowserProjectViewData,
      Ixtevo.Objectif.Components.EntityComponent.Entities.Project>
  {
    protected override void CopyFromEntity(
      RiaSession session,
      OrganizationBrowserProjectViewData resultViewData,
      object parentEntity,
      Ixtevo.Objectif.Components.EntityComponent.Entities.Project sourceEntity,
      System.Type entityType,
      int depth,
      IEnumerable<RiaFilter.Filter> filter,
      ChildCounts childCounts)
    {
      IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream> valueStreams =
        new List<
          Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream>();
      // Stays null unless a stored child count takes the place of actually loading the value
      // streams.
      long? childCount1 = new long?();
      if (sourceEntity != null)
      {
        // Example: depth 0 with a stored count of 5 skips loading and keeps 5; depth 0 with no
        // stored count loads the items and keeps null; any positive depth always loads.
        if (depth > 0 || !childCounts.GetChildCount("ContainedValueStreams").HasValue)
          valueStreams = GetItems<Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream>(session, sourceEntity.ContainedValueStreams, "ContainedValueStreams", filter);
        else
          childCount1 = childCounts.GetChildCount("ContainedValueStreams");
      }

      if (sourceEntity != null && sourceEntity.StereoType != null)
        resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
      if (sourceEntity != null)
      {
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          EntityId id = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = base.GetGrandChildCounts(session, id);
        }
        resultViewData.Name = sourceEntity.Name;
        if (sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        // At depth zero the lazy collection gets the count plus whatever was loaded, which is the
        // empty list when the count was used. At any other depth it gets the loaded items with the
        // filter and grandchild counts.
        if (depth == 0)
          resultViewData.ContainedValueStreams = ViewDataServiceFactory.QueryLazyViewDataCollection<ValueStreamViewData>(session, childCount1, valueStreams);
        else
          resultViewData.ContainedValueStreams = ViewDataServiceFactory.QueryLazyViewDataCollection<ValueStreamViewData>(session, valueStreams, depth, filter, grandChildCounts);
        if (sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        // Without a source entity, only the owner id is derived, from parentEntity; with no parent
        // either, the view data stays as it is.
        if (parentEntity == null)
          return;
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
  }
}

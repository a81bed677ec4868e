/*
 * Maps a cost center to and from the dialog data used to edit it, and creates new cost centers.
 * Reading copies the scalar fields, queries the resource entries and records the owner's id.
 * Writing copies the fields back, saves the entity and then syncs its owned resource list.
 * Creating from dialog data first rejects a name or short name that is already taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class CostCenterDialogDataService : EntityViewDataServiceBase<CostCenterDialogData, CostCenter>
  {
    protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, CostCenterDialogData resultViewData, object parentEntity, CostCenter sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      if (sourceEntity != null)
      {
        // Grandchild counts are fetched only for the top level (depth 1). At any other depth, null
        // is handed to the resource collection query.
        GrandChildCounts grandChildCounts = null;
        if (depth == 1)
        {
          EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
          grandChildCounts = base.GetGrandChildCounts(session, parentId);
        }

        resultViewData.AssignUsersAutomatically = sourceEntity.AssignUsersAutomatically;
        resultViewData.IsDisabled = sourceEntity.IsDisabled;
        resultViewData.Name = sourceEntity.Name;
        resultViewData.ShortName = sourceEntity.ShortName;
        var costCenterResourcesQueryable = GetItems(session, sourceEntity.CostCenterResources, "CostCenterResources", filter);
        resultViewData.CostCenterResources = ViewDataServiceFactory.QueryViewDataCollection<CostCenterUserEntryViewData>(session, costCenterResourcesQueryable, depth, filter, grandChildCounts);
        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        // With no source entity, as for a new item, the owner id comes from the parent. If both
        // are null, OwnerEntityId is left untouched.
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaFramework.RiaServices.RiaSession session, CostCenter targetEntity, CostCenterDialogData sourceViewData)
    {
      targetEntity.AssignUsersAutomatically = sourceViewData.AssignUsersAutomatically;
      targetEntity.IsDisabled = sourceViewData.IsDisabled;
      targetEntity.Name = sourceViewData.Name;
      targetEntity.ShortName = sourceViewData.ShortName;

      // The cost center itself is saved before its owned resource list is synchronised with the
      // entries in the dialog data.
      session.SaveOrUpdate(targetEntity);

      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.CostCenterResources, sourceViewData.CostCenterResources);
    }

    protected override CostCenter CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity, CostCenterDialogData sourceViewData)
    {
      // Both uniqueness checks run before anything is thrown, so one exception reports every
      // conflict. If both clash, the message is the two message keys with their values, joined by
      // a single space.
      List<string> errors = new List<string>();
      if(CostCenterService.NameAlreadyExists(session, sourceViewData.Name))
      {
        errors.Add(String.Format("_MESSAGE_|CostCenterDialog_Exception_CostCenterNameAlreadyExists|{0}", sourceViewData.Name));
      }
      if(CostCenterService.ShortNameAlreadyExists(session, sourceViewData.ShortName))
      {
        errors.Add(String.Format("_MESSAGE_|CostCenterDialog_Exception_CostCenterShortNameAlreadyExists|{0}", sourceViewData.ShortName));
      }
      if(errors.Any())
      {
        throw new Exception(String.Join(" ", errors));
      }

      var resultEntity = new CostCenter();
      // The stereo type is the global one for CostCenter, and parentEntity is not used by this
      // overload.
      resultEntity.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(CostCenter));
      return resultEntity;
    }

    protected override CostCenter CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity)
    {
      CostCenter entity = null;

      // parentEntity must not be null, since its type is read here. An IElement parent takes the
      // new cost center into its owned elements, a wrapper is unwrapped and the call retried, and
      // any other type returns null.
      if (typeof(IElement).IsAssignableFrom(parentEntity.GetType()))
      {
        IElement element = (IElement)parentEntity;
        entity = new CostCenter();
        element.AddItemToOwnedElements(entity);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return entity;
    }
  }
}

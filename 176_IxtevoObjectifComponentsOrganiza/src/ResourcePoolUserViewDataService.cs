/*
 * Maps a ResourcePoolUser entity to its view data. It builds a display name from the user's full
 * name and relative availability, and copies the stereotype hierarchy, stereotype, user and owner
 * ids. With no entity, only the owner id is filled, taken from the parent entity.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices {
public class ResourcePoolUserViewDataService : EntityViewDataServiceBase<ResourcePoolUserViewData,ResourcePoolUser> {
    protected override void CopyFromEntity(RiaSession session, ResourcePoolUserViewData resultViewData, object parentEntity, ResourcePoolUser sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter) {
      if(sourceEntity != null)
      {
        resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
  string DisplayName;
  DisplayName = sourceEntity.User.DatabaseUser.FullName;
  // The percentage is appended only when availability differs from 100. For example, availability
  // 50 yields the full name followed by " (50%)", while 100 yields the full name alone.
  if(sourceEntity.RelativeAvailability != 100)
    DisplayName = string.Format("{0} ({1}%)", DisplayName, sourceEntity.RelativeAvailability);
  resultViewData.Name = DisplayName;
      }
      if(sourceEntity != null)
      {
        if(sourceEntity.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }
        // Each id is copied only when the related entity is present, so a missing reference leaves
        // its field unset.
        if(sourceEntity.User != null)
          resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
        if(sourceEntity.Owner != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else
      {
        if(parentEntity != null)
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
}}

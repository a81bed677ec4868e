/*
 * Maps a stereotype to view data with its name, icon and owner, and writes back just the icon. A
 * new stereotype is created under an Organization or a Project, with the matching parent link set.
 * IDomainEntityWrapper parents are unwrapped first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
#region Class: SimpleStereoTypeViewDataService

/// <summary>
/// Responsible for mapping instances between Entity and ViewData objects.
/// </summary>
public class SimpleStereoTypeViewDataService :
   EntityViewDataServiceBase<SimpleStereoTypeViewData, IStereoType>
{
   protected override void CopyFromEntity(RiaSession session, SimpleStereoTypeViewData resultViewData, object parentEntity, IStereoType sourceEntity, Type entityType, int depth,
                                           IEnumerable<Filter> filter)
   {
      if (sourceEntity != null)
      {
      resultViewData.Name = sourceEntity.Name;
      resultViewData.Icon = sourceEntity.Icon;
      // The organization parent takes precedence; with neither parent, the owner id is not set.
      if (sourceEntity.ParentAsOrganization != null)
      {
         resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsOrganization);
      }
      else if (sourceEntity.ParentAsProject != null)
      {
         resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsProject);
      }
      }
      else if (parentEntity != null)
      {
      // With no stereotype yet, the owner comes from the parent entity.
      resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
   }

   protected override void CopyToEntity(RiaSession session, IStereoType targetEntity, SimpleStereoTypeViewData sourceViewData)
   {
      // The name is not written back, so an edited name in the view data leaves the entity's name
      // unchanged.
      targetEntity.Icon = sourceViewData.Icon;
      session.SaveOrUpdate(targetEntity);
   }

   protected override IStereoType CreateEntity(RiaSession session, object parentEntity)
   {
      IStereoType instance = null;
      if (parentEntity is Organization)
      {
         Organization parent = (Organization)parentEntity;
         instance = new IStereoType();
         instance.ParentAsOrganization = parent;
      }
      else if (parentEntity is Project)
      {
         Project parent = (Project)parentEntity;
         instance = new IStereoType();
         instance.ParentAsProject = parent;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
         // Wrappers are unwrapped and the method recurses; a parent of any other type returns
         // null.
         instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return instance;
   }
}
#endregion
}

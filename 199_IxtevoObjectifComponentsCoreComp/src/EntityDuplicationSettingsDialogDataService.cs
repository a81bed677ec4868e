/*
 * Fills the project duplication dialog from a Project and writes the dialog's name and stereotype
 * back onto a project. Reading copies the name, the stereotype id and name, and the owner id. With
 * no project, the owner id comes from the parent instead. CreateEntity builds the new Project
 * under an Organization or an IElement, unwrapping IDomainEntityWrapper parents first, and
 * CopyToEntity fills and saves it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
#region Class: EntityDuplicationSettingsDialogDataService

/// <summary>
/// Responsible for mapping instances between Entity and ViewData objects.
/// </summary>
public class EntityDuplicationSettingsDialogDataService :
   EntityViewDataServiceBase<EntityDuplicationSettingsDialogData, Project>
{
   protected override void CopyFromEntity(RiaSession session, EntityDuplicationSettingsDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth,
                                           IEnumerable<Filter> filter)
   {
      if (sourceEntity != null)
      {
      resultViewData.Name = sourceEntity.Name;
      if (sourceEntity.StereoType != null)
      {
         // When the project has no stereotype, StereoTypeId and StereoTypeName stay at their
         // defaults.
         resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
         resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
      }
      if (sourceEntity.Owner != null)
         resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
      }
      else if (parentEntity != null)
      {
         // With no project yet, the owner id points at the parent entity passed in.
         resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
   }

   protected override void CopyToEntity(RiaSession session, Project targetEntity, EntityDuplicationSettingsDialogData sourceViewData)
   {
      targetEntity.Name = sourceViewData.Name;
      // The stereotype is resolved from its id in this session rather than taken from the dialog
      // as an object.
      targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      session.SaveOrUpdate(targetEntity);
   }

   protected override Project CreateEntity(RiaSession session, object parentEntity)
   {
      Project instance = null;
      if (parentEntity is Organization)
      {
         Organization parent = (Organization)parentEntity;
         instance = new Project();
         instance.ParentOrganization = parent;
      }
      else if (parentEntity is IElement)
      {
         IElement parent = (IElement)parentEntity;
         instance = new Project();
         parent.AddItemToOwnedElements(instance);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
         // A wrapper is unwrapped and the call recurses on the inner instance; a parent of any
         // other type yields null.
         instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return instance;
   }
}
#endregion
}

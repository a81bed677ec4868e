using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDataServices
{
   /// <summary>InStep workspace data service for NavigationBarSettingsViewData view data class.</summary>
   public class NavigationBarSettingsViewDataService : EntityViewDataServiceBase<NavigationBarSettingsViewData, NavigationBarSettings>
   {

      /// <summary>Copies data from the domain entity to the view data.</summary>
      /// <param name="session">Session in use.</param>
      /// <param name="resultViewData">Destination view data.</param>
      /// <param name="parentEntity">Parent entity, may be null. The entity this view data belongs to or the entity under which the
      /// view data may be placed under.</param>
      /// <param name="sourceEntity">Domain entity to copy from.</param>
      /// <param name="entityType">Entity type of the property being copied.</param>
      /// <param name="depth">How deep should the query go in the child hierarchy, first level is always created, parameter applies to
      /// any children of the top level entity queried.</param>
      /// <param name="filter">Filtering criteria for collections.</param>
      protected override void CopyFromEntity( RiaSession session, NavigationBarSettingsViewData resultViewData, object parentEntity,
         NavigationBarSettings sourceEntity, Type entityType,
         int depth, IEnumerable<Filter> filter)
      {
         if (sourceEntity != null)
         {
            // The stored UUID value is handed over as is, without parsing or checking.
            resultViewData.ExpandedViewGroupUuids = sourceEntity.ExpandedViewGroupUuids;

            if (sourceEntity.ProjectUser != null)
            {
               // The settings are owned by their project user; without one, OwnerEntityId is left
               // unset.
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
            }
         }
         else
         {
            // With no settings entity, the parent becomes the owner so new settings can be
            // attached to it.
            if (parentEntity != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
         }
      }

      /// <summary>Copies data from view data to entity.</summary>
      /// <param name="session">Session in use.</param>
      /// <param name="targetEntity">Target entity.</param>
      /// <param name="sourceViewData">Source view data.</param>
      protected override void CopyToEntity( RiaSession session, NavigationBarSettings targetEntity, NavigationBarSettingsViewData sourceViewData )
      {
         // Name and stereotype are rewritten on every save, so any other values set on the entity
         // do not survive.
         targetEntity.Name = string.Empty;
         targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof (NavigationBarSettings));
         // Only the expanded-group list is taken from the client; all other fields come from the
         // server.
         targetEntity.ExpandedViewGroupUuids = sourceViewData.ExpandedViewGroupUuids;

         session.SaveOrUpdate(targetEntity);
      }

      /// <summary>Creates viewdata domain entity instance.</summary>
      /// <param name="session">Session in use.</param>
      /// <param name="parentEntity">Parent entity.</param>
      /// <returns>Instance.</returns>
      protected override NavigationBarSettings CreateEntity(RiaSession session, object parentEntity)
      {
         NavigationBarSettings result = null;

         // ProjectUser is tested before IElement so a project-user parent owns the settings
         // directly rather than through Instance.Parent.
         if (parentEntity is ProjectUser)
         {
            var parentOrg = (ProjectUser)parentEntity;
            result = new NavigationBarSettings(session);
            result.ProjectUser = parentOrg;
         }
         else if (parentEntity is IElement)
         {
            var parent = (IElement)parentEntity;
            result = new NavigationBarSettings(session);
            result.Instance.Parent = parent;
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom( parentEntity.GetType()))
         {
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance( ));            
         }
         return result;
      }
   }
}

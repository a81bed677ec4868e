/*
 * Fills CachedHierarchicalQueryCommandViewData from an AvailableHierarchicalQueryForStereotype
 * entity. CopyFromEntity derives a context id and the stereotype's Objectif type, then copies the
 * menu settings and the id and name of the hierarchical query and of the stereotype. It sets the
 * owner from the context element configuration or, with no entity, from the parent.
 * GetCommandContextId supplies the context id, preferring the configuration's project over its
 * organization.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
   using System;
   using System.Collections.Generic;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
   using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;

   using Ixtevo.RiaFramework.RiaFilter;
   using Ixtevo.RiaFramework.RiaServices;
   using Ixtevo.RiaFramework.RiaServiceInterface;

   /// <summary>
   /// View data service for hierarchical query commands tied to a stereotype.
   /// </summary>
   public class CachedHierarchicalQueryCommandViewDataService : EntityViewDataServiceBase<CachedHierarchicalQueryCommandViewData, AvailableHierarchicalQueryForStereotype>
   {
      /// <summary>
      /// Copies from entity.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="resultViewData">The result view data.</param>
      /// <param name="parentEntity">The parent entity.</param>
      /// <param name="sourceEntity">The source entity.</param>
      /// <param name="entityType">Type of the entity.</param>
      /// <param name="depth">The depth.</param>
      /// <param name="filter">filters which are applied on the entity.</param>
      protected override void CopyFromEntity(RiaSession session, CachedHierarchicalQueryCommandViewData resultViewData, object parentEntity, AvailableHierarchicalQueryForStereotype sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // Computed before the null check, so a null source yields a null CommandContextId.
         resultViewData.CommandContextId = this.GetCommandContextId(sourceEntity);
         if (sourceEntity?.StereoType != null)
         {
            resultViewData.EntityOrWrapperType = sourceEntity.StereoType.GetObjectifType();
         }

         if (sourceEntity != null)
         {
            resultViewData.CommandContextMenuGroupName = sourceEntity.CommandContextMenuGroupName;
            resultViewData.CommandContextMenuWeight = sourceEntity.CommandContextMenuWeight;
            resultViewData.CommandLocalizations = sourceEntity.CommandLocalizations;
            resultViewData.CommandIcon = sourceEntity.CommandIcon;

            if (sourceEntity.HierarchicalQuery != null)
            {
               resultViewData.HierarchicalQueryId = EntityService.GetEntityId(session, sourceEntity.HierarchicalQuery);
               resultViewData.HierarchicalQueryName = sourceEntity.HierarchicalQuery.Name;
            }

            if (sourceEntity.StereoType != null)
            {
               // The stereotype goes into the ContextStereoType fields of this view data, unlike
               // the StereoType fields used for document template commands.
               resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
               resultViewData.ContextStereoTypeName = sourceEntity.StereoType.Name;
            }

            if (sourceEntity.ContextElementConfiguration != null)
            {
               // The owner id is that of the context element configuration itself.
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ContextElementConfiguration);
            }
         }
         else
         {
            if (parentEntity != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
         }
      }

      /// <summary>
      /// Uses the same rule as the document template variant: project id first, then organization
      /// id, then null, and also null for a null command or configuration. For example, a
      /// configuration with only an organization returns the organization's id.
      /// </summary>
      private long? GetCommandContextId(AvailableHierarchicalQueryForStereotype command)
      {
         var contextElementConfiguration = command?.ContextElementConfiguration;
         if (contextElementConfiguration == null)
         {
            return null;
         }
         else if (contextElementConfiguration.Project != null)
         {
            return contextElementConfiguration.Project.Id;
         }
         else if (contextElementConfiguration.Organization != null)
         {
            return contextElementConfiguration.Organization.Id;
         }

         return null;
      }
   }
}

/*
 * Fills CachedDocumentTemplateCommandViewData from an AvailableDocumentTemplateForStereotype
 * entity. CopyFromEntity first derives a context id and the Objectif type of the stereotype. It
 * then copies the command's menu settings, its export format, and the id and name of its directory
 * product, template and stereotype. GetCommandContextId supplies the context id from the entity's
 * context element configuration, preferring its project over its organization.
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
   /// View data service for document template commands tied to a stereotype.
   /// </summary>
   public class CachedDocumentTemplateCommandViewDataService : EntityViewDataServiceBase<CachedDocumentTemplateCommandViewData, AvailableDocumentTemplateForStereotype>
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
      protected override void CopyFromEntity(RiaSession session, CachedDocumentTemplateCommandViewData resultViewData, object parentEntity, AvailableDocumentTemplateForStereotype sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // Set before the null check, so a null source entity leaves CommandContextId null.
         resultViewData.CommandContextId = this.GetCommandContextId(sourceEntity);
         if (sourceEntity?.StereoType != null)
         {
            // Stores the type that GetObjectifType yields for the stereotype; without a stereotype
            // this field is left unset.
            resultViewData.EntityOrWrapperType = sourceEntity.StereoType.GetObjectifType();
         }

         if (sourceEntity != null)
         {
            resultViewData.CommandContextMenuGroupName = sourceEntity.CommandContextMenuGroupName;
            resultViewData.CommandContextMenuWeight = sourceEntity.CommandContextMenuWeight;
            resultViewData.CommandLocalizations = sourceEntity.CommandLocalizations;
            resultViewData.CommandIcon = sourceEntity.CommandIcon;
            // The entity's ExportFormat is exposed under the name ExportFormatExtension.
            resultViewData.ExportFormatExtension = sourceEntity.ExportFormat;
            if (sourceEntity.TargetDirectoryProduct != null)
            {
               resultViewData.TargetDirectoryProductId = EntityService.GetEntityId(session, sourceEntity.TargetDirectoryProduct);
               resultViewData.TargetDirectoryProductName = sourceEntity.TargetDirectoryProduct.Name;
            }

            if (sourceEntity.DocumentTemplate != null)
            {
               resultViewData.DocumentTemplateId = EntityService.GetEntityId(session, sourceEntity.DocumentTemplate);
               resultViewData.DocumentTemplateName = sourceEntity.DocumentTemplate.Name;
            }

            if (sourceEntity.StereoType != null)
            {
               resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
               resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
            }

            if (sourceEntity.ContextElementConfiguration != null)
            {
               // The owner here is the context element configuration itself, not the project or
               // organization used for CommandContextId.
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
      /// Returns the project id when the configuration has a project, else the organization id,
      /// else null; for a configuration linked to both, the project id wins. A null command or a
      /// null configuration also gives null.
      /// </summary>
      private long? GetCommandContextId(AvailableDocumentTemplateForStereotype command)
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

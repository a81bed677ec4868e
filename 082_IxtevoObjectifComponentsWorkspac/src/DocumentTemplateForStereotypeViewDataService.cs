/*
 * Maps AvailableDocumentTemplateForStereotype entities to and from
 * DocumentTemplateForStereotypeViewData, the same entity type that
 * CachedDocumentTemplateCommandViewDataService reads, but in both directions. CopyFromEntity
 * flattens menu settings, export format and referenced entities into ids and names, taking the
 * owner from the context element configuration. CopyToEntity writes the values back: template and
 * stereotype are reloaded by id every time, while the directory product goes through an id
 * comparison that can also update its name or raise a version conflict, and the entity is saved
 * last. CreateEntity attaches new entities to a context element configuration, unwrapping wrappers
 * first.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
   using Ixtevo.RiaFramework.RiaFilter;
   using Ixtevo.RiaFramework.RiaServices;
   using Ixtevo.RiaFramework.RiaServiceInterface;

   /// <summary>
   /// View data service that reads, writes back and creates these entities.
   /// </summary>
   public class DocumentTemplateForStereotypeViewDataService : EntityViewDataServiceBase<DocumentTemplateForStereotypeViewData, AvailableDocumentTemplateForStereotype>
   {
      /// <summary>
      /// Copies from entity.
      /// </summary>
      /// <param name="session">
      /// The session.
      /// </param>
      /// <param name="resultViewData">
      /// The result View Data.
      /// </param>
      /// <param name="parentEntity">
      /// The parent Entity.
      /// </param>
      /// <param name="sourceEntity">
      /// The source Entity.
      /// </param>
      /// <param name="entityType">
      /// Type of the entity.
      /// </param>
      /// <param name="depth">
      /// The depth.
      /// </param>
      /// <param name="filter">
      /// filters which are applied on the entity.
      /// </param>
      protected override void CopyFromEntity(RiaSession session, DocumentTemplateForStereotypeViewData resultViewData, object parentEntity, AvailableDocumentTemplateForStereotype sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
      {
         // With a source entity all fields come from it. With none, only OwnerEntityId is set,
         // from the parent when there is one.
         if (sourceEntity != null)
         {
            resultViewData.CommandContextMenuGroupName = sourceEntity.CommandContextMenuGroupName;
            resultViewData.CommandContextMenuWeight = sourceEntity.CommandContextMenuWeight;
            resultViewData.CommandLocalizations = sourceEntity.CommandLocalizations;
            resultViewData.CommandIcon = sourceEntity.CommandIcon;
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

            // The owner id is that of the context element configuration, the same parent that
            // CreateEntity links new entities to.
            if (sourceEntity.ContextElementConfiguration != null)
            {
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
      /// Copies to entity.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="targetEntity">The target entity.</param>
      /// <param name="sourceViewData">The source view data.</param>
      protected override void CopyToEntity(RiaSession session, AvailableDocumentTemplateForStereotype targetEntity, DocumentTemplateForStereotypeViewData sourceViewData)
      {
         // The template link is replaced by a fresh query on the view data's id on every save,
         // with no comparison against the current link.
         targetEntity.DocumentTemplate = EntityService.QueryEntity<DocumentTemplate>(session, sourceViewData.DocumentTemplateId);

         targetEntity.CommandContextMenuGroupName = sourceViewData.CommandContextMenuGroupName;
         targetEntity.CommandContextMenuWeight = sourceViewData.CommandContextMenuWeight;
         targetEntity.CommandLocalizations = sourceViewData.CommandLocalizations;
         targetEntity.CommandIcon = sourceViewData.CommandIcon;
         targetEntity.ExportFormat = sourceViewData.ExportFormatExtension;

         // The stereotype is likewise requeried by id unconditionally, so its name is never
         // written back from StereoTypeName.
         targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

         // Id of the current directory product, or null when none is linked, for the comparison
         // below.
         var currentTargetDirectoryProductId = targetEntity.TargetDirectoryProduct == null ? null : EntityService.GetEntityId(session, targetEntity.TargetDirectoryProduct);
         // A null id unlinks the product. An id differing even when version is ignored relinks to
         // the queried product. An id also equal under == writes TargetDirectoryProductName back
         // and saves the product. An id equal only when version is ignored throws
         // EntityVersionConflict.
         if (sourceViewData.TargetDirectoryProductId == null)
         {
            targetEntity.TargetDirectoryProduct = null;
         }
         else if (!sourceViewData.TargetDirectoryProductId.EqualsIgnoreVersion(currentTargetDirectoryProductId))
         {
            targetEntity.TargetDirectoryProduct = EntityService.QueryEntity<DirectoryProduct>(session, sourceViewData.TargetDirectoryProductId);
         }
         else if (currentTargetDirectoryProductId == sourceViewData.TargetDirectoryProductId)
         {
            targetEntity.TargetDirectoryProduct.Name = sourceViewData.TargetDirectoryProductName;
            session.SaveOrUpdate(targetEntity.TargetDirectoryProduct);
         }
         else
         {
            throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
         }

         // Saved after the product branch, so a version conflict leaves the entity unsaved by this
         // method.
         session.SaveOrUpdate(targetEntity);
      }

      /// <summary>
      /// Creates new entity.
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="parentEntity">The parent entity.</param>
      /// <returns>New Entity.</returns>
      protected override AvailableDocumentTemplateForStereotype CreateEntity(RiaSession session, object parentEntity)
      {
         // Stays null for a parent that is neither a context element configuration nor a wrapper.
         AvailableDocumentTemplateForStereotype result = null;

         if (parentEntity is ContextElementConfiguration)
         {
            var contextElementConfiguration = (ContextElementConfiguration)parentEntity;
            result = new AvailableDocumentTemplateForStereotype();
            // The link is set directly on the new entity's ContextElementConfiguration property.
            result.ContextElementConfiguration = contextElementConfiguration;
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            // A wrapper is unwrapped and the call is repeated on its instance, so a wrapped
            // configuration still gets a new entity.
            result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }

         return result;
      }
   }
}

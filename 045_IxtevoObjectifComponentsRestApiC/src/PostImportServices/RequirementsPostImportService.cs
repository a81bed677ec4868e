/*
 * Runs after a system merge during import. Only when the import is a copy operation does it remove
 * the AzureWorkItemId property from each newly inserted requirement that has one, saving that
 * requirement.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.PostImportServices
{
   public class RequirementsPostImportService : PostImportServiceBase
   {
      public override bool CanExecutePostSystemMergeOperation( RiaSession session, ImportContextBase importContextBase )
      {
         return importContextBase.Configuration.IsCopyOperation;
      }

      
      public override void ExecutePostSystemMergeOperation( RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities )
      {
         // Only inserted entities are examined; updated and deleted ones are left as they are.
         RemoveAzureWorkItemItPropertiesForRequirements( session, insertedEntities );
      }

      
     
      /// <summary>
      /// When copying requirements we need to remove the existing Azure work item ids from the copies
      /// otherwise the copy would conntect with the same work items
      /// </summary>
      private void RemoveAzureWorkItemItPropertiesForRequirements( RiaSession session, IEnumerable<EntityId> insertedEntityIds )
      {
         foreach ( EntityId entityId in insertedEntityIds )
         {
            // Entities are filtered by comparing their type id with Requirement's full name, so
            // other inserted entities are skipped without a query.
            if ( entityId.EntityTypeId == typeof( Requirement ).FullName )
            {
               Requirement requirement = session.QueryEntity<Requirement>( entityId );
               if ( requirement != null )
               {
                  // The property is found by its property type name, and a requirement without it
                  // is not saved again.
                  IProperty propertyAzureWorkItemId = requirement.Instance.AllProperties.FirstOrDefault( p => p.PropertyType.Name == "AzureWorkItemId" );
                  if ( propertyAzureWorkItemId != null )
                  {
                     propertyAzureWorkItemId.Remove();
                     // Each changed requirement is saved on its own, with one save per match.
                     session.SaveOrUpdate( requirement );
                  }
               }
            }
         }
      }

   }
}

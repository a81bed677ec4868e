/*
 * After an import, marks every newly inserted task configuration as disabled. The creation hook
 * and the merge hook both hand only the inserted ids to one shared routine. Two predicates decide
 * whether each hook runs, based on the import type, the merge context and the import mode. An
 * import gated out by a predicate leaves its imported task configurations exactly as they arrived.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices.PostImportServices
{
    public class PostImportTaskConfigurationService : PostImportServiceBase
    {
        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Migrate, Merge and Retarget imports decline creation processing; Create and types not
            // listed reach true.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.Migrate:
                case ImportType.Merge:
                    return false;

                case ImportType.Create:
                    return true;

                case ImportType.Retarget:
                    return false;
            }

            return true;
        }

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Migrate merges can be performed without PostSystemMerge service execution
            if (importContextBase.Configuration.MergeContext == ExportImportBaseComponent.XmiExportImport.Enumerations.VariantMergeContext.MigrateMerge)
            {
                return false;
            }

            // Migration can be performed without PostSystemMerge service execution
            if (IsMigrateMerge(importContextBase) == true)
            {
                return false;
            }

            if (importContextBase.Configuration.ImportType == ImportType.Copy && importContextBase.Configuration.ImportType == ImportType.Merge)
            {
                return false;
            }

            // Copy and Merge imports that create an organization category or catalog skip the
            // merge hook; for example Merge with CreateOrganizationCatalog returns false here,
            // while Merge with any other mode falls through to true.
            if (importContextBase.Configuration.ImportType == ImportType.Copy || importContextBase.Configuration.ImportType == ImportType.Merge)
            {
                if (importContextBase.Configuration.ImportMode == ImportMode.CreateOrganizationCategory ||
                    importContextBase.Configuration.ImportMode == ImportMode.CreateOrganizationCatalog)
                {
                    return false;
                }
            }

            // Every case not excluded above runs the merge hook, for example a Create import or a
            // Copy import in a mode other than the two organization modes.
            return true;
        }

        public override void ExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Updated and deleted ids are ignored; only entities inserted by the import are
            // considered.
            PerformOperation(session, importContextBase, insertedEntities);
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // The merge path disables inserted configurations in the same way as the creation
            // path.
            PerformOperation(session, importContextBase, insertedEntities);
        }

        private void PerformOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities)
        {
            var importSettings = importContextBase.Configuration.CreateOrgOrProjectImportSettings;

            // Ids are matched by comparing EntityTypeId with the full type name string. ToList
            // fixes the matching set before any entity is loaded.
            foreach (var importedConfig in insertedEntities.Where(id => id.EntityTypeId == typeof(ObjectifTaskConfiguration).FullName).ToList())
            {
                var taskConfiguration = EntityService.QueryEntity<ObjectifTaskConfiguration>(session, importedConfig);

                // An id that does not resolve to a task configuration is skipped rather than
                // failing the import.
                if (taskConfiguration != null)
                {
                    // The flag is set on the loaded entity, and no save call follows in this
                    // method.
                    taskConfiguration.Disabled = true;
                }
            }
        }
    }
}

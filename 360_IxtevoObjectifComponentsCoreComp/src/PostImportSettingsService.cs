/*
 * Removes, after an import, the settings entities whose full type names are listed in
 * GetSettingTypesToDelete. The import framework asks the Can... members whether to run after a
 * system creation or a merge, and both Execute... overrides go through DeleteSettings, which
 * filters the inserted and updated entity ids by type name and removes each matching entity that
 * is still found. Deleted entity ids are never looked at.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class PostImportSettingsService : PostImportServiceBase
    {
        public override bool IsNecessaryPostImportServiceForAllImportKinds
        {
            get
            {
                return true;
            }
        }

        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Runs after every system creation except one that the base class reports as a create
            // migration.
            return !IsCreateMigration(importContextBase);
        }

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // No need to execute operation
            if (IsMigrateMerge(importContextBase))
            {
                return false;
            }
            // Besides a migrating merge, the CreateNewWorkspace and Merge modes also skip the
            // cleanup, so it runs only for the remaining import modes.
            ImportMode importMode = importContextBase.Configuration.ImportMode;

            if(importMode == ImportMode.CreateNewWorkspace || importMode == ImportMode.Merge)
            {
                return false;
            }
            return true;
        }

        public override void ExecutePostSystemCreationOperation(RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            DeleteSettings(session, insertedEntities, updatedEntities);
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            DeleteSettings(session, insertedEntities, updatedEntities);
        }

        public void DeleteSettings(RiaSession session, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities)
        {
            var settingWrapperFullNames = GetSettingTypesToDelete();
            // Ids are kept when EntityTypeId equals one of the listed names exactly; inserted and
            // updated ids go into one list, so an id present in both is handled twice.
            var objectsToDelete = insertedEntities.Where(cur => settingWrapperFullNames.Contains(cur.EntityTypeId)).ToList();
            objectsToDelete.AddRange(updatedEntities.Where(cur => settingWrapperFullNames.Contains(cur.EntityTypeId)));
            foreach (var objectToDelete in objectsToDelete)
            {
                var settings = EntityService.QueryEntity<IDomainElement>(session, objectToDelete);
                // An id that no longer resolves to an entity is skipped rather than treated as an
                // error.
                if (settings != null)
                {
                    settings.Remove();
                }
            }
        }

        private List<string> GetSettingTypesToDelete()
        {
            // A new list is built on every call; the names must match the types' full names
            // exactly, so a renamed or moved type would stop being removed without any error.
            return new List<string>
            {
                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstanceSettings"
                ,"Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstanceSettings"
            };
        }
    }
}

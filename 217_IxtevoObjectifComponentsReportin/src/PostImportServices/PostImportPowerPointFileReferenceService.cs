/*
 * After an import creates or merges a system, removes every inserted or updated
 * PowerPointFileReference whose FileProduct is null. The creation path always runs. The merge path
 * always runs for migrate-merge imports; otherwise it is skipped for MigrateSeparate,
 * ImportIntoProductBase, and file imports of a variant in a project. Both execute methods share
 * the same cleanup, and neither looks at deleted entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.PostImportServices
{
    public class PostImportPowerPointFileReferenceService : PostImportServiceBase
    {
        public override bool IsNecessaryPostImportServiceForAllImportKinds
        {
            get { return true; }
        }

        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            return true;
        }

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // The migrate-merge check comes first, so such imports run even when a later condition
            // would return false.
            if (IsMigrateMerge(importContextBase))
            {
                return true;
            }

            if (importContextBase.Configuration.ImportMode == ImportMode.MigrateSeparate || importContextBase.Configuration.ImportMode == ImportMode.ImportIntoProductBase)
            {
                return false;
            }

            if (importContextBase.Configuration.ImportType == ImportType.File && importContextBase.Configuration.IsVariantInProject)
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
            RemoveInvalidFileProductReferences(session, insertedEntities, updatedEntities);
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            RemoveInvalidFileProductReferences(session, insertedEntities, updatedEntities);
        }

        private void RemoveInvalidFileProductReferences(RiaSession session, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities)
        {
            // Union drops ids that appear in both inserted and updated. The filter keeps ids typed
            // as IDomainElement or PowerPointFileReference by full name, and ToList fixes the set
            // before any entity is removed.
            IEnumerable<EntityId> relevantEntities =
                insertedEntities.Union(updatedEntities)
                .Where(id =>
                    id.EntityTypeId == typeof(IDomainElement).FullName ||
                    id.EntityTypeId == typeof(PowerPointFileReference).FullName)
                .ToList();

            foreach (EntityId powerPointFileReferenceEntityId in relevantEntities)
            {
                // An exception for one id is swallowed, so the remaining ids are still processed.
                try
                {
                    // A queried entity that is not a PowerPointFileReference becomes null through
                    // the "as" cast and is left alone.
                    var file = EntityService.QueryEntity(session, powerPointFileReferenceEntityId) as PowerPointFileReference;

                    if (file != null && file.FileProduct == null)
                    {
                        // Only a reference with no FileProduct is removed, and one that still has
                        // a product is kept.
                        file.Instance.Remove();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}

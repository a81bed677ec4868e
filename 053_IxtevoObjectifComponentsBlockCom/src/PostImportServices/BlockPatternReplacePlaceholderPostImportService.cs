/*
 * After a system merge for a non-copy model or package import, each newly inserted
 * BlockAssociation gets the reference property that belongs to its first block renamed to the
 * association's second role name. CanExecutePostSystemMergeOperation gates the run, and
 * ExecutePostSystemMergeOperation loads the inserted associations and passes each one to
 * UpdateReferencePropertyName.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.PostImportServices
{
    public class BlockPatternReplacePlaceholderPostImportService : PostImportServiceBase
    {
        public override long ExecutionOrder => 10;

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.Model:
                case ImportType.Package:
                    // Copy imports are excluded, and every import type other than Model and
                    // Package returns false.
                    return !importContextBase.Configuration.IsCopyOperation;
                default:
                    return false;
            }
        }

        public override void ExecutePostSystemMergeOperation(
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            // Only inserted ids are examined; updated and deleted entities are ignored.
            var insertedBlockAssociations = GetEntities<BlockAssociation>(session, insertedEntities);
            foreach (BlockAssociation blockAssociation in insertedBlockAssociations)
            {
                UpdateReferencePropertyName(blockAssociation);
            }
        }

        private void UpdateReferencePropertyName(BlockAssociation blockAssociation)
        {
            // An association with no first block is left unchanged.
            if (blockAssociation.FirstBlock == null)
            {
                return;
            }
            // Takes the first reference whose property belongs to the first block; the
            // null-conditional chain skips references that lack a property or block instead of
            // throwing.
            var referenceProperty = blockAssociation.ReferencePropertyReferences.FirstOrDefault(r => r.ReferenceProperty?.Block?.Id == blockAssociation.FirstBlock.Id);
            if (referenceProperty == null)
            {
                return;
            }
            // For example, if the first block is A and SecondRoleName is "engine", A's matching
            // reference property is renamed "engine".
            referenceProperty.ReferenceProperty.Name = blockAssociation.SecondRoleName;
        }
    }
}

/*
 * After an import has been merged into the system, gives every block inserted by that import a
 * newly generated identifier. CanExecutePostSystemMergeOperation gates the step on the merge
 * context and the import type. ExecutePostSystemMergeOperation passes the inserted ids to
 * UpdateBlockIdentifiers. That method keeps only block ids, loads each block, generates a new
 * identifier and saves the block. Identifier generation session data is set up lazily, at most
 * once per call, just before the first block is updated.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices.PostImportServices
{
    /// <summary>
    /// Service to update the identifiers of imported blocks.
    /// </summary>
    public class PostImportBlockUpdateService : PostImportServiceBase
    {
        #region PostImport

        #region PostSystemMerge

        /// <inheritdoc />
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Standalone merges never run this step, whatever the import type is.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.StandaloneMerge)
            {
                return false;
            }

            // File and extension imports always run it. Restores and transformations run it only
            // if IsVariantInProject is set, and every other import type returns false below.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.FromFile:
                case ImportType.FromExtension:
                    return true;
                case ImportType.Restore:
                case ImportType.Transformation:
                    return importContextBase.Configuration.IsVariantInProject;
            }

            return false;
        }

        /// <inheritdoc />
        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Only inserted entities are passed on, so blocks that were merely updated or deleted
            // keep their identifiers.
            UpdateBlockIdentifiers(session, insertedEntities);
        }

        private static void UpdateBlockIdentifiers(RiaSession session, IEnumerable<EntityId> insertedEntities)
        {
            var identifierSessionDataInitialized = false;
            var updatedBlockIds = new HashSet<long>();

            // Ids are matched by an exact comparison with the full type name of Block. The
            // filtered ids are collected into a list before any block is loaded.
            foreach (var blockId in insertedEntities.Where(id => id.EntityTypeId == typeof(Block).FullName).ToList())
            {
                var block = EntityService.QueryEntity<Block>(session, blockId);

                // A block that the query does not return is silently skipped.
                if (block != null)
                {
                    UpdateBlockIdentifiers(session, block, ref identifierSessionDataInitialized);

                    updatedBlockIds.Add(block.Id);
                }
            }
        }

        /// <summary>
        /// The ref flag carries state between calls within one batch. Only the first block triggers
        /// SetIdentifierGenerationExtendedSessionData. For example, with five inserted blocks the
        /// setup runs once and five identifiers are generated.
        /// </summary>
        private static void UpdateBlockIdentifiers(RiaSession session, Block element, ref bool identifierSessionDataInitialized)
        {
            if (!identifierSessionDataInitialized)
            {
                IdentifierGeneration.SetIdentifierGenerationExtendedSessionData(session);
                identifierSessionDataInitialized = true;
            }

            // The previous identifier is replaced by one generated from the block's StereoType and
            // Instance.
            element.Identifier = IdentifierGeneration.GenerateIdentifier(
                    session,
                    element.StereoType,
                    element.Instance,
                    true);

            // Saves the block in the session so the regenerated identifier is stored.
            session.SaveOrUpdate(element);
        }

        #endregion // PostSystemMerge

        #endregion // PostImport
    }
}

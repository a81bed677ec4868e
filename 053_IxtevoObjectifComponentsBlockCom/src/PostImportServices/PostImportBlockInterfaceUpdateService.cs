/*
 * After an import has been merged into the system, regenerates the identifiers of block interfaces
 * that the import inserted. CanExecutePostSystemMergeOperation decides from the import
 * configuration whether this step runs. ExecutePostSystemMergeOperation then filters the inserted
 * entity ids down to block interfaces and loads each one. It assigns each interface a freshly
 * generated identifier and saves it. Identifier generation session data is set up once per batch,
 * before the first interface is processed, and the later interfaces reuse that setup.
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
    /// Service to update the identifiers of imported block interfaces.
    /// </summary>
    public class PostImportBlockInterfaceUpdateService : PostImportServiceBase
    {
        #region PostImport

        #region PostSystemMerge

        /// <inheritdoc />
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Standalone merges are excluded before the import type is even looked at.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.StandaloneMerge)
            {
                return false;
            }

            // File and extension imports always qualify. Restore and transformation imports
            // qualify only when IsVariantInProject is true.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.FromFile:
                case ImportType.FromExtension:
                    return true;
                case ImportType.Restore:
                case ImportType.Transformation:
                    return importContextBase.Configuration.IsVariantInProject;
            }

            // Any import type not listed in the switch falls through to false.
            return false;
        }

        /// <inheritdoc />
        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Only the inserted ids are used; updated and deleted entities keep their identifiers.
            UpdateIdentifiers(session, insertedEntities);
        }

        private static void UpdateIdentifiers(RiaSession session, IEnumerable<EntityId> insertedEntities)
        {
            var identifierSessionDataInitialized = false;
            var updatedBlockIds = new HashSet<long>();

            // An id is selected only when its EntityTypeId equals the full type name of
            // BlockInterface exactly. The matching ids are copied into a list before the loop
            // starts.
            foreach (var blockId in insertedEntities.Where(id => id.EntityTypeId == typeof(BlockInterface).FullName).ToList())
            {
                var blockInterface = EntityService.QueryEntity<BlockInterface>(session, blockId);

                // Ids whose entity cannot be found by the query are skipped.
                if (blockInterface != null)
                {
                    UpdateIdentifiers(session, blockInterface, ref identifierSessionDataInitialized);

                    updatedBlockIds.Add(blockInterface.Id);
                }
            }
        }

        /// <summary>
        /// The ref flag is shared across the whole loop. The first interface triggers the session
        /// setup and sets the flag to true, and later interfaces skip the setup. With three
        /// inserted interfaces, the setup runs once and GenerateIdentifier runs three times.
        /// </summary>
        private static void UpdateIdentifiers(RiaSession session, BlockInterface element, ref bool identifierSessionDataInitialized)
        {
            if (!identifierSessionDataInitialized)
            {
                IdentifierGeneration.SetIdentifierGenerationExtendedSessionData(session);
                identifierSessionDataInitialized = true;
            }

            // Overwrites any identifier the interface brought with it. The new value is derived
            // from the interface's StereoType and Instance within the current session.
            element.Identifier = IdentifierGeneration.GenerateIdentifier(
                    session,
                    element.StereoType,
                    element.Instance,
                    true);

            // Registers the changed interface with the session so the new identifier is persisted.
            session.SaveOrUpdate(element);
        }

        #endregion // PostSystemMerge

        #endregion // PostImport
    }
}

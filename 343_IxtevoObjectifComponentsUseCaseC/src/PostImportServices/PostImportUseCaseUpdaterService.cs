using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.PostImportServices
{
    /// <summary>
    /// After a model import or merge, gives newly inserted use cases fresh identifiers so they
    /// follow the numbering of the target project.
    /// </summary>
    public class PostImportUseCaseUpdaterService : PostImportServiceBase
    {
        /// <summary>
        /// Executed on the server side only and only if the integrated import service was executed.
        /// </summary>
        /// <param name="session">Current RiaSession</param>
        /// <param name="importContextBase">Current ImportContext</param>
        /// <returns>True, if import service should update identifers for use cases</returns>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Skipped for the merge-save step of a variant merge.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.toMergeSave)
            {
                return false;
            }

            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.ProductOrUseCaseLibrary:
                case ImportType.NetxObjectivProjectDump:
                    {
                        return true;
                    }
                // Variants are renumbered only when they are imported into a project.
                case ImportType.ProductVariant:
                case ImportType.ProjectVariant:
                    {
                        return importContextBase.Configuration.IsVariantInProject;
                    }
            }

            // Any other import type keeps the imported identifiers.
            return false;
        }

        /// <summary>
        /// Executed on the server side only and only if the integrated import service was executed.
        /// </summary>
        /// <param name="session">Current RiaSession</param>
        /// <param name="importContextBase">The current import context</param>
        /// <param name="insertedEntities">List of entities that will be inserted into the database</param>
        /// <param name="updatedEntities">List of entities that will be updated in the database</param>
        /// <param name="deletedEntities">List of entities that will be deleted from the database</param>
        public override void ExecutePostSystemMergeOperation(RiaSession session
                                                          , ImportContextBase importContextBase
                                                          , IEnumerable<EntityId> insertedEntities
                                                          , IEnumerable<EntityId> updatedEntities
                                                          , IEnumerable<EntityId> deletedEntities)
        {
            // Only inserted entities are renumbered. Updated and deleted ones keep their
            // identifiers.
            UpdateUseCaseIdentifiers(session, insertedEntities);
        }

        private static void UpdateUseCaseIdentifiers(RiaSession session, IEnumerable<EntityId> insertedEntities)
        {
            bool identifierSessionDataInitialized = false;
            var useCasesWithIdentifiersUpdated = new HashSet<long>();

            // First pass covers entities inserted as use cases. Their ids are remembered so that
            // the second pass does not renumber them again.
            foreach (var useCaseEntityId in insertedEntities.Where(id => id.EntityTypeId == typeof(IUseCase).FullName).ToList())
            {
                var useCase = EntityService.QueryEntity<IUseCase>(session, useCaseEntityId);

                if (useCase != null)
                {
                    UpdateUseCaseIdentifier(session, useCase, ref identifierSessionDataInitialized);
                    useCasesWithIdentifiersUpdated.Add(useCase.Id);
                }
            }

            // Second pass covers use cases that were inserted only as generic elements and are
            // recognised by their stored entity type name.
            foreach (var id in insertedEntities.Where(id => id.EntityTypeId == typeof(IElement).FullName).ToList())
            {
                var element = EntityService.QueryEntity<IElement>(session, id);

                if (element != null && !useCasesWithIdentifiersUpdated.Contains(element.Id)
                    && !string.IsNullOrWhiteSpace(element.EntityTypeName) && typeof(IUseCase).FullName == element.EntityTypeName)
                {
                    var useCase = element as IUseCase;
                    if (useCase != null)
                    {
                        UpdateUseCaseIdentifier(session, useCase, ref identifierSessionDataInitialized);
                        useCasesWithIdentifiersUpdated.Add(useCase.Id);
                    }
                }
            }
        }


        private static void UpdateUseCaseIdentifier(RiaSession session, IUseCase useCase, ref bool identifierSessionDataInitialized)
        {
            // The stereotype is passed to the generator, so use cases with different stereotypes
            // can receive identifiers from different schemes.
            useCase.Identifier = IdentifierGeneration.GenerateIdentifier(session, useCase.StereoType, useCase, true);
            // Saved at once so that the new identifier is part of this import's session.
            session.SaveOrUpdate(useCase);
        }
    }
}

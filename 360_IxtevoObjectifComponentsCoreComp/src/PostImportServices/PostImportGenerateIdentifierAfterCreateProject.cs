/*
 * After an import that creates a project variant, resets each stereotype's unique id counter for
 * every newly inserted project. It then regenerates the Identifier of the elements inserted into
 * that project, working in ascending Id order and saving each through the session. Identifier
 * generation session data is set up lazily, once per project, right before the first element is
 * updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Enumerations = Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    public class PostImportGenerateIdentifierAfterCreateProject : PostImportServiceBase
    {
        public override bool RequiresFlush
        {
            get { return true; }
        }

        /// <summary>
        /// This service is skipped for database or migration creation, for any merge context, and
        /// for imports that neither update a variant configuration nor target a variant in a
        /// project.
        /// </summary>
        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            if (IsCreateDatabase(importContextBase) || IsCreateMigration(importContextBase))
            {
                return false;
            }

            if (importContextBase.Configuration.MergeContext != Enumerations.VariantMergeContext.Undefined)
            {
                return false;
            }

            if (importContextBase.Configuration.ImportMode != ImportMode.UpdateVariantConfiguration && !importContextBase.Configuration.IsVariantInProject)
            {
                return false;
            }

            return true;
        }

        public override void ExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Only inserted Project entities start a pass, and updated and deleted ids are ignored
            // here.
            foreach (var id in insertedEntities.Where(id => id.EntityTypeId == typeof(Project).FullName).ToList())
            {
                // Reset for every project, so UpdateIdentifier sets up generation session data
                // again for each one.
                var identifierSessionDataInitialized = false;
                var project = EntityService.QueryEntity<Project>(session, id);
                if (project == null)
                {
                    continue;
                }
                var uniqueIdSettings = IStereoTypeExtension.GetAllUniqueIdSettingsFromContext(session, project);
                foreach (var setting in uniqueIdSettings)
                {
                    if (setting == null)
                    {
                        continue;
                    }
                    var uniqueId = setting.StereoType.GetUniqueId(session, project);
                    if (uniqueId == null)
                    {
                        continue;
                    }
                    // Places the counter one increment below the seed; for example, seed 100 and
                    // increment 10 give 90.
                    uniqueId.IdentityValue = setting.IdentitySeed - setting.IdentityIncrement;
                    session.SaveOrUpdate(uniqueId);
                }
                var stereotypes = uniqueIdSettings.Select(setting => setting.StereoType).Distinct().ToList();
                // Collects the entity type names of the stereotypes that have unique id settings,
                // so only inserted entities of those types are renumbered.
                var ofTypeToRegenerateIdentifiers = stereotypes.Select(stereoType => stereoType.GetObjectifType()).Distinct().ToList();
                // Elements inserted by the same import into other projects are skipped here and
                // handled in their own project's pass.
                foreach (var element in insertedEntities
                    .Where(id => ofTypeToRegenerateIdentifiers.Contains(id.EntityTypeId))
                    .Select(id => EntityService.QueryEntity<IElement>(session, id))
                    .Where(elem => elem != null)
                    .Where(elem => elem.GetElementContext().Id == project.Id)
                    .OrderBy(element => element.Id)
                    .ToList())
                {
                    if (element == null)
                    {
                        continue;
                    }
                    UpdateIdentifier(session, element, project, ref identifierSessionDataInitialized);
                }
            }
        }

        private static void UpdateIdentifier(RiaSession session, IElement element, IElement context, ref bool identifierSessionDataInitialized)
        {
            // A failure for one element is swallowed, which leaves its identifier unchanged and
            // lets the remaining elements go on.
            try
            {
                if (!identifierSessionDataInitialized)
                {
                    IdentifierGeneration.SetIdentifierGenerationExtendedSessionData(session);
                    identifierSessionDataInitialized = true;
                }
                // Reloads the entity by its id and sets Identifier through reflection. Only types
                // with a writable Identifier property get a new value, but the entity is saved
                // either way.
                var entity = EntityService.QueryEntity(session, EntityService.GetEntityId(session, element));
                var property = entity.GetType().GetProperty("Identifier");
                if (property != null && property.CanWrite)
                {
                    var newIdentifier = IdentifierGeneration.GenerateIdentifier(session, element.StereoType, element, false, false);
                    property.SetValue(entity, newIdentifier);
                }
                session.SaveOrUpdate(entity);
            }
            catch (Exception)
            {
                // ok
            }
        }
    }
}

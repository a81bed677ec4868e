/*
 * After an import merge, gives newly inserted personas freshly generated identifiers and saves
 * them. CanExecutePostSystemMergeOperation decides from the import configuration whether
 * ExecutePostSystemMergeOperation runs. That method looks only at the inserted entity ids. It
 * finds personas in two passes: first ids typed as Persona, then ids typed as IDomainElement whose
 * SubtypeName names Persona. A set of ids already handled in the first pass keeps the second from
 * regenerating them. The extended identifier session data is prepared once, before the first
 * identifier is generated.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.PostImportServices
{
    public class PostImportPersonaUpdaterService : PostImportServiceBase
    {
        /// <summary>
        /// Executed on the server side only and only if the integrated import service was executed.
        /// </summary>
        /// <param name="session">Current RiaSession</param>
        /// <param name="importContextBase">Current ImportContext</param>
        /// <returns>True, if import service should update identifers for personas</returns>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // A toMergeSave merge context never triggers identifier regeneration, whatever the
            // import type.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.toMergeSave)
            {
                return false;
            }

            // Library and project dump imports always regenerate; variant imports only when the
            // variant lives in a project.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.ProductOrUseCaseLibrary:
                case ImportType.NetxObjectivProjectDump:
                    {
                        return true;
                    }
                case ImportType.ProductVariant:
                case ImportType.ProjectVariant:
                    {
                        return importContextBase.Configuration.IsVariantInProject;
                    }
            }

            // Any other import type is skipped.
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
            // Only inserted entities get new identifiers; updated and deleted ids are ignored.
            UpdatePersonaIdentifiers(session, insertedEntities);
        }

        private static void UpdatePersonaIdentifiers(RiaSession session, IEnumerable<EntityId> insertedEntities)
        {
            // Shared by reference across all calls in this run, so the session setup in
            // UpdatePersonaIdentifier happens at most once.
            bool identifierSessionDataInitialized = false;

            // Holds entity ids from the first pass, checked by the second.
            var personasWithIdentifiersUpdated = new HashSet<long>();

            // Matches ids whose type is exactly Persona; ToList materialises the filtered ids
            // before the session is queried and saved inside the loop.
            foreach (var personaEntityId in insertedEntities.Where(id => id.EntityTypeId == typeof(Persona).FullName).ToList())
            {
                var persona = EntityService.QueryEntity<Persona>(session, personaEntityId);

                // Ids that no longer resolve to an entity are skipped.
                if (persona != null)
                {
                    UpdatePersonaIdentifier(session, persona, ref identifierSessionDataInitialized);
                    personasWithIdentifiersUpdated.Add(persona.Id);
                }
            }

            // Personas may also arrive typed as the generic domain element, with the concrete kind
            // held in SubtypeName.
            foreach (var id in insertedEntities.Where(id => id.EntityTypeId == typeof(IDomainElement).FullName).ToList())
            {
                var domainElement = EntityService.QueryEntity<IDomainElement>(session, id);

                // Requires a non-blank SubtypeName equal to Persona's full type name, and skips
                // elements already renumbered in the first pass.
                if (domainElement != null && !personasWithIdentifiersUpdated.Contains(domainElement.Id)
                    && !string.IsNullOrWhiteSpace(domainElement.SubtypeName) && typeof(Persona).FullName == domainElement.SubtypeName)
                {
                    // Wraps the domain element so its identifier and stereotype can be read and
                    // written as a Persona.
                    var persona = new Persona(session, domainElement);
                    UpdatePersonaIdentifier(session, persona, ref identifierSessionDataInitialized);
                }
            }
        }

        private static void UpdatePersonaIdentifier(RiaSession session, Persona persona, ref bool identifierSessionDataInitialized)
        {
            // Sets the extended session data before the first generation only; later calls reuse
            // it.
            if (!identifierSessionDataInitialized)
            {
                IdentifierGeneration.SetIdentifierGenerationExtendedSessionData(session);
                identifierSessionDataInitialized = true;
            }
            // The identifier is generated from the persona's stereotype and the underlying
            // instance, not the wrapper.
            persona.Identifier = IdentifierGeneration.GenerateIdentifier(session, persona.StereoType, persona.Instance, true);
            // Persists the new identifier in the current session.
            session.SaveOrUpdate(persona);
        }
    }
}

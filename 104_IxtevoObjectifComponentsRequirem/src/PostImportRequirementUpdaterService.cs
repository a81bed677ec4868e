/*
 * Regenerates identifiers for requirements that an import has just inserted, once the system merge
 * has finished. CanExecutePostSystemMergeOperation decides whether this runs: it never runs for
 * merges between variants, always runs for library and knowledge-base imports, runs for project
 * import or restore only when the configuration marks a variant in a project, and otherwise does
 * not run. ExecutePostSystemMergeOperation makes two passes over the inserted ids, first for
 * Requirement entities and then for domain elements whose subtype is Requirement. Both passes
 * share a by-ref flag, so identifier session data is set up once, just before the first identifier
 * is generated.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    public class PostImportRequirementUpdaterService : PostImportServiceBase
    {
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // This check comes before the import type switch, so a between-variants merge returns
            // false for every import type.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.BetweenVariants)
            {
                return false;
            }

            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.LibraryImport:
                case ImportType.KnowledgeBaseImport:
                    return true;
                case ImportType.ProjectImport:
                case ImportType.ProjectRestore:
                    return importContextBase.Configuration.IsVariantInProject;
            }

            // Import types not listed in the switch fall through to here.
            return false;
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            var sessionDataInitialized = false;

            // Holds the ids already renumbered in the first pass; the second pass checks it so
            // that no element gets a second identifier.
            var requirementIds = new HashSet<long>();

            foreach (var insertedEntityId in insertedEntities.Where(id => id.EntityTypeId == typeof(Requirement).FullName).ToList())
            {
                var requirement = EntityService.QueryEntity<Requirement>(session, insertedEntityId);
                // An id that no longer resolves to an entity is skipped without error.
                if (requirement != null)
                {
                    UpdateRequirementIdentifier(session, requirement, ref sessionDataInitialized);
                    requirementIds.Add(requirement.Id);
                }
            }

            foreach (var insertedEntityId in insertedEntities.Where(id => id.EntityTypeId == typeof(IDomainElement).FullName).ToList())
            {
                var domainElement = EntityService.QueryEntity<IDomainElement>(session, insertedEntityId);
                // Only an element whose subtype name equals Requirement's full type name is
                // wrapped and renumbered; missing, already handled, blank or other subtypes are
                // skipped.
                if (domainElement == null || requirementIds.Contains(domainElement.Id) || string.IsNullOrWhiteSpace(domainElement.SubtypeName) || typeof(Requirement).FullName != domainElement.SubtypeName)
                {
                    continue;
                }

                var requirement = new Requirement(session, domainElement);
                UpdateRequirementIdentifier(session, requirement, ref sessionDataInitialized);
            }
        }

        /// <summary>
        /// Sets up the extended session data only on the first call and flips the caller's flag, so
        /// later calls skip it. It then generates the identifier from the stereotype and instance
        /// and saves the requirement.
        /// </summary>
        private static void UpdateRequirementIdentifier(RiaSession session, Requirement requirement, ref bool identifierSessionDataInitialized)
        {
            if (!identifierSessionDataInitialized)
            {
                IdentifierGeneration.SetIdentifierGenerationExtendedSessionData(session);
                identifierSessionDataInitialized = true;
            }

            requirement.Identifier = IdentifierGeneration.GenerateIdentifier(session, requirement.StereoType, requirement.Instance, true);
            session.SaveOrUpdate(requirement);
        }
    }
}

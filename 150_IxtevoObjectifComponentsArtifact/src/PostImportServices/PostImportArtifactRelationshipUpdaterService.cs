/*
 * Gives new identifiers to artifact relationships that an import inserted, once the system merge
 * has finished. The relationship updater accepts core and feature imports. It accepts variant and
 * derivative imports only when the configuration marks the variant as being in a project, and
 * skips every other import type. For each inserted relationship it reloads the entity, regenerates
 * its identifier from its stereotype and saves it. Updated and deleted entities are left
 * untouched.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactServices.PostImportServices
{
    public class PostImportArtifactRelationshipUpdaterService : PostImportServiceBase
    {
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
             switch (importContextBase.Configuration.ImportType)
             {
                 case ImportType.Core:
                 case ImportType.Feature:
                     return true;
                 case ImportType.Variant:
                 case ImportType.Derivative:
                     return importContextBase.Configuration.IsVariantInProject; 
                 default:
                     return false; 
             }
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities)
        {
            HashSet<long> artifactRelationshipIds = new HashSet<long>();
            // Inserted ids are matched against the full type name of ArtifactRelationship, and the
            // filtered ids are copied to a list before the loop begins.
            foreach (var id in insertedEntities.Where(id => id.EntityTypeId == typeof(ArtifactRelationship).FullName).ToList())
            {
                var artifactRelationship = EntityService.QueryEntity<ArtifactRelationship>(session, id);
                // Ids whose entity can no longer be loaded are skipped silently.
                if (artifactRelationship != null)
                {
                    // The imported identifier is overwritten regardless of its value.
                    artifactRelationship.Identifier = IdentifierGeneration.GenerateIdentifier(session, artifactRelationship.StereoType, artifactRelationship, true);
                    session.SaveOrUpdate(artifactRelationship);
                    artifactRelationshipIds.Add(artifactRelationship.Id);
                }
            }
        }
    }
}

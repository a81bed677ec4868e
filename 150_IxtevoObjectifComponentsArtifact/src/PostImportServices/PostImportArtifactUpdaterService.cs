/*
 * After the system merge of an import, assigns fresh identifiers to the artifacts the import
 * inserted. Execution is allowed for core and feature imports. Variant or derivative imports run
 * only when the configuration marks the variant as being in a project, and any other import type
 * is refused. Each inserted artifact is reloaded, given an identifier generated from its
 * stereotype, and saved.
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
    public class PostImportArtifactUpdaterService : PostImportServiceBase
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
            HashSet<long> artifactIds = new HashSet<long>();
            // Only inserted ids whose type id equals Artifact's full type name are handled;
            // updated and deleted entities are ignored.
            foreach (var id in insertedEntities.Where(id => id.EntityTypeId == typeof(Artifact).FullName).ToList())
            {
                var artifact = EntityService.QueryEntity<Artifact>(session, id);
                // An artifact that cannot be loaded is skipped without error.
                if (artifact != null)
                {
                    // Any identifier carried in by the import is replaced.
                    artifact.Identifier = IdentifierGeneration.GenerateIdentifier(session, artifact.StereoType, artifact, true);
                    session.SaveOrUpdate(artifact);
                    artifactIds.Add(artifact.Id);
                }
            }
        }
    }
}

using System.Collections.Generic;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.PostImportServices
{
    public class PostImportConfigurableAiAssistantService : PostImportServiceBase
    {

        /// <summary>
        /// Runs for every import kind, and both post operations below always report true, so
        /// inserted assistants are always reset.
        /// </summary>
        public override bool IsNecessaryPostImportServiceForAllImportKinds => true;
        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            return true;
        }

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            return true;
        }

        /// <summary>
        /// On a merge only inserted assistants are reset; updated ones keep their remote id.
        /// </summary>
        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            var insertedConfigurableAiAssistants = GetEntities<ConfigurableAiAssistant>(session, insertedEntities);

            //every imported AiAssistant must be recreated on this database as the import database could have a different API key and the API Assitant Id would therefore be different.
            ResetApiAssistantIds(session, insertedConfigurableAiAssistants);
        }

        public override void ExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            var insertedConfigurableAiAssistants = GetEntities<ConfigurableAiAssistant>(session, insertedEntities);

            //every imported AiAssistant must be recreated on this database as the import database could have a different API key and the API Assitant Id would therefore be different.
            ResetApiAssistantIds(session, insertedConfigurableAiAssistants);
        }

        /// <summary>
        /// Clearing the id marks each assistant to be created again at the service under this
        /// database's key; every entity is saved separately, and an empty sequence does nothing.
        /// </summary>
        private void ResetApiAssistantIds(RiaSession session, IEnumerable<ConfigurableAiAssistant> insertedConfigurableAiAssistants)
        {
            foreach (var insertedConfigurableAiAssistant in insertedConfigurableAiAssistants)
            {
                insertedConfigurableAiAssistant.ApiAssistantId = null;
                session.Save(insertedConfigurableAiAssistant);
            }
        }
    }
}

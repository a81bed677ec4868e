/*
 * Builds the combined view data of available AI assistants, extension schemas, description
 * properties, owner properties and artifact parent types. Each of the five source lists goes
 * through ViewDataServiceFactory.QueryViewDataCollection with its own element view data type. The
 * depth and filter given to this method are passed unchanged to all five calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class AvailableAiAssistantsAndExtensionSchemasViewDataService : EntityViewDataServiceBase<AvailableAiAssistantsAndExtensionSchemasViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, AvailableAiAssistantsAndExtensionSchemasViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            var recursiveDepth = Math.Max(0, depth - 1);
            IEnumerable<Object> availableAiAssistants = new List<Object>();
            IEnumerable<ExtensionSchema> availableExtensionSchemas = new List<ExtensionSchema>();
            IEnumerable<Object> availableDescriptionProperties = new List<Object>();
            IEnumerable<Object> availableOwnerProperties = new List<Object>();
            IEnumerable<Object> availableArtifactParentTypes = new List<Object>();

            // Each QueryViewDataCollection call converts its source list into items of the named
            // view data type, so the properties hold the factory's results rather than the raw
            // lists.
            resultViewData.AvailableAiAssistants = ViewDataServiceFactory.QueryViewDataCollection<AvailableAiAssistantViewData>(session, availableAiAssistants, depth, filter);

            resultViewData.AvailableExtensionSchemas = ViewDataServiceFactory.QueryViewDataCollection<AvailableExtensionSchemaViewData>(session, availableExtensionSchemas, depth, filter);

            resultViewData.AvailableDescriptionProperties = ViewDataServiceFactory.QueryViewDataCollection<AvailablePropertyViewData>(session, availableDescriptionProperties, depth, filter);

            resultViewData.AvailableOwnerProperties = ViewDataServiceFactory.QueryViewDataCollection<AvailableOwnerPropertyViewData>(session, availableOwnerProperties, depth, filter);

            // Artifact parent types use ArtifactParentTypeData as the element type, the only one
            // of the five whose name does not end in ViewData.
            resultViewData.AvailableArtifactParentTypes = ViewDataServiceFactory.QueryViewDataCollection<ArtifactParentTypeData>(session, availableArtifactParentTypes, depth, filter);
        }
    }
}

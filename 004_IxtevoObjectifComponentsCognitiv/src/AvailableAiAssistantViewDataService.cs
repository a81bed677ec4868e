/*
 * Turns an IAiAssistant into an AvailableAiAssistantViewData. An AiAssistantTypeInfoService is
 * built over the assistant and the session context, then initialized. The type name, the context
 * and target element details and the relationship types are read from that service, while the
 * editability and selectability flags come straight from the assistant. The relationship types are
 * converted into AvailableAiAssistantRelationshipTypeViewData items through the view data factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.DataObjects;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.Extensions;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class AvailableAiAssistantViewDataService : EntityViewDataServiceBase<AvailableAiAssistantViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, AvailableAiAssistantViewData resultViewData, Object parentEntity, Object sourceEntity, Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            var recursiveDepth = Math.Max(0, depth - 1);
            IEnumerable<Object> availableRelationshipTypes = new List<Object>();

            var availableAiAssistant = sourceEntity as IAiAssistant;
            // Sources that are not an IAiAssistant leave the view data untouched, so none of the
            // fields below are set, AvailableRelationshipTypes included.
            if (availableAiAssistant == null)
            {
                return;
            }

            var context = session.GetContext();
            var typeService = new AiAssistantTypeInfoService(session, availableAiAssistant, context);
            // Initialize has to run before any of the service's properties are read, since the
            // type name, context and target infos and RelationshipTypes below all come from the
            // initialized service.
            typeService.Initialize();
            InitAiAssistantContextTypeInfos(session, typeService, resultViewData);
            availableRelationshipTypes = typeService.RelationshipTypes;

            resultViewData.InstructionIsEditable = availableAiAssistant.InstructionIsEditable;
            resultViewData.BaseInstructionIsOverwritten = availableAiAssistant.BaseInstructionIsOverwritten;
            resultViewData.ChainOfThoughtIsEditable = availableAiAssistant.ChainOfThoughtIsEditable;
            resultViewData.BaseChainOfThoughtIsOverwritten = availableAiAssistant.BaseChainOfThoughtIsOverwritten;
            resultViewData.IsContextElementDescriptionPropertySelectable = availableAiAssistant.IsContextElementDescriptionPropertySelectable;
            resultViewData.IsTargetElementDescriptionPropertySelectable = availableAiAssistant.IsTargetElementDescriptionPropertySelectable;
            resultViewData.IsResponseSchemaSelectable = availableAiAssistant.IsResponseSchemaSelectable;

            // The depth and filter are passed on unchanged, so each relationship type is queried
            // at the same depth as this assistant.
            resultViewData.AvailableRelationshipTypes = ViewDataServiceFactory.QueryViewDataCollection<AvailableAiAssistantRelationshipTypeViewData>(session, availableRelationshipTypes, depth, filter);
        }

        private static void InitAiAssistantContextTypeInfos(RiaSession session, AiAssistantTypeInfoService aiAssistantTypeInfoService, AvailableAiAssistantViewData resultViewData)
        {
            resultViewData.ConfigurableAiAssistantTypeFullName = aiAssistantTypeInfoService.AiAssistantFullTypeName;

            resultViewData.SupportsRelationships = aiAssistantTypeInfoService.SupportsRelationshipTypes;

            // Context and target info are filled in separate steps, and each returns early on its
            // own, so one side can be set while the other stays at its defaults.
            InitializeContextElementInfo(session, aiAssistantTypeInfoService, resultViewData);

            InitializeTargetElementInfo(session, aiAssistantTypeInfoService, resultViewData);
        }

        private static void InitializeContextElementInfo(RiaSession session, AiAssistantTypeInfoService aiAssistantTypeInfoService, AvailableAiAssistantViewData resultViewData)
        {
            // A context type is used only when the service reports it as initialized; otherwise,
            // or if ContextType is null, all context fields keep their defaults.
            var contextTypeInfo = aiAssistantTypeInfoService.IsContextTypeInitialized ? aiAssistantTypeInfoService.ContextType : null;
            if (contextTypeInfo == null)
            {
                return;
            }

            resultViewData.ContextEntityOrWrapperTypeFullName = contextTypeInfo.Type.FullName;
            resultViewData.ContextElementStereoTypeId = session.GetEntityId(contextTypeInfo.StereoType);
            resultViewData.ContextElementStereoTypeName = contextTypeInfo.StereoType.Name;
        }

        private static void InitializeTargetElementInfo(RiaSession session, AiAssistantTypeInfoService aiAssistantTypeInfoService, AvailableAiAssistantViewData resultViewData)
        {
            // Same guard as on the context side, using IsTargetTypeInitialized and TargetType.
            var targetTypeInfo = aiAssistantTypeInfoService.IsTargetTypeInitialized ? aiAssistantTypeInfoService.TargetType : null;
            if (targetTypeInfo == null)
            {
                return;
            }

            resultViewData.TargetEntityOrWrapperTypeFullName = targetTypeInfo.Type.FullName;
            resultViewData.TargetElementStereoTypeId = session.GetEntityId(targetTypeInfo.StereoType);
            resultViewData.TargetElementStereoTypeName = targetTypeInfo.StereoType.Name;
            // Unlike the context side, the target also carries the stereotype's hierarchical
            // super-stereotype id and its full stereotype hierarchy.
            resultViewData.TargetElementHierarchicalSuperStereoTypeId = targetTypeInfo.StereoType.HierarchicalSuperStereotypeId;
            resultViewData.TargetElementStereoTypeHierarchy = targetTypeInfo.StereoType.GetStereoTypeHierarchy(session);
        }
    }
}

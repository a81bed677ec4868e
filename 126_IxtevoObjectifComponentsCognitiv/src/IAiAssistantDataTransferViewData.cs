/*
 * Declares the members of AiAssistantDataTransferViewData as an interface. EntityId and ViewDataId
 * are not declared in that class, so they come from its ViewData base.
 */
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

public interface IAiAssistantDataTransferViewData
{
    ViewDataCollection<ViewData> AiAssistantItems { get; set; }

    EntityId EntityId { get; }
    ViewDataId ViewDataId { get; }

    string AssistantId { get; set; }

    EntityId ConfigurableAiAssistantId { get; set; }

    string ThreadId { get; set; }

    string UserPrompt { get; set; }
}

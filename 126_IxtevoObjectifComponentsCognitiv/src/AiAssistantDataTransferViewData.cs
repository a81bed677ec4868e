using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;

/// <summary>
/// Encapsulates data supplied to the AI Assistant View, optionally those Artifacts the user might want to modify by the AI Assistant.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/CognitiveServicesComponent/CognitiveServicesViewDatas")]
public class AiAssistantDataTransferViewData : ViewData, IAiAssistantDataTransferViewData
{
    #region Properties

    /// <summary>
    /// Entity id of the configured assistant, separate from AssistantId, which is the service-side
    /// string id.
    /// </summary>
    [DataMember]
    public EntityId ConfigurableAiAssistantId { get; set; }

    /// <summary>
    /// The id of the Assistant
    /// </summary>
    [DataMember]
    public string AssistantId { get; set; }

    /// <summary>
    /// The id of the AI thread who was created in the context of a user - Assistant conversation
    /// </summary>
    [DataMember]
    public string ThreadId { get; set; }

    /// <summary>
    /// The prompt the User posted to AI Assistant 
    /// </summary>
    [DataMember]
    public string UserPrompt { get; set; }

    /// <summary>
    /// This List contains the Artifacts the user has selected and might be modified by the AI Assistant.
    /// </summary>
    [DataMember]
    public ViewDataCollection<ViewData> AiAssistantItems { get; set; }

    #endregion Properties
}

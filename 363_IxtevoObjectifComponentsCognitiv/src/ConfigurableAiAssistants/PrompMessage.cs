/*
 * Holds one chat-style message as a role string and a content string, with no checks on either
 * value.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.DataObjects;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants;

public class PrompMessage
{
    public string Role { get; set; }
    public string Content { get; set; }
}


/*
 * Holds an AI assistant prompt together with the response text recorded for it.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants;

public class ProcessedPrompt
{
    public AiAssistantPrompt AiAssistantPrompt { get; set; }
    public string Response { get; set; }
}

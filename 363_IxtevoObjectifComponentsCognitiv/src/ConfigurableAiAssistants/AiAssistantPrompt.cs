/*
 * Holds one prompt's text and position, built empty for serialization or by copying both values
 * from a ConfigurableAiAssistantPrompt entity.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants
{
    public class AiAssistantPrompt
    {
        public long Position { get; set; }

        public string Prompt { get; set; }

        public AiAssistantPrompt()
        {
            // needed for serialization
        }

        public AiAssistantPrompt(ConfigurableAiAssistantPrompt configurableAiAssistantPrompt)
        {
            // Both values are copied once here, so later changes to the entity do not update this
            // prompt.
            Position = configurableAiAssistantPrompt.Position;
            Prompt = configurableAiAssistantPrompt.Prompt;
        }
    }
}

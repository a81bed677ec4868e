/*
 * Carries the state of one prompt chain: instruction, JSON context, ordered prompts, variables and
 * processed results.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants
{
    public class ChainOfThought
    {
        public string Instruction { get; set; }

        public string ContextAsJSON { get; set; }

        /// <summary>
        /// An ordered LINQ sequence may be deferred, so each enumeration can rerun the ordering.
        /// </summary>
        public IOrderedEnumerable<AiAssistantPrompt> AiAssistantPrompts { get; set; }

        public Dictionary<string, string> Variables { get; set; }

        public List<ProcessedPrompt> ProcessedPrompts { get; set; }
    }
}

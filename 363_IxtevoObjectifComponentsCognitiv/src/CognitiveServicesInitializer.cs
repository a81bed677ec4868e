/*
 * Hooks the component into startup through the explicit IComponentInitializer.Initialize, which
 * forces AiAssistantFactory to initialize.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices
{
    public class CognitiveServicesInitializer : IComponentInitializer
    {
        void IComponentInitializer.Initialize()
        {
            AiAssistantFactory.ForceInitialize();
        }
    }
}

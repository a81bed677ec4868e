/*
 * Kinds of container an intent-recognition result can refer to; Unknown is the default value.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public enum IntentRecognitionContextType
    {
        Unknown,

        Project,

        Package,

        Group,

        Activity,

        Organization,

        InstanceReference
    }
}

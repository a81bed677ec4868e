/*
 * Memberless result type for the training call, whose reply Train discards.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class IntentRecognitionTrainResponse
    {
    }
}

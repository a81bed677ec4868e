/*
 * Kinds of slot an intent-recognition result fills; Action, with value zero, is the default.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public enum IntentRecognitionSlotType
    {
        Action,

        ElementName,

        ElementType,

        ContextName,

        ContextType,

        PersonGroupName,

        TemporalPhrase
    }
}

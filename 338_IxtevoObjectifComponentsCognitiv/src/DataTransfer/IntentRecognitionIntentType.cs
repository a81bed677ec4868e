/*
 * Actions an intent-recognition result can request; Unknown, with value zero, is the default.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public enum IntentRecognitionIntentType
    {
        Unknown,

        Open,

        Create,

        OpenMessenger,

        StartCall,

        JoinCall,

        ScreenSharing,

        AddToGroup,

        ExecuteCommand
    }
}

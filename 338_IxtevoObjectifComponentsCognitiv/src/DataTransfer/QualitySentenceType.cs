/*
 * Voice and modality a quality check assigns to a sentence; Active is the default.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public enum QualitySentenceType
    {
        Active,
        ActiveModal,
        Passive,
        PassiveModal,
        PassiveNotUnderstood
    }
}

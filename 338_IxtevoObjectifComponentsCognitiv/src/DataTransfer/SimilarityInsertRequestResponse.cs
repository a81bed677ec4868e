/*
 * Memberless result type returned by the insert calls; it carries no reply data.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class SimilarityInsertRequestResponse
    {
    }
}

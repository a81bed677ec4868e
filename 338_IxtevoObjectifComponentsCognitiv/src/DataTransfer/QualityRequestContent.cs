/*
 * Input for a quality check: an element's name and description together with a similarity request.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class QualityRequestContent
    {
        public SimilarityRequestContent SimilarityRequestContent { get; set; }
        public string ElementName { get; set; }
        public string ElementDescription { get; set; }
    }
}

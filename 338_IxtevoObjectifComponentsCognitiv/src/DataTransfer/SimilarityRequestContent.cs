/*
 * Similarity query body. Id is nullable, so callers may leave it null, unlike the insert body's
 * plain long Id.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class SimilarityRequestContent
    {
        public long? Id { get; set; }
        public string Partition { get; set; }

        public string Query { get; set; }

        public string CollectionSuffix { get; set; }
    }
}

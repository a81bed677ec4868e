/*
 * Body for inserting or deleting a sentence by id within a partition; Delete leaves Sentence null.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class SimilarityInsertRequestContent
    {
        public long Id { get; set; }
        public string Partition { get; set; }

        public string Sentence { get; set; }

        public string CollectionSuffix { get; set; }
    }
}

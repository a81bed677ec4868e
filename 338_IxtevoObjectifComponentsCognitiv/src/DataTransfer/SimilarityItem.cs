/*
 * One similarity hit: the stored id and sentence, with its distance and percentage score.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class SimilarityItem
    {
        public long Id { get; set; }
        public string Sentence { get; set; }
        public float Distance { get; set; }
        public float PercentageScore { get; set; }
    }
}

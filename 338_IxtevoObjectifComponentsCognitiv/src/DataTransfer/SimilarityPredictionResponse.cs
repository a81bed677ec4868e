/*
 * Result of semantic prediction: the query and the scored sentences returned for it.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class SimilarityPredictionResponse
    {
        /// <summary>
        /// Starting with an empty list means a new instance exposes an empty Similar, not null,
        /// until something replaces it.
        /// </summary>
        public SimilarityPredictionResponse()
        {
            Similar = new List<SimilarityPredictionItem>();
        }
        public string Query { get; set; }
        public IEnumerable<SimilarityPredictionItem> Similar { get; set; }
    }

    public class SimilarityPredictionItem
    {
        public string Sentence { get; set; }
        public float Score { get; set; }
    }
}

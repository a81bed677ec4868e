/*
 * Body for semantic prediction: a query plus the corpus sentences sent along with it.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class SimilarityPredictionRequestContent
    {
        public string Query { get; set; }
        public IEnumerable<string> Corpus { get; set; }
    }
}

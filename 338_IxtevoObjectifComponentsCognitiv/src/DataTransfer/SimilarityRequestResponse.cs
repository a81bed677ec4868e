/*
 * Similarity query result: the query and its list of hits.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public class SimilarityRequestResponse
    {
        /// <summary>
        /// A new instance starts with an empty Similar list rather than null.
        /// </summary>
        public SimilarityRequestResponse()
        {
            Similar = new List<SimilarityItem>();
        }

        public string Query { get; set; }

        public IList<SimilarityItem> Similar { get; set; }
    }
}

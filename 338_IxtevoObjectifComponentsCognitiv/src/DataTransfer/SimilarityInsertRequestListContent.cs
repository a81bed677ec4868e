using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    /// <summary>
    /// Batch of similarity entries to insert into one collection, which the suffix identifies for a
    /// stereotype.
    /// </summary>
    public class SimilarityInsertRequestListContent
    {
        public IEnumerable<SimilarityInsertRequestContent> SimilarityData { get; set; }
        /// <summary>
        /// The suffix of the collection that shoul be created within the system; the value of it is not important; it is only important so that the collection can be identified clearly for a stereotype
        /// </summary>
        public string CollectionSuffix { get; set; }
    }
}

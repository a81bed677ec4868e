namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    /// <summary>
    /// Asks the service to create a similarity collection, told apart from others only by its
    /// suffix.
    /// </summary>
    public class SimilarityCreateDatabaseRequest
    {
        /// <summary>
        /// The suffix of the collection that shoul be created within the system; the value of it is not important; it is only important so that the collection can be identified clearly for a stereotype
        /// </summary>
        public string CollectionSuffix { get; set; }
    }
}

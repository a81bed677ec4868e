namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    /// <summary>
    /// How much of a sentence the text forms; NoSentence is the default value when the service
    /// omits the field.
    /// </summary>
    public enum QualitySentenceExtent
    {
        /// <summary>
        /// When the user types only a URL
        /// </summary>
        NoSentence,
        /// <summary>
        /// When the user types only one word
        /// </summary>
        Comprehensive,
        /// <summary>
        /// when it has more than one words
        /// </summary>
        SentenceComposition,
        /// <summary>
        /// when it has a full sentence
        /// </summary>
        SentenceExtentDefault,
    }
}

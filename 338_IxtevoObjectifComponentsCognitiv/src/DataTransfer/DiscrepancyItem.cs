namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    /// <summary>
    /// One pair of sentences found to disagree.
    /// </summary>
    public class DiscrepancyItem
    {
        /// <summary>
        /// With which specific sentence are we finding dfference?
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// Which sentence does it conflict with
        /// </summary>
        public string Target { get; set; }
    }
}

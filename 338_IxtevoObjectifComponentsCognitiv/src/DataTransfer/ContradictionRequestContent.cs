using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    /// <summary>
    /// Request to compare one source element against several others for contradictions.
    /// </summary>
    public class ContradictionRequestContent
    {
        public string SourceElement { get; set; }
        /// <summary>
        /// key is ID of element, value is RTF content of requirement DD
        /// </summary>
        public List<KeyValuePair<string, string>> CompareElements { get; set; }
        public string Stereotype { get; set; }
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    /// <summary>
    /// Comparison of the source element against one other element, with the sentence pairs that
    /// differ.
    /// </summary>
    public class ContradictionItem
    {
        /// <summary>
        /// The service sends this ID as "compareRequirementId".
        /// </summary>
        [JsonProperty("compareRequirementId")]
        public long Id { get; set; }


        /// <summary>
        /// Valuation Value
        /// Valuation Level : Result
        /// 5 : Absolutely Fine
        /// 4 : Not Absolutely Fine
        /// 3 : Mostly Fine
        /// 2 : Not Completely Fine
        /// 1 : Has inconsistency 
        /// </summary>
        public int ValuationValue { get; set; }
        /// <summary>
        /// The service sends this list as "differences".
        /// </summary>
        [JsonProperty("differences")]
        public List<DiscrepancyItem> Discrepancies { get; set; }
    }
}

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    /// <summary>
    /// Result of a quality check; the list properties start empty so callers can enumerate them
    /// when the JSON omits them.
    /// </summary>
    public class QualityRequestResponse
    {
        public QualityRequestResponse()
        {
            this.SubClauses = new List<string>();
            this.Conjunctions = new List<string>();
            this.FuzzyWords = new List<string>();
            this.UnknownEntities = new List<string>();
        }


        /// <summary>
        /// Explicit name maps the nested similarity result from the camel-case "similarityResult"
        /// field.
        /// </summary>
        [JsonProperty("similarityResult")]
        public SimilarityRequestResponse SimilarityResult { get; set; }

        /// <summary>
        /// Read and written as the enum member's name rather than its number, so renaming a member
        /// changes the wire format.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public QualitySentenceExtent SentenceExtent { get; set; }
        public IEnumerable<string> SubClauses { get; set; }
        /// <summary>
        /// true if the sentence contains subclauses
        /// </summary>
        public bool HasSubClauses { get; set; }
        public IEnumerable<string> Conjunctions { get; set; }
        /// <summary>
        /// true if the sentence contains conjunctions
        /// </summary>
        public bool HasConjunctions { get; set; }

        /// <summary>
        /// Sent as a name like the sentence extent, so member names must match what the service
        /// returns.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public QualitySentenceType SentenceType { get; set; }
        public string ModalVerb { get; set; }

        public IEnumerable<string> FuzzyWords { get; set; }
        public IEnumerable<string> UnknownEntities { get; set; }
        /// <summary>
        /// Not set in the constructor, so these can be null when the response omits them.
        /// </summary>
        public IEnumerable<string> RewordingSuggestions { get; set; }
        public IEnumerable<string> RefinementSuggestions { get; set; }




        public bool NameContainsErrors { get; set; }
        /// <summary>
        /// the guessed incomplete list that is there in the sentence
        /// </summary>
        public string IncompleteList { get; set; }
        /// <summary>
        /// the improved name sugestion
        /// </summary>
        public string NameImproved { get; set; }


        /// <summary>
        /// the content of the text that is incosistent with the contents on the predefined data
        /// </summary>
        public string DescriptionContradictions { get; set; }
        public bool DescriptionContainsErrors { get; set; }
        /// <summary>
        /// the sum of percentage of each passive verb in the sentnce (each element contain a 0.5 weight)
        /// </summary>
        public long DescriptionPassivePercentage { get; set; }
        /// <summary>
        /// true of the elemnt's description exceed its limit
        /// </summary>
        public bool DescriptionIsShort { get; set; }
        /// <summary>
        /// Not set in the constructor, so this can be null when the response omits it.
        /// </summary>
        public IEnumerable<string> DescriptionUnknownEntities { get; set; }
        public string Description { get; set; }
    }
}

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    /// <summary>
    /// One training sample; the enum fields travel by name.
    /// </summary>
    public class IntentRecognitionUtterancePartsItem
    {
        /// <summary>
        /// A parameterless constructor for deserialization.
        /// </summary>
        public IntentRecognitionUtterancePartsItem() { }

        /// <summary>
        /// The article, context and context name keep their defaults here.
        /// </summary>
        public IntentRecognitionUtterancePartsItem(string name, IntentRecognitionElementType type, string typeExample)
        {
            Name = name;
            Type = type;
            TypeExample = typeExample;
        }

        public string Name { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public IntentRecognitionElementType Type { get; set; }

        /// <summary>
        /// Gets or sets the type example.
        /// </summary>
        [JsonProperty("type_example")]
        public string TypeExample { get; set; }
        
        /// <summary>
        /// Gets or sets the type article. Use when the type is part of the sentence.
        /// </summary>
        [JsonProperty("type_article")]
        public string TypeArticle { get; set; }
        
        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public IntentRecognitionContextType Context { get; set; }

        /// <summary>
        /// Gets or sets the name of the context.
        /// </summary>
        [JsonProperty("context_name")]
        public string ContextName { get; set; }
    }
}

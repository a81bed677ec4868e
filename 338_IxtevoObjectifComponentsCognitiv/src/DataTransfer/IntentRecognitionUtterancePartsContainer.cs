using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    /// <summary>
    /// Training data grouped by intent. The constructor starts every list empty, so an unused
    /// intent is sent as [] rather than null.
    /// </summary>
    public class IntentRecognitionUtterancePartsContainer
    {
        /// <summary>
        /// Open and Create have no explicit name and go out camel-cased; the other three carry
        /// explicit snake_case names.
        /// </summary>
        public IntentRecognitionUtterancePartsContainer()
        {
            Open = new List<IntentRecognitionUtterancePartsItem>();
            Create = new List<IntentRecognitionUtterancePartsItem>();
            StartCall = new List<IntentRecognitionUtterancePartsItem>();
            JoinCall = new List<IntentRecognitionUtterancePartsItem>();
            AddToGroup = new List<IntentRecognitionUtterancePartsItem>();
        }
        
        /// <summary>
        /// Gets or sets the items that belong to the 'open element' intent.
        /// </summary>
        public IList<IntentRecognitionUtterancePartsItem> Open { get; set; }

        /// <summary>
        /// Gets or sets the items that belong to the 'create element' intent.
        /// </summary>
        public IList<IntentRecognitionUtterancePartsItem> Create { get; set; }

        /// <summary>
        /// Gets or sets the items that belong to the 'start call' intent.
        /// </summary>
        [JsonProperty("start_call")]
        public IList<IntentRecognitionUtterancePartsItem> StartCall { get; set; }

        /// <summary>
        /// Gets or sets the items that belong to the 'join call' intent.
        /// </summary>
        [JsonProperty("join_call")]
        public IList<IntentRecognitionUtterancePartsItem> JoinCall { get; set; }

        /// <summary>
        /// Gets or sets the items that belong to the 'add to group' intent.
        /// </summary>
        [JsonProperty("add_to_group")]
        public IList<IntentRecognitionUtterancePartsItem> AddToGroup { get; set; }
    }
}

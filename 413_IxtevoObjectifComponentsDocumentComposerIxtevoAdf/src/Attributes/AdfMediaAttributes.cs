using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf.Attributes
{
    /// <summary>
    /// An image given by URL ("external" media); the URL is set once the image is uploaded.
    /// </summary>
    public class AdfMediaAttributes
    {
        [JsonProperty("type")]
        public string Type { get; set; } = "external";

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}

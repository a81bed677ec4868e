using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Priritro.Components.RestApiComponent.JiraInterface
{
    /// <summary>
    /// An attachment of an issue; Content is the URL of its file.
    /// </summary>
    public class JiraAttachment
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("filename")]
        public string FileName { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("mimeType")]
        public string MimeType { get; set; }

        [JsonProperty("size")]
        public long Size { get; set; }
    }
}

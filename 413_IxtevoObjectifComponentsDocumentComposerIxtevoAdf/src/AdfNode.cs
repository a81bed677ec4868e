using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf
{
    /// <summary>
    /// A node of an Atlassian Document Format document, written as JSON with its type and its
    /// child nodes.
    /// </summary>
    public class AdfNode
    {
        public AdfNode(string type)
        {
            Type = type;
        }

        [JsonProperty("type", Order = -3)]
        public string Type { get; }

        [JsonProperty("content", NullValueHandling = NullValueHandling.Ignore)]
        public List<AdfNode> Content { get; set; }
    }

    /// <summary>
    /// A node with attributes, such as a heading with its level or a media group with its layout.
    /// </summary>
    public class AdfBlockNode : AdfNode
    {
        public AdfBlockNode(string type, Dictionary<string, object> attributes = null) : base(type)
        {
            Attributes = attributes;
            Content = new List<AdfNode>();
        }

        [JsonProperty("attrs", NullValueHandling = NullValueHandling.Ignore, Order = -2)]
        public Dictionary<string, object> Attributes { get; set; }
    }

    /// <summary>
    /// The root node of a document.
    /// </summary>
    public class AdfDoc : AdfNode
    {
        public AdfDoc() : base("doc")
        {
            Content = new List<AdfNode>();
        }

        [JsonProperty("version", Order = -2)]
        public int Version { get; set; } = 1;
    }

    /// <summary>
    /// A run of text with its marks (bold, italic, link ...).
    /// </summary>
    public class AdfText : AdfNode
    {
        public AdfText() : base("text")
        {
        }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("marks")]
        public List<AdfMark> Marks { get; set; } = new List<AdfMark>();

        public bool ShouldSerializeMarks()
        {
            return Marks != null && Marks.Count > 0;
        }
    }

    /// <summary>
    /// An image shown from its URL.
    /// </summary>
    public class AdfMedia : AdfNode
    {
        public AdfMedia() : base("media")
        {
        }

        [JsonProperty("attrs")]
        public Attributes.AdfMediaAttributes Attributes { get; set; } = new Attributes.AdfMediaAttributes();
    }

    /// <summary>
    /// A mark on a text run, such as "strong" or "em".
    /// </summary>
    public class AdfMark
    {
        public AdfMark(string type)
        {
            Type = type;
        }

        [JsonProperty("type", Order = -2)]
        public string Type { get; }
    }

    /// <summary>
    /// A link on a text run.
    /// </summary>
    public class AdfLink : AdfMark
    {
        public AdfLink() : base("link")
        {
        }

        [JsonProperty("attrs")]
        public Attributes.AdfLinkAttributes Attributes { get; set; }
    }
}

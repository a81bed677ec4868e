/*
 * Link attributes whose Href maps to the JSON property "href".
 */
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf.Attributes
{
    public class AdfLinkAttributes
    {
        [JsonProperty("href")]
        public string Href { get; set; }
    }
}

/*
 * Bundles a glossary name with its entry rows as one ViewData subtype that is serialized as a data
 * contract.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GlossaryComponent/GlossaryViewDatas")]
    public class GlossaryWindowData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Each element is a list row that holds an entry name and a plain-text description.
        /// </summary>
        [DataMember]
        public ViewDataCollection<GlossaryEntryViewData> GlossaryEntries { get; set; }
    }
}

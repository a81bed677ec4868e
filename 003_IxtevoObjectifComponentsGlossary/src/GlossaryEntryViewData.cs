using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas
{
    /// <summary>
    /// A row of the glossary list: the entry's name and its description as plain text.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GlossaryComponent/GlossaryViewDatas")]
    public class GlossaryEntryViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string GlossaryEntryDescriptionAsPlainText { get; set; }
    }
}

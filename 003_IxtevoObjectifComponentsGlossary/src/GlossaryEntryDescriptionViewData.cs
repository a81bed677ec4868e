/*
 * Holds one glossary entry's name and description as a ViewData subtype that is serialized as a
 * data contract.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GlossaryComponent/GlossaryViewDatas")]
    public class GlossaryEntryDescriptionViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Carries the description string, not the plain-text form that the list row type holds.
        /// </summary>
        [DataMember]
        public string GlossaryEntryDescription { get; set; }
    }
}

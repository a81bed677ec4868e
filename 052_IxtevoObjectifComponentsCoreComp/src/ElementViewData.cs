/*
 * Represents an element as view data: a stereotype EntityId plus three child collections, holding
 * its user property values, the stereotypes listed as available and the inverse user properties.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementViewData : ViewData
    {
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<UserPropertyViewData> UserProperties { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementStereoTypeViewData> AvailableStereoTypes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<InverseUserPropertyViewData> InverseUserProperties { get; set; }

        /// <summary>
        /// A non-nullable bool, so an unset value arrives as false.
        /// </summary>
        [DataMember]
        public bool CalculatedPropertiesEnabled { get; set; }
    }
}

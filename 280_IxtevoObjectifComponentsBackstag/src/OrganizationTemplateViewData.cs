/*
 * Describes an organization template with a name, a stereotype hierarchy string and a
 * HasConfiguration flag. It also has three LazyViewDataCollection members for placeholders,
 * project start dates and property placeholders. These three use LazyViewDataChildViewCollection
 * instead of the plain ViewDataChildViewCollection used by the other collections in this
 * namespace.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class OrganizationTemplateViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ConfigurationPlaceholderViewData> Placeholders { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ProjectStartDateViewData> ProjectStartDates { get; set; }

        [DataMember]
        public bool HasConfiguration { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ConfigurationPropertyViewData> PropertyPlaceholders { get; set; }
    }
}

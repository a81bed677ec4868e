/*
 * Describes a stereotype as view data: its name, a child collection of static name-value
 * properties, a child collection of property type definitions, a hierarchical super-stereotype id
 * and one flag.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementStereoTypeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementStaticPropertyViewData> StaticProperties { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PropertyTypeViewData> PropertyTypes { get; set; }

        /// <summary>
        /// The hierarchical id is held as a string, not as an EntityId.
        /// </summary>
        [DataMember]
        public string HierarchicalSuperStereoTypeId { get; set; }

        [DataMember]
        public bool CalculatedPropertiesForAllInstancesActivated { get; set; }
    }
}

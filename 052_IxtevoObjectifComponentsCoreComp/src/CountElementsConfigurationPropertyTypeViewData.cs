/*
 * Holds one property type entry for a count-elements configuration: its name, the values offered
 * and the values picked.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class CountElementsConfigurationPropertyTypeViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public List<string> AvailableValues { get; set; }

        /// <summary>
        /// Nothing here ties SelectedValues to AvailableValues, and both lists stay null until
        /// assigned.
        /// </summary>
        [DataMember] public List<string> SelectedValues { get; set; }
    }
}

/*
 * Names one stereotype for a count-elements configuration, with a Hierarchical flag; items of this
 * type fill the StereoTypes collection of CountElementsFormulaPropertyTypeConfigurationViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class CountElementsConfigurationStereoTypeViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public bool Hierarchical { get; set; }
    }
}

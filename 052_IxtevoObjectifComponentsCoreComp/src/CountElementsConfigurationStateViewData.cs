/*
 * Wraps one state name as a view data entry, used as an item of the States collection in
 * CountElementsFormulaPropertyTypeConfigurationViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class CountElementsConfigurationStateViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }
    }
}

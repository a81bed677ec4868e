/*
 * Holds a stakeholder entry as listed under other elements: its name, its stereotype as a name, an
 * id and a hierarchy string, and the current element state.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    public class StakeholderViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// The hierarchy is a single string, and this class neither builds nor parses it.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
    }
}

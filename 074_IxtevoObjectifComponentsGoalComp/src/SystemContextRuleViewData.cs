/*
 * Small summary of a system context rule: name, stereotype id and name, and a stereotype hierarchy
 * string.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    /// <summary>
    /// The two extension targets and the member AdditionalChildren are given only as strings, so
    /// renaming any of them is not caught at compile time.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    public class SystemContextRuleViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}

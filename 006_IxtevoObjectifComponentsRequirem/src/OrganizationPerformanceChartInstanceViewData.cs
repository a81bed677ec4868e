/*
 * Describes a named chart instance with its stereotype name, id and hierarchy string. The
 * ViewDataExtension attribute links it to the type named OrgPackageViewData with the string
 * "AdditionalChildren".
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData", "AdditionalChildren")]
    public class OrganizationPerformanceChartInstanceViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// The hierarchy is kept as a single string and is not parsed here.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}

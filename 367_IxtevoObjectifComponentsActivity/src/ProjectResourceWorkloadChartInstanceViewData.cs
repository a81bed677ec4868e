/*
 * Holds the name, stereotype name, stereotype id and stereotype hierarchy of one resource workload
 * chart instance.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [Ixtevo.RiaFramework.RiaViewData.ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class ProjectResourceWorkloadChartInstanceViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [System.Runtime.Serialization.DataMember()]
        public string Name { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string StereoTypeName { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public Ixtevo.RiaFramework.RiaViewData.EntityId @StereoTypeId { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public string StereoTypeHierarchy { get; set; }
    }
}

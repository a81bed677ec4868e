/*
 * Names one burnup chart element by its own name and its stereotype name, identifier and hierarchy
 * string, as a serializable record.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The extended type is named by a full type-name string rather than typeof, so renaming or
    /// moving that type is not caught by the compiler.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
	public class BurnupChartInstanceViewData : ViewData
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

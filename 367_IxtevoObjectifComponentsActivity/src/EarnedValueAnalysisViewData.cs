/*
 * Describes one earned-value analysis element by name and by stereotype name, identifier and
 * hierarchy string. It has the same shape as the burnup chart and user story board element
 * records.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
	using Ixtevo.Objectif.Components.PackageComponent;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

	/// <summary>
	/// The target type is given as a string, so a rename of it surfaces only when the string is
	/// resolved, not at compile time.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
	public class EarnedValueAnalysisViewData : ViewData
	{
		[DataMember]
		public string StereoTypeName { get; set; }
		
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		
		[DataMember]
		public string Name { get; set; }
		
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
    }
}

/*
 * Names one user story board element by its own name and its stereotype name, identifier and
 * hierarchy string, as a serializable record.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
	using Ixtevo.Objectif.Components.PackageComponent;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
	using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

	/// <summary>
	/// Two ViewDataExtension attributes sit on one class, each naming its target type by a full
	/// type-name string together with the AdditionalChildren member. A rename of either target is
	/// therefore not caught at compile time.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
	public class UserStoryBoardViewData : ViewData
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

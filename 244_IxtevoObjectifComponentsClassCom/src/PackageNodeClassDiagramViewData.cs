namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This view data contains diagram name and its stereotype name
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageNodePackageViewData", "AdditionalDiagrams")]
	public class PackageNodeClassDiagramViewData : ViewData
	{
		/// <summary>
		/// Name
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// StereoTypeName
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
		/// <summary>
		/// StereoTypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// StereoTypeHierarchy
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
}

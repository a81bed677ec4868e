/*
 * Outline entry for a flow specification: its name, the stereotype name and EntityId, the
 * stereotype hierarchy text, a LazyViewDataCollection of FlowPropertyViewData, and a child view
 * for the current element state.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	/// <summary>
	/// Both extension attributes name their target view-data types and the member
	/// AdditionalChildren as strings, so the compiler will not catch a rename of those types or
	/// that member.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	[Ixtevo.RiaFramework.RiaViewData.ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
	[Ixtevo.RiaFramework.RiaViewData.ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
	public class FlowSpecificationViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		/// <summary>
		/// The lazy collection type and its lazy child-collection attribute go together here, while
		/// the node variant pairs the plain ViewDataCollection with
		/// ViewDataChildViewCollectionAttribute.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollectionAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowPropertyViewData> FlowProperties { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeHierarchy { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
	}
}

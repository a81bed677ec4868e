/*
 * Gathers the data for a directory comparison dialog. It holds the root of a recursive
 * CompareDirectoryViewData tree, three display flags, and three SatisfiedRequirementViewData
 * collections for satisfied, recently satisfied and recommended requirements. The three flags
 * share their names with members of CompareDirectorySettingsViewData.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class CompareDirectoryDialogData : ViewData {
		[DataMember]
		[ViewDataChildView]
		public CompareDirectoryViewData RootDirectory { get; set; }

		[DataMember]
		public bool IsFilteringUnchangedProducts { get; set; }

		[DataMember]
		public bool AllColumnsVisible { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SatisfiedRequirementViewData> SatisfiedRequirements { get; set; }

		[DataMember]
		public bool IsRequirementsExpanded { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SatisfiedRequirementViewData> RecentlySatisfiedRequirements { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SatisfiedRequirementViewData> RecommendedRequirements { get; set; }
	}
}

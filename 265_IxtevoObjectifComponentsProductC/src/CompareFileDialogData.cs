/*
 * Holds the data for a single-file comparison dialog: the file's Name and three
 * SatisfiedRequirementViewData child view collections for recommended, satisfied and recently
 * satisfied requirements, the same trio that CompareDirectoryDialogData carries.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class CompareFileDialogData : ViewData {
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SatisfiedRequirementViewData> RecommendedRequirements { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SatisfiedRequirementViewData> SatisfiedRequirements { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SatisfiedRequirementViewData> RecentlySatisfiedRequirements { get; set; }

		[DataMember]
		public string Name { get; set; }
	}
}

/*
 * Bundles a selection from the comparison tree, with directories as CompareDirectoryViewData and
 * files as CompareFileViewData, together with SatisfiedRequirementViewData items; each of the
 * three is a separate child view collection.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class SatisfiedRequirementsContextViewData : ViewData {
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CompareDirectoryViewData> SelectedDirectories { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CompareFileViewData> SelectedFiles { get; set; }
		
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SatisfiedRequirementViewData> SatisfiedRequirements { get; set; }
	}
}

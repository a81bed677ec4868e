/*
 * Stores the comparison view's settings as flat values: three booleans, and
 * RecentlySatisfiedRequirements as one string, whereas CompareDirectoryDialogData holds a
 * requirement collection under the same name.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class CompareDirectorySettingsViewData : ViewData {
		[DataMember]
		public bool AllColumnsVisible { get; set; }

		[DataMember]
		public bool IsFilteringUnchangedProducts { get; set; }

		[DataMember]
		public bool IsRequirementsExpanded { get; set; }

		[DataMember]
		public string RecentlySatisfiedRequirements { get; set; }
	}
}

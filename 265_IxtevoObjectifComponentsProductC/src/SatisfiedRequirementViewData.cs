/*
 * Describes one requirement for display in the comparison dialogs. RequirementId identifies it,
 * and the name, the stereotype name, id and hierarchy, and the current state name, id and icon
 * describe it. Unlike CompareFileViewData, it carries no stereotype icon.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class SatisfiedRequirementViewData : ViewData {
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public byte[] CurrentStateIcon { get; set; }

		[DataMember]
		public string CurrentStateName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public EntityId CurrentStateId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		[DataMember]
		public EntityId RequirementId { get; set; }
	}
}

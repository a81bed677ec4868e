/*
 * Describes an element that refers to a file: its name and id, its stereotype as a name and id,
 * and its current state as a name, id and icon bytes. Only plain values are stored, with no child
 * views.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class FileReferencedByElementViewData : ViewData {
		[DataMember]
		public string ElementName { get; set; }

		[DataMember]
		public EntityId ElementId { get; set; }

		[DataMember]
		public string ElementStereoTypeName { get; set; }

		[DataMember]
		public EntityId ElementStereoTypeId { get; set; }

		[DataMember]
		public string ElementCurrentStateName { get; set; }

		[DataMember]
		public byte[] ElementCurrentStateIcon { get; set; }

		[DataMember]
		public EntityId ElementCurrentStateId { get; set; }
	}
}

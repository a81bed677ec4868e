/*
 * One flow property row inside a flow specification node: In and Out flags, the name, the
 * stereotype name and EntityId, the type name and EntityId, and the stereotype hierarchy text.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowSpecificationNodeFlowPropertyViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// In and Out default to false when absent from incoming data, and nothing here prevents
		/// both from being set.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool In { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool Out { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeHierarchy { get; set; }

		/// <summary>
		/// With no Order given, the serializer writes data members alphabetically, so declaring
		/// TypeId last does not change the wire format.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId TypeId { get; set; }
	}
}

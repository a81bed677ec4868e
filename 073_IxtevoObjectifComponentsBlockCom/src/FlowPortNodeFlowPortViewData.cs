/*
 * Describes the flow port drawn inside a flow port node: four flags (In, Out, IsAtomic,
 * IsConjugated), the name, the stereotype and type each as a display name plus EntityId, and
 * IsQueryOnly. Unlike FlowPortDialogData, it carries stereotype data and IsQueryOnly but no
 * description, element or dialog settings.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class FlowPortNodeFlowPortViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool In { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool Out { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsAtomic { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsConjugated { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		/// <summary>
		/// IsQueryOnly is transferred like the other flags, and nothing in this class acts on it.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsQueryOnly { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId TypeId { get; set; }
	}
}

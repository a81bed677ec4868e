namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This class represents a view data for the 'ClassAggregationLinkSemantic' entity.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ClassAggregationLinkSemanticViewData : ViewData
	{
		/// <summary>
		/// ContainerCardinality
		/// </summary>
		[DataMember]
		public string ContainerCardinality { get; set; }
		/// <summary>
		/// PartCardinality
		/// </summary>
		[DataMember]
		public string PartCardinality { get; set; }
		/// <summary>
		/// ContainerRoleName
		/// </summary>
		[DataMember]
		public string ContainerRoleName { get; set; }
		/// <summary>
		/// PartRoleName
		/// </summary>
		[DataMember]
		public string PartRoleName { get; set; }
		/// <summary>
		/// AggregationName
		/// </summary>
		[DataMember]
		public string AggregationName { get; set; }
		/// <summary>
		/// StereoTypeName
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
		/// <summary>
		/// ContainerId
		/// </summary>
		[DataMember]
		public EntityId ContainerId { get; set; }
		/// <summary>
		/// PartId
		/// </summary>
		[DataMember]
		public EntityId PartId { get; set; }
		/// <summary>
		/// ParentId
		/// </summary>
		[DataMember]
		public EntityId ParentId { get; set; }
		/// <summary>
		/// PartPropertyId
		/// </summary>
		[DataMember]
		public EntityId PartPropertyId { get; set; }
		/// <summary>
		/// ContainerPropertyId
		/// </summary>
		[DataMember]
		public EntityId ContainerPropertyId { get; set; }
		/// <summary>
		/// ContainerAttributeId
		/// </summary>
		[DataMember]
		public EntityId ContainerAttributeId { get; set; }
		/// <summary>
		/// PartAttributeId
		/// </summary>
		[DataMember]
		public EntityId PartAttributeId { get; set; }
		/// <summary>
		/// StereoTypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// Composition
		/// </summary>
		[DataMember]
		public bool Composition { get; set; }
		/// <summary>
		/// IsQueryOnly
		/// </summary>
		[DataMember]
		public bool IsQueryOnly { get; set; }
	}
}

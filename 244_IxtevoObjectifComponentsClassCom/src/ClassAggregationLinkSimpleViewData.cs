namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaDiagramEnums;

	/// <summary>
	/// This class represents a view data for the 'ClassAggregationLinkSimple' entity.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ClassAggregationLinkSimpleViewData : ViewData
	{
		/// <summary>
		/// StereoTypeName
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
		/// <summary>
		/// WaypointsAsString
		/// </summary>
		[DataMember]
		public string WaypointsAsString { get; set; }
		/// <summary>
		/// Join style of the aggregation edge, read together with WaypointsAsString to restore its
		/// route. EdgeJoinKind is shared with the other link records. Adding a member on one side
		/// only breaks deserialization on the other when that member is sent.
		/// </summary>
		[DataMember]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		/// <summary>
		/// StereoTypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// AggregationId
		/// </summary>
		[DataMember]
		public EntityId AggregationId { get; set; }
		/// <summary>
		/// AggregationComposition
		/// </summary>
		[DataMember]
		public bool AggregationComposition { get; set; }
	}
}

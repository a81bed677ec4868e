namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaDiagramEnums;

	/// <summary>
	/// This class represents a view data for the 'ClassAssociationLinkSimple' entity.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ClassAssociationLinkSimpleViewData : ViewData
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
		/// Join style of the association edge, sent next to WaypointsAsString so the route draws as
		/// saved. The same EdgeJoinKind enum is shared with the aggregation links, so the members
		/// must stay in step across all these records and on both ends.
		/// </summary>
		[DataMember]
		public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
		/// <summary>
		/// StereoTypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// AssociationId
		/// </summary>
		[DataMember]
		public EntityId AssociationId { get; set; }
	}
}

using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the derived view data for ClassAggregationSharedPart.
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassAggregationSharedPartViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return (the then not really used) waypoints of the aggregation edge
		/// </summary>
		[DataMember]
		public string WaypointsAsString { get; set; }
		
		/// <summary>
		/// Return all following (shared) aggregation parts.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassAggregationSharedPartViewData> FollowingAggrSharedParts { get; set; }

		/// <summary>
		/// Return inplace editable unique parts (only used in pointmodeltool!).
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassAggregationUniquePartViewData> UniqueAggregationParts { get; set; }
	}
}

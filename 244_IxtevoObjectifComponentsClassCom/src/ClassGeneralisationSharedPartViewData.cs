using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	/// <summary>
	/// Datablock describing the derived view data for ClassGeneralisationSharedPart.
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas" )]
	public class ClassGeneralisationSharedPartViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Return the waypoints of this shared part as string.
		/// </summary>
		[DataMember]
		public string WaypointsAsString { get; set; }
		
		/// <summary>
		/// Returns the ViewData of the Unique Parts collection for this shared
		/// Generalisation
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassGeneralisationUniquePartViewData> UniqueClassGenParts { get; set; }
		
		/// <summary>
		/// Return the following (shared) ClassGeneralisationSharedPartViewData.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ClassGeneralisationSharedPartViewData> FollowingClassGenSharedParts { get; set; }
	}
}

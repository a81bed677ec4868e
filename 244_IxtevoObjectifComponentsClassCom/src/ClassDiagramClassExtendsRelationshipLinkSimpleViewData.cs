namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;


/// <summary>
/// Represents a class extends relationship link that refers to another one.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassDiagramClassExtendsRelationshipLinkSimpleViewData : ViewData
{
	#region Properties

	/// <summary>
	/// Stereotype name displayed on the referring link; StereoTypeId identifies the same
	/// stereotype.
	/// </summary>
	[DataMember]
	public string StereoTypeName { get; set; }

	/// <summary>
	/// Waypoints (String representation constructed from its x and y coordinate)
	/// </summary>
	[DataMember]
	public string WaypointsAsString { get; set; }

	[DataMember]
	public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

	[DataMember]
	public EntityId StereoTypeId { get; set; }

	/// <summary>
	/// Id of the extends relationship this simple link refers to; it carries only routing and
	/// stereotype data of its own.
	/// </summary>
	[DataMember]
	public EntityId ClassExtendsRelationshipId { get; set; }

	#endregion
}
}

/*
 * Summarizes one activity for selection lists. It holds the activity's dates, name and Guid, its
 * stereotype name, id and hierarchy, its current state's name, id and icon, and a selection flag.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class SimpleActivityViewData
	: ViewData
{
	[DataMember]
	public DateTime StartDate
	{ get; set; }

	[DataMember]
	public DateTime EndDate
	{ get; set; }

	[DataMember]
	public String Name
	{ get; set; }

	[DataMember]
	public Guid Uuid
	{ get; set; }

	[DataMember]
	public String StereoTypeName
	{ get; set; }

	/// <summary>
	/// Icon image data as raw bytes, null when no icon was set.
	/// </summary>
	[DataMember]
	public Byte[] CurrentStateIcon
	{ get; set; }

	[DataMember]
	public String CurrentStateName
	{ get; set; }

	[DataMember]
	public EntityId StereoTypeId
	{ get; set; }

	[DataMember]
	public EntityId CurrentStateId
	{ get; set; }

	/// <summary>
	/// Defaults to false, so a newly built entry starts unselected.
	/// </summary>
	[DataMember]
	public Boolean IsSelected
	{ get; set; }

	[DataMember]
	public String StereoTypeHierarchy
	{ get; set; }
}

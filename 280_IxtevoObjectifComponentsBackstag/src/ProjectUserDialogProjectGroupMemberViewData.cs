/*
 * Records one project group that a user belongs to: the group's name and EntityId, and the
 * relative availability in that group as a double.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using global::System.Collections.Generic;
	using global::System.Collections;
	using global::System.ComponentModel;
	using global::System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

[DataContract (Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
public class ProjectUserDialogProjectGroupMemberViewData : ViewData {
	/// <summary>
	/// Nothing here bounds this value or checks it against other groups.
	/// </summary>
	[DataMember]
	public double RelativeAvailability { get; set; }
	[DataMember]
	public string ProjectGroupName { get; set; }
	[DataMember]
	public EntityId ProjectGroupId { get; set; }

		}
}

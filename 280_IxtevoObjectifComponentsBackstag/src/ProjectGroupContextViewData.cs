/*
 * Pairs a project group's name with availability entries for its members.
 * ProjectGroupMemberAvailabilitiesDialogData.ProjectGroups is a list of these.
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
public class ProjectGroupContextViewData : ViewData {
	[DataMember]
	public string Name { get; set; }
	
	/// <summary>
	/// Each entry holds a relative availability and child views for the owner group, the member
	/// group or the member user.
	/// </summary>
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<ProjectGroupMemberAvailabilityViewData> ProjectGroupMembers { get; set; }

		}
}

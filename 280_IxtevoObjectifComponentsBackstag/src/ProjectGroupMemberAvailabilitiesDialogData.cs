/*
 * Top-level data for a dialog showing member availabilities across project groups. Each
 * ProjectGroups entry holds a group name and its members' availability records.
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
public class ProjectGroupMemberAvailabilitiesDialogData : ViewData {
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<ProjectGroupContextViewData> ProjectGroups { get; set; }

		}
}

/*
 * Carries only the name of a project group, used as the MemberProjectGroup child view of
 * ProjectGroupDialogProjectGroupMemberViewData.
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
public class ProjectGroupDialogProjectGroupViewData : ViewData {
	[DataMember]
	public string Name { get; set; }

		}
}

/*
 * Represents one project group member in the dialog with a relative availability and two child
 * views, one for a member group and one for a member user.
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
public class ProjectGroupDialogProjectGroupMemberViewData : ViewData {
	/// <summary>
	/// A double that nothing here bounds.
	/// </summary>
	[DataMember]
	public double RelativeAvailability { get; set; }
	/// <summary>
	/// The two child views are independent properties, and nothing here forces exactly one of them
	/// to be set.
	/// </summary>
	[DataMember]
        [ViewDataChildView]
	public ProjectGroupDialogProjectGroupViewData MemberProjectGroup { get; set; }
	
	[DataMember]
        [ViewDataChildView]
	public ProjectGroupDialogProjectUserViewData MemberProjectUser { get; set; }

		}
}

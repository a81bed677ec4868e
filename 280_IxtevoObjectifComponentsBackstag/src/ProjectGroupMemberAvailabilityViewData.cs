/*
 * Describes one member's availability within a project group: a relative availability and its
 * maximum, ids for the member project user and the user, and child views for the owner group and
 * for the member group or user.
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
public class ProjectGroupMemberAvailabilityViewData : ViewData {
	[DataMember]
	public double RelativeAvailability { get; set; }
	[DataMember]
	public EntityId MemberProjectUserId { get; set; }
	[DataMember]
	public EntityId UserId { get; set; }
	/// <summary>
	/// All three child views stay null unless set, and nothing here forces just one of the member
	/// group or member user to be present.
	/// </summary>
	[DataMember]
        [ViewDataChildView]
	public ProjectGroupMemberAvailabilityOwnerViewData OwnerProjectGroup { get; set; }
	/// <summary>
	/// Stored beside RelativeAvailability but never compared with it here, so this type does not
	/// reject a value above the maximum.
	/// </summary>
	[DataMember]
	public double MaxAvailableRelativeAvailability { get; set; }
	
	[DataMember]
        [ViewDataChildView]
	public ProjectGroupMemberAvailabilityGroupViewData MemberProjectGroup { get; set; }
	
	[DataMember]
        [ViewDataChildView]
	public ProjectGroupMemberAvailabilityUserViewData MemberProjectUser { get; set; }

		}
}

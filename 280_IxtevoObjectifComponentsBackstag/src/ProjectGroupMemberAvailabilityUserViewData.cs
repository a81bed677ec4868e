/*
 * Identifies a user member in an availability entry by the database user's full name and two
 * EntityIds. It serves as the MemberProjectUser child view of
 * ProjectGroupMemberAvailabilityViewData.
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
public class ProjectGroupMemberAvailabilityUserViewData : ViewData {
	[DataMember]
	public string DatabaseUserFullName { get; set; }
	[DataMember]
	public EntityId DatabaseUserId { get; set; }
	[DataMember]
	public EntityId UserId { get; set; }

		}
}

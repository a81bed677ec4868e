/*
 * Declares a serializable record with no members of its own, used as the OwnerProjectGroup child
 * view of ProjectGroupMemberAvailabilityViewData. Any data it holds comes from the ViewData base.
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
public class ProjectGroupMemberAvailabilityOwnerViewData : ViewData {

		}
}

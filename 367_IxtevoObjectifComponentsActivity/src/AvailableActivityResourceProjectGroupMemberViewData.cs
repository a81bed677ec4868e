/*
 * Pairs a project group's id with the working time it has available per day, for offering
 * resources to an activity. Both values travel as data members.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class AvailableActivityResourceProjectGroupMemberViewData
	: ViewData
{
	[DataMember]
	public EntityId ProjectGroupId
	{ get; set; }

	[DataMember]
	public Int64 AvailableWorkingTimePerDay
	{ get; set; }
}

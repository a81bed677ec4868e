/*
 * Has the same five members as AssociatedProjectUserDetailViewData, declared in another order.
 * With no Order set, DataContractSerializer writes members alphabetically after inherited ones, so
 * both serialize as AdditionalValues, DatabaseUserFullName, DatabaseUserId, TimeStamp,
 * WorkingTime. The two contracts keep different type names, though.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class RequirementsWithVersionControlCommitsAssociatedProjectUserViewData : ViewData
	{
		[DataMember]
		public Int64 WorkingTime { get; set; }
		
		[DataMember]
		public string DatabaseUserFullName { get; set; }
		
		[DataMember]
		public DateTime TimeStamp { get; set; }
		
		[DataMember]
		public EntityId DatabaseUserId { get; set; }
		
		[DataMember]
		public Dictionary<string, Object> AdditionalValues { get; set; }
	}
}

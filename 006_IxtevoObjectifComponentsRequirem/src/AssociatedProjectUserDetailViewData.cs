/*
 * Data contract for one associated project user, holding a display name, a user id, a working-time
 * number, a timestamp and extra keyed values.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class AssociatedProjectUserDetailViewData : ViewData
	{
		[DataMember]
		public Int64 WorkingTime { get; set; }
		[DataMember]
		public string DatabaseUserFullName { get; set; }
		[DataMember]
		public EntityId DatabaseUserId { get; set; }
		/// <summary>
		/// Object values must be of types the serializer knows, or writing this dictionary fails.
		/// </summary>
		[DataMember]
		public Dictionary<string, Object> AdditionalValues { get; set; }
		[DataMember]
		public DateTime TimeStamp { get; set; }
	}
}

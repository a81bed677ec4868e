/*
 * Records the actual working time and costs of one user on a date, together with the project user
 * id and whether that project user is active.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{

	/// <summary>
	/// Represents the working time for a given date
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ActivityWorkingTimeRecordingViewData : ViewData
	{
		/// <summary>
		/// DateValue is nullable, so a record may carry no date, and readers must check HasValue
		/// before using it.
		/// </summary>
		[DataMember]
		public DateTime? DateValue { get; set; }

		[DataMember]
		public double Costs { get; set; }

		[DataMember]
		public EntityId UserId { get; set; }

		[DataMember]
		public EntityId ProjectUserId { get; set; }

		[DataMember]
		public bool ProjectUserIsActive { get; set; }
		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }

		[DataMember]
		public long ActualWorkingTime { get; set; }

	}
}

/*
 * Provides the input tree for earned value calculation. A project holds root activities, and each
 * EarnedValueActivityDataViewData holds lazy child activities of its own type plus eager cost and
 * working-time collections. Progress flags, planned and actual personal costs and start and end
 * dates sit on each activity, and the calculated values may be absent because they are nullable.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
	/// Represents a project with assigned activities used for the calculations of the EV report
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class EarnedValueProjectDataViewData : ViewData
	{
		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<EarnedValueActivityDataViewData> RootActivities { get; set; }
	}

	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class EarnedValueActivityDataViewData: ViewData
	{
		[DataMember]
		public long PercentageDone { get; set; }

		[DataMember]
		public bool IsStarted { get; set; }

		[DataMember]
		public bool IsFinished { get; set; }

		/// <summary>
		/// PersonalCostsPlanned and PersonalCostsActual are doubles, and this class has no currency
		/// field for them.
		/// </summary>
		[DataMember]
		public double PersonalCostsPlanned { get; set; }

		[DataMember]
		public bool IgnoreChildren { get; set; }

		[DataMember]
		public double PersonalCostsActual { get; set; }

		[DataMember]
		public DateTime StartDate { get; set; }

		[DataMember]
		public DateTime EndDate { get; set; }

		/// <summary>
		/// The element type is this class, so activities form a tree of any depth, and any code
		/// that sums or walks it must recurse through ChildActivities.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<EarnedValueActivityDataViewData> ChildActivities { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<EarnedValueActivityCostDataViewData> ActivityCosts { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<EarnedValueActivityWorkingTimeDataViewData> ActivityWorkingTimes { get; set; }

		/// <summary>
		/// The three calculated values are nullable, so consumers must handle an activity that has
		/// no earned value, planned value or actual cost set.
		/// </summary>
		[DataMember]
		public double? CalculatedEarnedValue { get; set; }

		[DataMember]
		public double? CalculatedPlannedValue { get; set; }

		[DataMember]
		public double? CalculatedActualCost { get; set; }

		[DataMember]
		public Dictionary<string, object> AdditionalValues { get; set; }
	}
}

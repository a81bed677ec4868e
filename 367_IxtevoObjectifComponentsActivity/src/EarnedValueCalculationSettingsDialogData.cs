/*
 * Carries the earned value calculation settings for one project: the chosen mode, an optional
 * planning revision point id, and the list of revision points on offer, each a date with its id.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class EarnedValueCalculationSettingsDialogData : ViewData
	{
		[DataMember]
		public EarnedValueCalculationMode EarnedValueCalculationMode { get; set; }

		/// <summary>
		/// Nullable, so the settings may name no revision point. When it is set, its long type
		/// matches ProjectPlanRevisionViewData.RevisionPointId.
		/// </summary>
		[DataMember]
		public long? PlanningRevisionPointId { get; set; }

		[DataMember]
		public EntityId ProjectId { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ProjectPlanRevisionViewData> ProjectPlanRevisionPoints { get; set; }
	}

	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ProjectPlanRevisionViewData : ViewData
	{
		[DataMember]
		public DateTime Date { get; set; }

		[DataMember]
		public long RevisionPointId { get; set; }
	}
}

/*
 * Flattens one activity into a serializable exchange snapshot. It carries schedule data (start,
 * end, duration with its unit, restriction with an optional restriction date, scheduling kind) and
 * progress (percentage done, started and finished flags). It also carries work times, planned and
 * actual costs split into internal, external and additional parts, earned-value settings, and the
 * owning project's name, short name and id. The nested Element carries the element state as a
 * child view. Nothing here computes or checks a value, so consistency between fields such as
 * StartDate, EndDate and Duration depends on whoever fills the object.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

using System;
using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class ActivityReferenceExchangeViewData
	: ViewData
{
	/// <summary>
	/// A whole-number percentage; this class enforces no range on it.
	/// </summary>
	[DataMember]
	public Int64 PercentageDone
	{ get; set; }

	[DataMember]
	public ActivityRestrictionKind Restriction
	{ get; set; }

	[DataMember]
	public WorkloadUnit WorkloadUnit
	{ get; set; }

	[DataMember]
	public Boolean IsStarted
	{ get; set; }

	[DataMember]
	public Boolean IsFinished
	{ get; set; }

	[DataMember]
	public Double Costs
	{ get; set; }

	[DataMember]
	public Double PersonalCostsActual
	{ get; set; }

	[DataMember]
	public Int64 ActualWorkTime
	{ get; set; }

	[DataMember]
	public Int64 RemainingWorkTime
	{ get; set; }

	[DataMember]
	public ActivityCalculationMode CalculationMode
	{ get; set; }

	[DataMember]
	public DateTime StartDate
	{ get; set; }
	[DataMember]
	public DateTime EndDate
	{ get; set; }
	[DataMember]
	public TimeUnit DurationUnit
	{ get; set; }
	/// <summary>
	/// Read together with DurationUnit, since the number alone does not fix a length.
	/// </summary>
	[DataMember]
	public Int64 Duration
	{ get; set; }
	/// <summary>
	/// Nullable, so an absent restriction date serializes as null instead of DateTime.MinValue.
	/// </summary>
	[DataMember]
	public Nullable<DateTime> RestrictionDate
	{ get; set; }
	[DataMember]
	public Int64 Workload
	{ get; set; }
	[DataMember]
	public String Note
	{ get; set; }
	[DataMember]
	public String Identifier
	{ get; set; }
	[DataMember]
	public Int64 FixedPlannedWorkload
	{ get; set; }
	[DataMember]
	public EarnedValueActivityCalculationKind EarnedValueCalculationKind
	{ get; set; }
	/// <summary>
	/// The serialized data uses this member name, not the enum type name
	/// EarnedValueCalculationMode, so renaming the property changes the contract.
	/// </summary>
	[DataMember]
	public EarnedValueCalculationMode EarnedValueProgressCalculationKind
	{ get; set; }
	/// <summary>
	/// Guid.Empty until assigned.
	/// </summary>
	[DataMember]
	public Guid ExchangeRemoteActivityUuid
	{ get; set; }
	[DataMember]
	public String Name
	{ get; set; }
	[DataMember]
	public String ProjectShortName
	{ get; set; }
	[DataMember]
	public EntityId ProjectId
	{ get; set; }
	[DataMember]
	public Double InternalPersonalPlannedCumulatedCosts
	{ get; set; }
	[DataMember]
	public Double ExternalPersonalPlannedCumulatedCosts
	{ get; set; }
	[DataMember]
	public ActivitySchedulingKind SchedulingKind
	{ get; set; }
	[DataMember]
	public Double ExternalPersonalActualCosts
	{ get; set; }
	[DataMember]
	public String ProjectName
	{ get; set; }
	[DataMember]
	[ViewDataChildView]
	public ElementStateExchangeViewData Element
	{ get; set; }
	[DataMember]
	public Double ExternalPersonalPlannedCosts
	{ get; set; }
	[DataMember]
	public Double AdditionalPlannedCosts
	{ get; set; }
	[DataMember]
	public Double AdditionalPlannedCumulatedCosts
	{ get; set; }
	[DataMember]
	public Double AdditionalActualCosts
	{ get; set; }
	[DataMember]
	public Double AdditionalActualCumulatedCosts
	{ get; set; }
	[DataMember]
	public Double InternalPersonalActualCumulatedCosts
	{ get; set; }
	[DataMember]
	public Double ExternalPersonalActualCumulatedCosts
	{ get; set; }
	[DataMember]
	public Double CumulatedBudget
	{ get; set; }
}

/*
 * Carries one activity row of a project plan: identity, schedule, workload, progress, state,
 * stereotype, cost and budget figures, and flags for scheduling restrictions and the critical
 * path. Children come through a lazy collection of the same type, so a plan is a tree. Links to
 * other activities come through the predecessor and successor control-flow lists. Assigned
 * resources arrive as a child collection, and AdditionalValues and AdditionalChildRows carry data
 * outside the fixed members.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.RiaFramework.RiaViewData;
   using System;
   using System.Collections.Generic;
   using System.Runtime.Serialization;

   using ActivityViewDatas.Constants;

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class ActivityViewData : ViewData
   {
      [DataMember]
      public string Name { get; set; }

      [DataMember]
      public long Position { get; set; }

      /// <summary>
      /// StartDate and EndDate are separate from CalculatedStartDate and CalculatedEndDate further
      /// down. Nothing in this class keeps the two pairs equal.
      /// </summary>
      [DataMember]
      public DateTime StartDate { get; set; }

      [DataMember]
      public DateTime EndDate { get; set; }

      /// <summary>
      /// The duration is sent as a unit plus the tick count in DurationInTicks, and both members
      /// are needed to read it.
      /// </summary>
      [DataMember]
      public TimeUnit DurationUnit { get; set; }

      [DataMember]
      public long DurationInTicks { get; set; }

      [DataMember, LazyViewDataChildViewCollection]
      public LazyViewDataCollection<ActivityViewData> ChildActivities { get; set; }

      [DataMember]
      public ActivityRestrictionKind Restriction { get; set; }

      /// <summary>
      /// This unit sits beside the workload figures WorkloadInResourceTicks,
      /// FixedPlannedWorkloadInTicks and WorkloadFromRequirements.
      /// </summary>
      [DataMember]
      public WorkloadUnit WorkloadUnit { get; set; }

      /// <summary>
      /// It is nullable, so a Restriction kind can arrive without a date.
      /// </summary>
      [DataMember]
      public DateTime? RestrictionDate { get; set; }

      [DataMember]
      public long WorkloadInResourceTicks { get; set; }

      [DataMember]
      public bool IsStarted { get; set; }

      [DataMember]
      public bool IsFinished { get; set; }

      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<ActivityResourceViewData> ActivityResources { get; set; }

      [DataMember]
      public ActivityCalculationMode CalculationMode { get; set; }

      [DataMember]
      public Dictionary<string, object> AdditionalValues { get; set; }

      /// <summary>
      /// Items are typed as the base ViewData, so they can be any subtype. With
      /// DataContractSerializer, each concrete subtype must be a known type to deserialize.
      /// </summary>
      [DataMember, LazyViewDataChildViewCollection]
      public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

      [DataMember]
      public long PercentageDone { get; set; }

      [DataMember]
      public double InternalPersonalPlannedCosts { get; set; }

      [DataMember]
      public String StereoTypeName { get; set; }

      [DataMember]
      public String StereoTypeHierarchy { get; set; }

      /// <summary>
      /// Raw icon bytes for the current state, sent inline with every activity.
      /// </summary>
      [DataMember]
      public byte[] CurrentStateIcon { get; set; }

      [DataMember]
      public EntityId StereoTypeId { get; set; }

      /// <summary>
      /// Each incoming flow names only its SourceActivityId, while OutputControlFlows below names
      /// only TargetActivityId. The owning activity supplies the other end of each link.
      /// </summary>
      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<PredecessorViewData> InputControlFlows { get; set; }

      [DataMember]
      public String CurrentStateName { get; set; }

      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<SuccessorViewData> OutputControlFlows { get; set; }

      [DataMember]
      public EntityId CurrentStateId { get; set; }

      [DataMember]
      public Guid Uuid { get; set; }

      /// <summary>
      /// A single string, kept separate from the ActivityResources collection above.
      /// </summary>
      [DataMember]
      public String AssignedResources { get; set; }

      /// <summary>
      /// RestrictionNotPossible, HasViolatedStart and HasViolatedEnd are independent flags. The
      /// class does not tie them to Restriction or RestrictionDate.
      /// </summary>
      [DataMember]
      public bool RestrictionNotPossible { get; set; }

      [DataMember]
      public bool HasViolatedStart { get; set; }

      [DataMember]
      public bool HasViolatedEnd { get; set; }

      [DataMember]
      public long FixedPlannedWorkloadInTicks { get; set; }

      [DataMember]
      public ActivitySchedulingKind SchedulingKind { get; set; }

      [DataMember]
      public long WorkloadFromRequirements { get; set; }

      [DataMember]
      public DateTime CalculatedStartDate { get; set; }

      [DataMember]
      public DateTime CalculatedEndDate { get; set; }

      [DataMember]
      public string Identifier { get; set; }

      [DataMember]
      public ActivityKind ActivityKind { get; set; }

      [DataMember]
      public bool IsProgramActivity { get; set; }

      /// <summary>
      /// Nullable, so the absence of a color is distinct from any numeric value.
      /// StereoTypeCustomColor is nullable in the same way.
      /// </summary>
      [DataMember]
      public long? CustomColor { get; set; }

      [DataMember]
      public ActivityCalculationKind ActivityCalculationKind { get; set; }

      [DataMember]
      public long? StereoTypeCustomColor { get; set; }

      /// <summary>
      /// This per-activity flag, like FreeBuffer, sits alongside the plan-level ShowCriticalPath in
      /// ProjectPlanViewData.
      /// </summary>
      [DataMember]
      public bool IsCriticalPath { get; set; }

      [DataMember]
      public long FreeBuffer { get; set; }

      [DataMember]
      public DateTime TimeStamp { get; set; }

      /// <summary>
      /// Costs come in internal personal, external personal and additional groups, with planned,
      /// actual, cumulated and remaining variants. The source order here interleaves them.
      /// DataContractSerializer orders members alphabetically unless Order is set, so this order
      /// affects only readers.
      /// </summary>
      [DataMember]
      public double InternalPersonalActualCosts { get; set; }

      [DataMember]
      public double InternalPersonalPlannedCumulatedCosts { get; set; }

      [DataMember]
      public double ExternalPersonalPlannedCumulatedCosts { get; set; }

      [DataMember]
      public double ExternalPersonalActualCosts { get; set; }

      [DataMember]
      public double ExternalPersonalPlannedCosts { get; set; }

      [DataMember]
      public double AdditionalPlannedCosts { get; set; }

      [DataMember]
      public double AdditionalPlannedCumulatedCosts { get; set; }

      [DataMember]
      public double AdditionalActualCosts { get; set; }

      [DataMember]
      public double AdditionalActualCumulatedCosts { get; set; }

      [DataMember]
      public double InternalPersonalActualCumulatedCosts { get; set; }

      [DataMember]
      public double ExternalPersonalActualCumulatedCosts { get; set; }

      /// <summary>
      /// CumulatedBudget, DistributedBudget and FreeBudget are sent as three separate values, and
      /// no relation among them is computed here.
      /// </summary>
      [DataMember]
      public double CumulatedBudget { get; set; }

      [DataMember]
      public double DistributedBudget { get; set; }

      [DataMember]
      public double FreeBudget { get; set; }

      [DataMember]
      public double RemainingInternalPersonalPlannedCosts { get; set; }

      [DataMember]
      public double RemainingExternalPersonalPlannedCosts { get; set; }

      [DataMember]
      public double RemainingAdditionalPlannedCosts { get; set; }

      [DataMember]
      public double RemainingInternalPersonalCosts { get; set; }

      [DataMember]
      public double RemainingExternalPersonalCosts { get; set; }

      [DataMember]
      public double RemainingAdditionalPlannedCumulatedCosts { get; set; }

      [DataMember]
      public double AdditionalPlannedRemainingCosts { get; set; }

      [DataMember]
      public Guid TopMostCustomizedViewTypeUuid { get; set; }
   }
}

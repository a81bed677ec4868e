/*
 * The contract that an activity row in a Gantt or project plan view must meet. It combines
 * identity and state, scheduling values and units, planned, actual and remaining costs, budget
 * figures, and flags for progress, critical path and violations. Rows form a tree through
 * ChildActivities and SubElements, with lazy-loading flags, and point back to their
 * IProjectPlanView. Label properties come in groups named after GanttLabelTaskKind, and events
 * report changes to control flows, sub-elements and properties.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
   public interface IActivityView
   {
      /// <summary>
      /// A string-keyed indexer that can be read and written, alongside the typed properties.
      /// </summary>
      object this[String index] { get; set; }
      /// <summary>
      /// Exposes the implementing object as a ViewModel for framework calls that need the base
      /// type.
      /// </summary>
      ViewModel AsViewModel { get; }
      ViewModel ParentViewModel { get; }

      EntityId EntityId { get; }
      ViewModelState ViewModelState { get; }
      IEnumerable<EntityId> DevianceCommandContextEntityIds { get; }
      EntityId CurrentStateId { get; }
      byte[] CurrentStateIcon { get; }
      String CurrentStateName { get; }
      long Position { get; }
      TimeUnit DurationUnit { get; set; }
      WorkloadUnit WorkloadUnit { get; set; }
      long InstanceId { get; }
      /// <summary>
      /// Durations and workloads are stored as long tick counts, each with its own settable unit
      /// property.
      /// </summary>
      long DurationInTicks { get; set; }
      long FixedPlannedWorkloadInTicks { get; set; }
      long WorkloadFromRequirements { get; }
      long WorkloadInResourceTicks { get; set; }
      Double InternalPersonalPlannedCosts { get; }
      Double InternalPersonalPlannedCumulatedCosts { get; }
      Double RemainingInternalPersonalPlannedCosts { get; }
      Double InternalPersonalActualCosts { get; }
      Double InternalPersonalActualCumulatedCosts { get; }
      Double RemainingInternalPersonalCosts { get; }
      Double ExternalPersonalPlannedCosts { get; }
      Double ExternalPersonalPlannedCumulatedCosts { get; }
      Double RemainingExternalPersonalPlannedCosts { get; }
      Double ExternalPersonalActualCosts { get; }
      Double ExternalPersonalActualCumulatedCosts { get; }
      Double RemainingExternalPersonalCosts { get; }
      Double AdditionalPlannedCosts { get; }
      Double AdditionalPlannedCumulatedCosts { get; }
      Double AdditionalActualCosts { get; }
      Double AdditionalActualCumulatedCosts { get; }
      Double RemainingAdditionalPlannedCosts { get; }
      Double CumulatedBudget { get; }
      Double DistributedBudget { get; }
      Double FreeBudget { get; }
      long FreeBuffer { get; }
      long PercentageDone { get; set; }
      /// <summary>
      /// Both colors are nullable, so an element or its stereotype may have no custom color.
      /// </summary>
      Int64? CustomColor { get; }
      Int64? StereoTypeCustomColor { get; }
      String Name { get; set; }
      String StereoTypeName { get; }
      String StereoTypeHierarchy { get; }
      /// <summary>
      /// The start, end and restriction dates are nullable and settable, while the calculated start
      /// and end are always DateTime values and can only be read.
      /// </summary>
      DateTime? StartDate { get; set; }
      DateTime? EndDate { get; set; }
      DateTime? BaselineStartDate { get; }
      DateTime? BaselineEndDate { get; }
      DateTime CalculatedStartDate { get; }
      DateTime CalculatedEndDate { get; }
      DateTime? RestrictionDate { get; set; }
      bool IsExpanded { get; set; }
      bool IsStarted { get; }
      bool IsFinished { get; }
      bool IsCriticalPath { get; }
      bool IsProgramActivity { get; }
      bool IsMilestone { get; }
      bool IsDurationVisible { get; }
      bool RestrictionNotPossible { get; }
      bool HasViolatedStart { get; }
      bool HasViolatedEnd { get; }
      bool HasWriteAccessKind { get; }
      /// <summary>
      /// This pair of flags separates having lazily loaded children from whether they have been
      /// loaded yet.
      /// </summary>
      bool HasLazyLoadedChildren { get; }
      bool AreLazyChildrenLoaded { get; }
      Guid Uuid { get; }
      /// <summary>
      /// Typed as IActivityView, so the row hierarchy can be walked through this interface alone.
      /// </summary>
      IEnumerable<IActivityView> ChildActivities { get; }
      /// <summary>
      /// An ObservableCompositeList, matching IProjectPlanView.SubElements, so a plan and its rows
      /// expose children in the same form.
      /// </summary>
      ObservableCompositeList SubElements { get; }
      IEnumerable<PredecessorViewModel> InputControlFlows { get; }
      IEnumerable<SuccessorViewModel> OutputControlFlows { get; }

      ActivitySchedulingKind SchedulingKind { get; set; }
      ActivityCalculationMode CalculationMode { get; set; }
      ActivityRestrictionKind Restriction { get; set; }

      /// <summary>
      /// A method rather than a property; it returns the settings object that the label properties
      /// below relate to.
      /// </summary>
      GanttActivityLabelSettings GetActivityLabelSettings();
      Object FixedSummaryTaskLeftLabel { get; }
      Object FixedSummaryTaskCenterLabel { get; }
      Object FixedSummaryTaskRightLabel { get; }
      Object SummaryTaskLeftLabel { get; }
      Object SummaryTaskCenterLabel { get; }
      Object SummaryTaskRightLabel { get; }
      Object FixedTaskLeftLabel { get; }
      Object FixedTaskCenterLabel { get; }
      Object FixedTaskRightLabel { get; }
      Object StandardTaskLeftLabel { get; }
      Object StandardTaskCenterLabel { get; }
      Object StandardTaskRightLabel { get; }
      Object ReferencedTaskLeftLabel { get; }
      Object ReferencedTaskCenterLabel { get; }
      Object ReferencedTaskRightLabel { get; }
      /// <summary>
      /// The milestone groups have only left and right labels, whereas the other five kinds also
      /// have a center label.
      /// </summary>
      Object MilestoneTaskLeftLabel { get; }
      Object MilestoneTaskRightLabel { get; }
      Object ReferencedMilestoneTaskLeftLabel { get; }
      Object ReferencedMilestoneTaskRightLabel { get; }

      Boolean IsCalculatedDurationOutOfBounds { get; }
      IProjectPlanView ProjectPlanView { get; }

      bool HasInlineCreateActivityRow { get; }

      bool CanChangeStereoType { get; }
      bool CanHaveInlineActivityButton { get; }

      /// <summary>
      /// Besides the general PropertyChanged event, separate events signal changes to the input
      /// control-flow collection and the sub-element collection.
      /// </summary>
      event EventHandler<EventArgs> InputControlCollectionChanged;
      event EventHandler<EventArgs> SubElementsCollectionChanged;
      event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// Settable, so the view can attach or replace the row's inline create-activity model.
      /// </summary>
      CreateActivityViewModel CreateActivityViewModel { get; set; }
   }
}

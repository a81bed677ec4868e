namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services {
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    
    
    /// <summary>
    /// Activity surface shared by Gantt and plan views. The dates are nullable here so callers can
    /// pass null to leave a date unchanged.
    /// </summary>
    public interface IActivityView : IViewModel, IViewModelBase {
      
        /// <summary>
        /// IsExpanded is not part of the ActivityViewData. 
        /// It is used by nested gantt charts so they match the expanded state of their parent gantt chart. 
        /// </summary>
        bool IsExpanded {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the StartDate.
        /// </summary>
		DateTime? StartDate {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the EndDate.
        /// </summary>
		DateTime? EndDate {
            get;
            set;
        }
        
        /// <summary>
        /// Represents the list of all direct child activities that are assigned to this ActivityViewModel.
        /// </summary>
        IEnumerable<IActivityView> ChildActivities {
            get;
        }
        
        /// <summary>
        /// Gets or sets the CalculationMode.
        /// </summary>
        ActivityCalculationMode CalculationMode {
            get;
            set;
        }

        /// <summary>
        /// Derived from the stereotype hierarchy and read-only.
        /// </summary>
        bool IsMilestone
        {
            get;
        }


        /// <summary>
        /// Gets or sets the DurationUnit.
        /// </summary>
        TimeUnit DurationUnit {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the DurationInTicks.
        /// </summary>
        long DurationInTicks {
            get;
            set;
        }

        /// <summary>
        /// The implementation always returns true.
        /// </summary>
        bool IsDurationVisible
        {
            get;
        }

        /// <summary>
        /// Gets a read-only version of current "input" control flows
        /// </summary>
        IEnumerable<PredecessorViewModel> InputControlFlows {
            get;
        }

        /// <summary>
        /// Gets a read-only version of current "output" control flows
        /// </summary>
        IEnumerable<SuccessorViewModel> OutputControlFlows {
            get;
        }
        
        /// <summary>
        /// Gets or sets the Restriction.
        /// </summary>
		ActivityRestrictionKind Restriction {
            get;
            set;
        }

        /// <summary>
        /// Set from view data and returned by CopyToViewData.
        /// </summary>
        bool RestrictionNotPossible
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the WorkloadUnit.
        /// </summary>
        WorkloadUnit WorkloadUnit {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the RestrictionDate.
        /// </summary>
        DateTime? RestrictionDate {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the WorkloadInResourceTicks.
        /// </summary>
        long WorkloadInResourceTicks {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the IsStarted.
        /// </summary>
        bool IsStarted {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the IsFinished.
        /// </summary>
        bool IsFinished {
            get;
            set;
        }

        /// <summary>
        /// A change to this, or to HasViolatedEnd, re-evaluates the out-of-bounds check in the
        /// implementation.
        /// </summary>
        bool HasViolatedStart
        {
            get;
            set;
        }

        bool HasViolatedEnd
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets the EntityId. (read only)
        /// </summary>
        /// <value>
        /// EntityId represents the unique identifier for the ViewModel.
        /// </value>
        EntityId EntityId {
            get;
        }
        
        /// <summary>
        /// Gets the InstanceId.
        /// </summary>
        long InstanceId {
            get;
        }
        
        /// <summary>
        /// Gets the ViewModelState in the lifetime of the current ViewModel.
        /// </summary>
        /// <value>
        /// Represents the current ViewModelState of the ViewModel.
        /// </value>
        Ixtevo.RiaFramework.RiaViewModel.ViewModelState ViewModelState {
            get;
        }
        
        /// <summary>
        /// This property holds a Dictionary&lt;string, object> with a dynamically added value. 
        /// </summary>
        System.Collections.Generic.Dictionary<string, object> AdditionalValues {
            get;
        }
        
        /// <summary>
        /// Dynamic values take precedence over typed properties when read. Unknown names are stored
        /// as dynamic values when written.
        /// </summary>
        object this[string index] {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the PercentageDone.
        /// </summary>
        long PercentageDone {
            get;
            set;
        }

        /// <summary>
        /// Gets the InternalPersonalPlannedCosts.
        /// </summary>
        double InternalPersonalPlannedCosts { get; }

        /// <summary>
        /// Gets or sets the StereoTypeId.
        /// </summary>
        EntityId StereoTypeId {
            // Equality ignores the version. A set to an equal id still raises Item[].
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the StereoTypeHierarchy.
        /// </summary>
        string StereoTypeHierarchy {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the CurrentStateIcon.
        /// </summary>
        byte[] CurrentStateIcon {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the CurrentStateName.
        /// </summary>
        string CurrentStateName {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the CurrentStateId.
        /// </summary>
        EntityId CurrentStateId {
            // Follows the same version-insensitive rule as StereoTypeId.
            get;
            set;
        }

        /// <summary>
        /// Represents the workload of the activity in ticks if the activity scheduling kind is not automatic.
        /// </summary>
        long FixedPlannedWorkloadInTicks
        {
            get;
            set;
        }
        
        /// <summary>
        /// Defines if the activity is automatic or fixed scheduled.
        /// </summary>
        ActivitySchedulingKind SchedulingKind
        {
            get;
            set;
        }

        /// <summary>
        /// False only for an automatic activity that has children.
        /// </summary>
        bool IsLeafOrNotAutomaticScheduled
        {
            get;
        }

        long WorkloadFromRequirements
        {
            get;
            set;
        }

        /// <summary>
        /// When scheduling is not automatic and the value is set, it serves as the baseline start.
        /// It also stands in for the children's span while lazy children are not loaded.
        /// </summary>
        DateTime CalculatedStartDate
        {
            get;
            set;
        }
        
        DateTime CalculatedEndDate
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only here, set only from view data.
        /// </summary>
        string Identifier
        {
            get;
        }

        ActivityKind ActivityKind
        {
            get;
            set;
        }

        bool IsProgramActivity
        {
            get;
            set;
        }

        Guid TopMostCustomizedViewTypeUuid
        {
            get;
            set;
        }

        /// <summary>
        /// Records which edit should drive the next calculation. It is reset to None after each
        /// copy from view data.
        /// </summary>
        ActivityCalculationKind ActivityCalculationKind
        {
            get;
            set;
        }

        System.Nullable<long> CustomColor
        {
            get;
        }

        System.Nullable<long> StereoTypeCustomColor
        {
            get;
            set;
        }

        /// <summary>
        /// Cached composite of the child activities.
        /// </summary>
        ObservableCompositeList SubElements
        {
            get;
        }

        bool IsCriticalPath
        {
            get;
            set;
        }

        long FreeBuffer
        {
            get;
            set;
        }

        double InternalPersonalActualCosts
        {
            get;
        }

        double InternalPersonalPlannedCumulatedCosts
        {
            get;
        }

        double ExternalPersonalPlannedCumulatedCosts
        {
            get;
        }

        double ExternalPersonalActualCosts
        {
            get;
        }

        double ExternalPersonalPlannedCosts
        {
            get;
        }

        double AdditionalPlannedCosts
        {
            get;
        }

        double AdditionalPlannedCumulatedCosts
        {
            get;
        }

        double AdditionalActualCosts
        {
            get;
        }

        double AdditionalActualCumulatedCosts
        {
            get;
        }

        double InternalPersonalActualCumulatedCosts
        {
            get;
        }

        double ExternalPersonalActualCumulatedCosts
        {
            get;
        }

        double CumulatedBudget
        {
            get;
        }
        
        double DistributedBudget
        {
            get;
            set;
        }

        double FreeBudget
        {
            get;
            set;
        }

        double RemainingInternalPersonalPlannedCosts
        {
            get;
            set;
        }

        double RemainingExternalPersonalPlannedCosts
        {
            get;
            set;
        }

        double RemainingAdditionalPlannedCosts
        {
            get;
            set;
        }

        double RemainingInternalPersonalCosts
        {
            get;
            set;
        }

        double RemainingExternalPersonalCosts
        {
            get;
            set;
        }

        double RemainingAdditionalPlannedCumulatedCosts
        {
            get;
            set;
        }

        System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityResourceViewModel> ActivityResources
        {
            get;
        }

        bool HasLazyLoadedChildren
        {
            get;
        }

        /// <summary>
        /// While false, the out-of-bounds check uses the calculated dates instead of the children.
        /// </summary>
        bool AreLazyChildrenLoaded
        {
            get;
        }

        /// <summary>
        /// This is the view model for the model internal creation activity view.
        /// It is a optional view, which is available only for activities with available stereotypes that can be used for creation of internal activities.
        /// </summary>
        Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.CreateActivityViewModel CreateActivityViewModel
        {
            get;
        }



        double AdditionalPlannedRemainingCosts
        {
            get;
            set;
        }

        /// <summary>
        /// Represents the parent viewmodel instance of the ViewModel.
        /// </summary>
        Ixtevo.RiaFramework.RiaViewModel.ViewModel ParentViewModel {
            get;
        }

        /// <summary>
        /// Returns the child activities and the additional child rows that are shown in the tree.
        /// </summary>
        System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetTreeChildren();
    }
}

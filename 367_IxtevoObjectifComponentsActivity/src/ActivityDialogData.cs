using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Data for activity dialog
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityDialogData : ViewData
    {
        #region Properties

        /// <summary>
        /// Name of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public string Name { get; set; }

        /// <summary>
        /// The percentage done
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 PercentageDone { get; set; }
		
        /// <summary>
        /// Restriction kind of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public ActivityRestrictionKind Restriction { get; set; }

        /// <summary>
        /// Workload-unit of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public WorkloadUnit WorkloadUnit
        {
            // Auto-implemented accessors. The DataContract serializer needs a public setter to
            // fill this member on deserialization.
            get;
            set;
        }

        /// <summary>
        /// The is started
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IsStarted { get; set; }

        /// <summary>
        /// Value indicates whether the activity is finished or not.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IsFinished { get; set; }

        /// <summary>
        /// Actual work time
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 ActualWorkTime { get; set; }
		
        /// <summary>
        /// Remaining work time
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 RemainingWorkTime { get; set; }

        /// <summary>
        /// Scheduling mode of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public ActivityCalculationMode CalculationMode
		{
			// The dialog also carries ProjectDefaultActivityCalculationMode, so the client can
			// compare this value with the project default.
			get;
			set;
		}

        /// <summary>
        /// Start-date of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public DateTime StartDate { get; set; }

        /// <summary>
        /// End-date of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public DateTime EndDate { get; set; }

        /// <summary>
        /// Duration unit of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public TimeUnit DurationUnit{ get; set; }
        
        /// <summary>
        /// Duration of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public Int64 Duration { get; set; }

        /// <summary>
        /// Restriction-date of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Nullable<DateTime> RestrictionDate { get; set; }

        /// <summary>
        /// Workload of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public Int64 Workload { get; set; }

        /// <summary>
        /// Specifies the resulting activity kind.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public ActivityCalculationKind ActivityCalculationKind
		{
			// The resulting kind is stored next to CalculationMode and SchedulingKind. Whoever
			// fills the dialog must keep the three consistent with each other.
			get;
			set;
		}

        /// <summary>
        /// The project's default activity calculation mode
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ActivityCalculationMode ProjectDefaultActivityCalculationMode
        {
            // The project default is sent with the activity so the dialog can show or fall back to
            // it without another request.
            get;
            set;
        }

        /// <summary>
        /// The project's default working time (hours per day)
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 ProjectDefaultWorkingTimePerDay
        {
            // Workload and duration values are whole numbers (Int64). This per-day figure lets
            // them be converted between days and hours.
            get;
            set;
        }

        /// <summary>
        /// The project this activity belongs to
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public EntityId ProjectId
        {
            // Identifies the owning project for follow-up requests made from the dialog.
            get;
            set;
        }

        /// <summary>
        /// Ports of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]		
        public ViewDataCollection<ActivityDialogActivityPortViewData> ActivityPorts { get; set; }

        /// <summary>
        /// Abstract element-state information.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildView]		
        public ElementStateViewData Element { get; set; }

        /// <summary>
        /// Boolean value indicated whether the activity can be scheduled or not.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool CanBeScheduled
        {
            // A flag computed on the server. Changing it on the client does not by itself make the
            // activity schedulable.
            get;
            set;
        }

        /// <summary>
        /// Extension/additional nodes.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }


        /// <summary>
        /// Realize requirement relationships of the children activities
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityRealizeReqRshipViewData> ChildActivityRealizeReqRships { get; set; }

        /// <summary>
        /// Indicates whether the activity is embedded by another activity or not.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IsCompositeActivity
        {
            // Both this flag and IsMilestone travel as separate booleans. The client uses them to
            // decide which parts of the dialog apply.
            get;
            set;
        }

        /// <summary>
        /// Indicates whether the activity is a milestone or not.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool IsMilestone
        {
            // A milestone normally has no duration, so Duration and Workload are expected to be
            // zero when this is true.
            get;
            set;
        }

		/// <summary>
        /// Incoming control-flow relationships
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityDialogInputControlFlowViewData> InputControlFlows { get; set; }

        /// <summary>
        /// Gets or sets the output control flows.
        /// </summary>
        /// <value>
        /// The output control flows.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityDialogOutputControlFlowViewData> OutputControlFlows { get; set; }

        /// <summary>
        /// Note of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public string Note { get; set; }

        /// <summary>
        /// The tab position(hashtag separated per tab) 
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Activity's position in the activity table.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public Int64 Position { get; set; }	

        /// <summary>
        /// Identifier of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
		public string Identifier { get; set; }
		
        /// <summary>
        /// Total planned workload.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 FixedPlannedWorkload { get; set; }

        /// <summary>
        /// Scheduling kind of the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ActivitySchedulingKind SchedulingKind
        {
            // Set together with ProjectDefaultActivitySchedulingKind, so the dialog can tell an
            // explicit value apart from the project default.
            get;
            set;
        }
		
        /// <summary>
        /// Ticks of a working day
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 TicksPerDay
        {
            // Scale for converting tick-based durations into working days. For example, with 8
            // working hours this is 8 × 36,000,000,000 = 288,000,000,000 ticks. Zero would make
            // any such division fail.
            get;
            set;
        }

        /// <summary>
        /// Workload derived from the requirements.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 WorkloadFromRequirements { get; set; }
        /// <summary>
        /// The project's default activity scheduling kind
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ActivitySchedulingKind ProjectDefaultActivitySchedulingKind
        {
            // The project-level fallback for SchedulingKind.
            get;
            set;
        }

        /// <summary>
        /// Specifies the used mode for the earned value calculation applied to the activity.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public EarnedValueActivityCalculationKind EarnedValueCalculationKind
        {
            // Compare AdjustEarnedValueCalculationKindOfChildren and
            // EarnedValueProgressCalculationKind: the progress kind applies only when this
            // calculation kind is 'Indirectly'.
            get;
            set;
        }

        /// <summary>
        /// The children EV calc kind will be all changed to indirectly with this
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool AdjustEarnedValueCalculationKindOfChildren
        {
            // A one-shot request sent with a save. When true, the server switches the calculation
            // kind of all child activities as well as this one.
            get;
            set;
        }

        /// <summary>
        /// Specifies the used mode for the progress calculation of the activity when the earned value activity calculation kind is set to 'Indirectly'.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public EarnedValueCalculationMode EarnedValueProgressCalculationKind
        {
            // Ignored unless EarnedValueCalculationKind is 'Indirectly'.
            get;
            set;
        }

        /// <summary>
        /// Contains all ActivityBacklogs of this activity
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityBacklogViewData> ActivityBacklogs
        {
            // A child collection, so it is serialized as part of the dialog graph and not as a
            // lazy extension.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the element variation configuration view.
        /// </summary>
        /// <value>
        /// The element variation configuration view.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildView]
        public ElementVariationConfigurationViewData ElementVariationConfigurationView { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is public.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is public; otherwise, <c>false</c>.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public bool IsPublic { get; set; }

        /// <summary>
        /// Gets or sets the kind of the activity.
        /// </summary>
        /// <value>
        /// The kind of the activity.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public ActivityKind ActivityKind { get; set; }

        /// <summary>
        /// The project name of the referenced activity even with an empty generic activity reference
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string ProjectNameOfReferencedActivity
        {
            // Filled even when the generic activity reference is empty, so the client must not
            // infer a reference from a non-null name.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the custom color of the activity.
        /// </summary>
        /// <value>
        /// The custom color, or <c>null</c> if none is selected.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public long? CustomColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the sub-activity should adopt the color of super activity.
        /// </summary>
        /// <value>
        /// <c>True</c> if sub-activity is adopt the color; otherwise, <c>false</c>.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public bool SetCustomColorForChildren { get; set; }

        /// <summary>
        /// Gets or seta a value indicating the stereotype initial color.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public long? StereoTypeCustomColor { get; set; }

        /// <summary>
        /// The project currency unit
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string ProjectCurrencyUnit
        {
            // A display unit for the cost amounts in ActivityCosts, Budgets and the personal cost
            // sums. The amounts themselves are plain doubles with no currency attached.
            get;
            set;
        }

        /// <summary>
        /// All activity cost entries
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityCostViewData> ActivityCosts { get; set; }

        /// <summary>
        /// Budgets of the activity, serialized as a child collection with the dialog.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ActivityBudgetViewData> Budgets { get; set; }

        /// <summary>
        /// The cost categories available to the cost and budget entries of this dialog.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CostCategoryViewData> CostCategories { get; set; }


        /// <summary>
        /// Gets or sets the sum of all planned costs for internal persons
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double InternalPersonalPlannedCalculatedCosts { get; set; }

        /// <summary>
        /// Gets or sets the sum of all planned costs for external persons
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double ExternalPersonalPlannedCalculatedCosts { get; set; }

        /// <summary>
        /// Gets or sets the activity dialog activity resource view
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildView]
        public ActivityDialogActivityResourcesViewData ActivityDialogActivityResourcesView { get; set; }

        /// <summary>
        /// The sum of actual cumulated costs for internal persons
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double InternalPersonalActualCumulatedCosts
        {
            // Together with ExternalPersonalActualCumulatedCosts this splits the actual personal
            // costs, so their sum is the total actual personal cost.
            get;
            set;
        }


        /// <summary>
        /// Gets or sets the way how the progress of a parent activity is calculated.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ParentActivityProgressCalculationKind ProjectParentActivityProgressCalculation { get; set; }

        /// <summary>
        /// Dialog layout settings, sent as a child view together with TabPositionSettings.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings
        {
            // Auto-implemented accessors that the serializer populates.
            get; set;
        }

        /// <summary>
        /// The sum of actual cumulated costs for external persons
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double ExternalPersonalActualCumulatedCosts
        {
            // The external counterpart of InternalPersonalActualCumulatedCosts.
            get;
            set;
        }

        #endregion
    }
}

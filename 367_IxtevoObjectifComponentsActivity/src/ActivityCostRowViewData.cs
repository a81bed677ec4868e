using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityCostRowViewData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        /// <value>
        /// The Name
        /// </value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Timestamp of the last modification  of this entity
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets/sets StereoTypeName
        /// </summary>
        /// <value>
        /// The StereoType Name
        /// </value>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets/sets StereoTypeId
        /// </summary>
        /// <value>
        /// The StereoType Id
        /// </value>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// CurrentStateIcon
        /// </summary>
        /// <value>
        /// The CurrentStateIcon
        /// </value>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// Gets/sets CurrentState
        /// </summary>
        /// <value>
        /// The CurrentState id
        /// </value>
        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// Gets ChildActivities
        /// </summary>
        /// <value>
        /// The child activities
        /// </value>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ActivityCostRowViewData> ChildActivities { get; set; }

        /// <summary>
        /// Gets or sets the time scale unit property
        /// </summary>
        [DataMember]
        public TimeScaleUnit TimeScaleUnit { get; set; }

        /// <summary>
        /// Interval start date
        /// </summary>
        [DataMember]
        public DateTime IntervalStartDate { get; set; }

        /// <summary>
        /// Interval end date
        /// </summary>
        [DataMember]
        public DateTime IntervalEndDate { get; set; }

        /// <summary>
        /// Dictionary with column entries containing scaled planned budgets for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledPlannedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledPlannedBudgetData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing scaled distributed budgets for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledDistributedBudget".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledDistributedBudgetData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing scaled free budgets for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledFreeBudget".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledFreeBudgetData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the planned internal personal costs for the activity
        /// Must be written into ProjectCostingServices when updating the budget
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledInternalPersonalPlannedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledInternalPersonalPlannedCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the cumulated planned internal personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledInternalPersonalPlannedCumulatedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledInternalPersonalPlannedCumulatedCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the remaining planned internal personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledInternalPersonalPlannedRemainingCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledInternalPersonalPlannedRemainingCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the actual internal personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledInternalPersonalActualCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledInternalPersonalActualCostData { get; set; }

        /// <summary>
        /// Gets or sets the part of the stereotypehierarchy of the activity view data
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the cumulated actual internal personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledInternalPersonalActualCumulatedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledInternalPersonalActualCumulatedCostData { get; set; }

        /// <summary>
        /// Gets or sets the position in the activity list
        /// </summary>
        [DataMember]
        public long Position { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the remaining internal personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledInternalPersonalRemainingCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledInternalPersonalRemainingCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the planned external personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledExternalPersonalPlannedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledExternalPersonalPlannedCostData { get; set; }

        /// <summary>
        /// Gets or sets the activity kind property
        /// </summary>
        [DataMember]
        public ActivityKind ActivityKind { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the cumulated planned external personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledExternalPersonalPlannedCumulatedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledExternalPersonalPlannedCumulatedCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the remaining planned external personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledExternalPersonalPlannedRemainingCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledExternalPersonalPlannedRemainingCostData { get; set; }

        /// <summary>
        /// Gets or sets CurrentStateName
        /// </summary>
        /// <value>
        /// The CurrentState name
        /// </value>
        [DataMember]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the actual external personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledExternalPersonalActualCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledExternalPersonalActualCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the cumulated actual external personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledExternalPersonalActualCumulatedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledExternalPersonalActualCumulatedCostData { get; set; }

        /// <summary>
        /// Additional values for the serverside calculation / agenda API
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        /// <summary>
        /// Gets or sets planned start date of the activity
        /// </summary>
        /// <value>
        /// The planned start date
        /// </value>
        [DataMember]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets child view data rows containing the summary rows of the personal cost types
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the remaining external personal costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledExternalPersonalRemainingCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledExternalPersonalRemainingCostData { get; set; }

        /// <summary>
        /// Gets or sets the scheduling kind property
        /// </summary>
        [DataMember]
        public ActivitySchedulingKind SchedulingKind { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the scaled additional planned costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledAdditionalPlannedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledAdditionalPlannedCostData { get; set; }

        /// <summary>
        /// Gets or sets planned end date of the activity
        /// </summary>
        /// <value>
        /// The planned end date
        /// </value>
        [DataMember]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the cumulated scaled additional planned costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledAdditionalPlannedCumulatedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledAdditionalPlannedCumulatedCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the scaled additional actual costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledAdditionalActualCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledAdditionalActualCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the cumulated scaled additional actual costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledAdditionalActualCumulatedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledAdditionalActualCumulatedCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the scaled remaining planned additional costs
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledAdditionalPlannedRemainingCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the cumulated scaled additional remaining costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledAdditionalCumulatedRemainingCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledAdditionalCumulatedRemainingCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the scaled additional remaining costs for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledAdditionalRemainingCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledAdditionalRemainingCostData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the exact scaled planned budget for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledPlannedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledExactPlannedBudgetData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the exact scaled planned budget for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledPlannedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledExactDistributedBudgetData { get; set; }

        /// <summary>
        /// Dictionary with column entries containing the exact scaled planned budget for the activity
        /// Reference format: "ActivityCostRow_ScaledCostData.{0}_ScaledPlannedCost".FormatWithInvariantCulture( column index )
        /// </summary>
        [DataMember]
        public Dictionary<string, double> ScaledExactFreeBudgetData { get; set; }

        /// <summary>
        /// Get/sets Messages
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ResultViewData> Messages { get; set; }

        #endregion
    }
}

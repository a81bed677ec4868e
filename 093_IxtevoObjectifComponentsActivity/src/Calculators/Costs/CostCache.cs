/*
 * Holds intermediate results during cost calculation: an outer map from activity id to an
 * ActivityCostCache, whose per-day dictionaries are keyed by DateTime. Both classes only hold
 * fields, and none has an initializer, so every dictionary is null until a caller assigns it.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators.Costs
{
    /// <summary>
    /// In this class calculated values while costs calculation are storing
    /// ActivityCosts contains calculated values for activity by activity ids
    /// </summary>
    public class CostCache
    {
        /// <summary>
        /// Keys use the default string comparer, which is ordinal and case-sensitive; adding an
        /// existing id with Add throws.
        /// </summary>
        public Dictionary<string, ActivityCostCache> ActivityCosts;
    }
    /// <summary>
    /// In this class calculated values for a single activity will be stored
    /// </summary>
    public class ActivityCostCache
    {
        /// <summary>
        /// Availability is stored as a long per day, while every budget and cost map below holds
        /// double values.
        /// </summary>
        public Dictionary<DateTime, long> ProjectAvailabilityPerDay;

        /// <summary>
        /// DateTime keys match by exact ticks, so a key with a time of day differs from the
        /// midnight key for that date.
        /// </summary>
        public Dictionary<DateTime, double> BudgetPerDay;
        public Dictionary<DateTime, double> DistributedBudgetPerDay;
        public Dictionary<DateTime, double> ExactBudgetPerDay;
        public Dictionary<DateTime, double> ExactDistributedBudgetPerDay;

        public Dictionary<DateTime, double> InternalPlannedCostsPerDay;
        /// <summary>
        /// Per-day and cumulated maps are separate dictionaries; writing one does not update its
        /// partner.
        /// </summary>
        public Dictionary<DateTime, double> InternalPlannedCumulatedCostsPerDay;
        public Dictionary<DateTime, double> ExternalPlannedCostsPerDay;
        public Dictionary<DateTime, double> ExternalPlannedCumulatedCostsPerDay;
        public bool CalcPersonalPlannedRemaining;

        public Dictionary<DateTime, double> InternalActualCostsPerDay;
        public Dictionary<DateTime, double> InternalActualCumulatedCostsPerDay;
        public Dictionary<DateTime, double> ExternalActualCostsPerDay;
        public Dictionary<DateTime, double> ExternalActualCumulatedCostsPerDay;

        public Dictionary<DateTime, double> AdditionalPlannedCostsPerDay;
        public Dictionary<DateTime, double> AdditionalPlannedCumulatedCostsPerDay;
        public Dictionary<DateTime, double> AdditionalActualCostsPerDay;
        public Dictionary<DateTime, double> AdditionalActualCumulatedCostsPerDay;
        public bool CalcAdditionalPlannedRemaining;
    }
}

/*
 * Lists the detailed data kinds a chart or KPI configuration can carry, numbered 0 to 24 without
 * gaps and grouped into cost, remaining-cost and earned-value blocks.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums
{
    public enum DashBoardItemDetailedType
    {
        /// <summary>
        /// This is zero, so a configuration whose DetailedType is never set holds Undefined.
        /// </summary>
        Undefined = 0,
        CumulatedBudget = 1,
        DistributedBudget = 2,
        FreeBudget = 3,
        InternalPersonalPlannedCosts = 4,
        InternalPersonalPlannedCumulatedCosts = 5,
        InternalPersonalActualCosts = 6,
        InternalPersonalActualCumulatedCosts = 7,
        ExternalPersonalPlannedCosts = 8,
        ExternalPersonalPlannedCumulatedCosts = 9,
        ExternalPersonalActualCosts = 10,
        ExternalPersonalActualCumulatedCosts = 11,
        AdditionalPlannedCosts = 12,
        AdditionalPlannedCumulatedCosts = 13,
        AdditionalActualCosts = 14,
        AdditionalActualCumulatedCosts = 15,

        /// <summary>
        /// Explicit numbers keep each member's value fixed even if members are reordered or
        /// inserted.
        /// </summary>
        RemainingInternalPersonalCosts = 16,
        RemainingInternalPersonalPlannedCosts = 17,
        RemainingExternalPersonalCosts = 18,
        RemainingExternalPersonalPlannedCosts = 19,
        RemainingAdditionalCosts = 20,
        RemainingAdditionalPlannedCosts = 21,
        RemainingAdditionalPlannedCumulatedCosts = 22,

        /// <summary>
        /// The parts after the underscore belong to the member names that XmlSerializer writes.
        /// </summary>
        EarnedValueKind_Workload = 23,
        EarnedValueKind_Costs = 24
    }
}

/*
 * Checks a stakeholder interest weight against the same inclusive range, reporting failure through
 * the return value and an out error string.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Validation
{
    public static class StakeholderReqInterestRshipValidator
    {
        private static readonly string WeightValidationError = "ValidationError_Weight";

        public static readonly long WeightMinValue = 0;

        public static readonly long WeightMaxValue = Int64.MaxValue;

        public static readonly double WeightMinValueDouble = WeightMinValue;

        /// <summary>
        /// Converting Int64.MaxValue to double rounds it up to 2^63, so this bound is slightly
        /// above the long one.
        /// </summary>
        public static readonly double WeightMaxValueDouble = WeightMaxValue;

        public static bool ValidateWeight(long weightToCheck, out string error)
        {
            error = null;
            if (weightToCheck >= WeightMinValue && weightToCheck <= WeightMaxValue)
            {
                return true;
            }

            // The error receives whatever LocalizationService.Localize returns for the key, and is
            // null on success.
            error = LocalizationService.Localize(WeightValidationError);
            return false;
        }
    }
}

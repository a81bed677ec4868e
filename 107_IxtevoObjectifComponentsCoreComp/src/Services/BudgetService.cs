/*
 * Checks and prepares a set of budget view models whose validity ranges are nullable dates. The
 * overlap and range checks store their results in each budget's flags as well as returning them,
 * so every budget in the sequence is visited and updated. A missing start or end counts as
 * open-ended when testing overlap, and as the context's start or end when testing a single range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class BudgetService
    {
        /// <summary>
        /// Prüft ob Zeiträume sich überschneiden.
        /// Wird ausschlißlich vom UI aufgerufen und setzt entsprechende Eigenschaften der Budgets. 
        /// Die Eigenschaften dienen zur Anzeige einer entsprechenden Fehlermeldung durch ein Binding.
        /// </summary>
        /// <param name="budgets"></param>
        /// <returns></returns>
        public static bool AreBudgetIntervalsOverlapping(IEnumerable<IBudgetViewModel> budgets)
        {
            bool foundOverlaps = false;

            foreach(IBudgetViewModel budgetToCheck in budgets)
            {
                // Compares against every other instance by reference, so a budget never overlaps
                // itself, but two distinct budgets with equal ranges do.
                var overlapping = budgets.Any(budget => budget != budgetToCheck && AreTimeRangesOverlapping(budgetToCheck, budget));

                // Accumulates instead of returning early so that every budget's HasIntervalOverlap
                // flag is refreshed.
                foundOverlaps |= overlapping;
                budgetToCheck.HasIntervalOverlap = overlapping;
            }

            return foundOverlaps;
        }

        private static bool AreTimeRangesOverlapping(IBudgetViewModel budget1, IBudgetViewModel budget2)
        {
            // Inclusive day-level test: 1–10 Mar and 10–20 Mar overlap because both contain the
            // 10th, while 1–10 Mar and 11–20 Mar do not. A null bound stretches to the minimum or
            // maximum date.
            return (budget1.ValidFrom ?? DateTime.MinValue).Date <= (budget2.ValidTo ?? DateTime.MaxValue).Date
                && (budget2.ValidFrom ?? DateTime.MinValue).Date <= (budget1.ValidTo ?? DateTime.MaxValue).Date;
        }

        public static void ValidateTimeRanges(IEnumerable<IBudgetViewModel> budgets, DateTime contextStartDate, DateTime contextEndDate)
        {
            foreach (IBudgetViewModel b in budgets)
            {
                b.IsFromDateInvalid = !IsTimeRangeValid(b, contextStartDate, contextEndDate);
            }
        }

        private static bool IsTimeRangeValid(IBudgetViewModel budget, DateTime contextStartDate, DateTime contextEndDate)
        {            
            // A From later than To marks the budget invalid, e.g. From 5 Mar with no To and a
            // context ending 1 Mar.
            var budgetFrom = budget.ValidFrom ?? contextStartDate.Date;
            var budgetTo = budget.ValidTo ?? contextEndDate.Date;
            
            return budgetFrom.CompareTo(budgetTo) <= 0;
        }

        public static bool AreBudgetIntervalsInvalidOrOverlapping(IEnumerable<IBudgetViewModel> budgets)
        {                    
            // The overlap check runs first and always updates the flags. IsValid is consulted only
            // when no overlap was found.
            return AreBudgetIntervalsOverlapping(budgets) || budgets.Any(b => !b.IsValid);
        }

        public static void InitNewBudget(IBudgetViewModel newBudget, IBudgetViewModel previousBudget)
        {
            if (previousBudget != null)
            {                
                var validFrom = previousBudget.ValidFrom;
                var validTo = previousBudget.ValidTo;

                // bisherigen ValidTo über den Tag hinaus nach vorne setzen
                if (validTo.HasValue)
                {
                    // The new range starts the day after the previous one ends and, after the next
                    // assignment, covers only that day, e.g. a previous end of 31 Mar gives 1 Apr
                    // to 1 Apr.
                    validFrom = validTo.Value.AddDays(1);
                }
                else
                {
                    // z.B. wenn das bisher letzte Budget auf unendlich geht
                    validFrom = DateTime.Today;
                }
                validTo = validFrom;

                // wert übernehmen
                newBudget.Budget = previousBudget.Budget;
                newBudget.ValidFrom = validFrom;
                newBudget.ValidTo = validTo;

            }
            else
            {
	            newBudget.ValidFrom = null;
	            newBudget.ValidTo = null;
			}            

			newBudget.Budget = 0;
        }
    }
}

/*
 * Checks cost categories for duplicate names and combines that result with each category's own
 * validity.
 */
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Services
{
    public static class CostCategoryService
    {
        public static bool CostCategoriesAreValid(
            ReadOnlyObservableCollection<CostCategoryViewModel> costCategories)
        {
            bool valid = true;

            foreach (CostCategoryViewModel costCategoryToCheck in costCategories)
            {
                // Names are trimmed and null counts as empty, and comparison is case-sensitive, so
                // "A" and "A " clash, as do two unnamed categories.
                costCategoryToCheck.HasDuplicateName =
                    costCategories.Any(c => c != costCategoryToCheck &&
                        ((c.Name ?? string.Empty).Trim() ==
                        (costCategoryToCheck.Name ?? string.Empty).Trim()));

                // The loop does not stop at the first clash, so every category's HasDuplicateName
                // flag gets updated.
                valid = valid && !costCategoryToCheck.HasDuplicateName;
            }

            return valid;
        }

        public static bool CostCategoriesAndSelfAreValid(ReadOnlyObservableCollection<CostCategoryViewModel> costCategories)
        {
            var costCategoriesAreValid = CostCategoriesAreValid(costCategories);

            // Duplicate flags are set first, even when the result is already false.
            // SelfAndChildrenAreValid is checked only when no duplicates exist.
            return costCategoriesAreValid && !costCategories.Any(c => !c.SelfAndChildrenAreValid);
        }
    }
}

/*
 * Adds an additional cost row to an activity dialog and selects it. The row gets a unique default
 * name, the dialog's first cost category, today's date, zero planned and actual costs and
 * proportional payment. The name is settled before the row is created, so the new row is never
 * counted when checking for conflicts.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(5700)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Delete)]
    [IsSessionContextIndependent]
    public class ActivityDialogAddAdditionalCostCommand : ViewModelCommand<ActivityDialogModel>
    {
        #region ViewModelCommand

        public override void Execute(ActivityDialogModel contextViewModel, object contextView)
        {
            string costName = LocalizationService.Localize("AdditionalCostEditor_AdditionalCostDefaultName").ToString();

            //find the valid cost name, for example "Additional Cost 2": 
            int costsCount = contextViewModel.ActivityCosts.Count;

            if (costsCount > 0)
            {
                // Probing starts at the current count, with names trimmed and null names treated
                // as empty. With existing costs "X 1" and "X 2", suffix 2 clashes and suffix 3 is
                // taken. If every suffix up to 999 clashes, the plain localized name stays.
                for (int suffix = costsCount; suffix < 1000; suffix++)
                {
                    // Hypothetical, potential name
                    string nameToCheck = string.Format("{0} {1}", costName, suffix);

                    // Check if there are any existing items
                    bool nameExists = contextViewModel.ActivityCosts.Any(c => (c.Name ?? string.Empty).Trim() == nameToCheck);

                    // Use the potential name if there are no conflicts
                    if (!nameExists)
                    {
                        costName = nameToCheck; break;
                    }
                }
            }

            // Find the first valid cost category in dialog context
            CostCategoryViewModel costCategory;
            costCategory = contextViewModel.CostCategories.FirstOrDefault();

            // A cost needs a category, so an empty CostCategories list aborts with a localized
            // error before any row is created.
            if (costCategory == null)
            {
                throw new Exception(LocalizationService.Localize("AddAdditionalCostsCmd_No_CostCategory_Error").ToString());
            }

            //Init cost with default values
            var newCost = contextViewModel.CreateItemInActivityCosts(true);

            newCost.Name = costName;
            newCost.CostCategoryId = costCategory.EntityId;
            newCost.SelectedCostCategory = costCategory;
            newCost.RegistrationDate = DateTime.Now.Date;
            newCost.PlannedCosts = 0;
            newCost.ActualCosts = 0;
            newCost.PaymentDue = PaymentDueKind.Proportional;

            //Set newly created cost selected
            contextViewModel.SelectedActivityCost = newCost;
        }

        #endregion
    }
}

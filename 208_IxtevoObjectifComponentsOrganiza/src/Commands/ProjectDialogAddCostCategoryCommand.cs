/*
 * Adds a new cost category to the project dialog, gives it a unique default name and selects it.
 * The name is the localized base name plus the first number, counting up from the collection's
 * size, that no existing trimmed name already uses.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(2300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectDialogAddCostCategoryCommand : ViewModelCommand<ProjectDialogModel>
    {
        public override void Execute(ProjectDialogModel contextViewModel, object contextView)
        {
            var newValueViewModel = contextViewModel.CreateItemInCostCategories(true);

            var defaultName = LocalizationService.Localize("CostCategoryEditor_CostCategory").ToString();
            // The count is read after CreateItemInCostCategories; with a count of 0 or 1, the
            // plain base name is used with no number.
            var actIndex = contextViewModel.CostCategories.Count;
            if (actIndex > 1)
            {
                // Example: with a count of 3, it tries "Name 3", then "Name 4", and so on, and
                // takes the first free one; if all names up to 999 are taken, the unnumbered base
                // name stays.
                for (int i = actIndex; i < 1000; i++)
                {
                    var nameToCheck = string.Format("{0} {1}", defaultName, i);
                    // Existing names are trimmed and null names count as empty before the
                    // comparison.
                    if (!contextViewModel.CostCategories.Any(c => (c.Name ?? string.Empty).Trim() == nameToCheck))
                    {
                        defaultName = nameToCheck;
                        break;
                    }
                }
            }

            newValueViewModel.Name = defaultName;
            contextViewModel.SelectedCostCategory = newValueViewModel;
        }
    }
}

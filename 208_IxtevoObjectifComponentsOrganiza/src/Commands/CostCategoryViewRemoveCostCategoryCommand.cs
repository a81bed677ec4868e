/*
 * Removes a cost category from its parent project dialog, asking the user to confirm first when
 * the category is in use. Execute finds the parent dialog and then calls IsUsed, which queries the
 * model service only for categories that already have an entity id. If a positive count comes
 * back, it builds a caption and a count question from the localization helpers and stops if the
 * user declines. Otherwise it clears the dialog's selection and removes the item.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    using System;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CostCategoryViewRemoveCostCategoryCommand : ViewModelCommand<CostCategoryViewModel>
    {
        /// <summary>
        /// Service id passed to ExecuteOperation in IsUsed together with the operation name
        /// GetCostCategoryAssignmentInfo.
        /// </summary>
        private const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices.ProjectDialogService";

        public override void Execute(CostCategoryViewModel contextViewModel, object contextView)
        {
            // A parent of any other type makes the command a silent no-op.
            var projectDialogModel = contextViewModel.ParentViewModel as ProjectDialogModel;
            if (projectDialogModel == null)
            {
                return;
            }

            ElementsToDeleteCountInfoModel activityCostsInfo;
            // Categories that are unsaved or unused are removed without any prompt.
            if (this.IsUsed(contextViewModel, out activityCostsInfo))
            {
                var confirmCaption = this.GetConfirmCaption();
                var confirmQuestion = this.GetConfirmQuestion(activityCostsInfo.Count);

                if (!ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption))
                {
                    return;
                }
            }

            // Clearing the selection first means the dialog no longer points at the item that is
            // about to leave the collection.
            projectDialogModel.SelectedCostCategory = null;
            projectDialogModel.RemoveItemFromCostCategories(contextViewModel);
        }

        public bool IsUsed(CostCategoryViewModel contextViewModel, out ElementsToDeleteCountInfoModel activityCostsInfo)
        {
            activityCostsInfo = null;

            // A category without an entity id is not queried and counts as unused.
            if (contextViewModel.EntityId == null)
            {
                return false;
            }

            activityCostsInfo = ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, "GetCostCategoryAssignmentInfo", contextViewModel) as ElementsToDeleteCountInfoModel;
            // A null result or a count of zero both mean unused, so Execute skips the
            // confirmation.
            return activityCostsInfo != null && activityCostsInfo.Count > 0;
        }

        /// <summary>
        /// Unlike Execute, this casts the parent directly, so a parent of another type throws
        /// instead of being skipped.
        /// </summary>
        public void RemoveFromCostCategories(CostCategoryViewModel contextViewModel)
        {
            ((ProjectDialogModel)contextViewModel.ParentViewModel).RemoveItemFromCostCategories(contextViewModel);
        }

        public string GetConfirmCaption()
        {
            return LocalizationService.Localize("ProjectDialog_Delete_CostCategory_Caption");
        }

        /// <summary>
        /// The count fills the localized template's placeholder; for example, a count of 3 goes
        /// into the template's {0} slot.
        /// </summary>
        public string GetConfirmQuestion(long count)
        {
            return string.Format(LocalizationService.Localize("ProjectDialog_Delete_CostCategory_Is_Used"), count);
        }
    }
}

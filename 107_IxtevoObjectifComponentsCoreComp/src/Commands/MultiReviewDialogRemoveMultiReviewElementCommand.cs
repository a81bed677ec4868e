/*
 * Removes the selected element from a MultiReviewDialogModel. Entries created in this dialog
 * (WasAddedNew) are taken out of the list at once. Other entries are only flagged WasRemoved, and
 * only after the user confirms a localized question that names the element. The add command can
 * later revive such flagged entries. With nothing selected the command does nothing, and
 * exceptions are reported through ErrorProvider.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using System;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class MultiReviewDialogRemoveMultiReviewElementCommand : ViewModelCommand<MultiReviewDialogModel>
    {
        public override void Execute(MultiReviewDialogModel contextViewModel, object contextView)
        {
            try
            {
                if (contextViewModel.SelectedElement is null)
                {
                    return;
                }
                
                if (contextViewModel.SelectedElement.WasAddedNew)
                {
                    // A new entry has nothing behind it yet, so it is removed without asking.
                    contextViewModel.RemoveItemFromMultiReviewElements(contextViewModel.SelectedElement);
                }
                else
                {
                    // The localized question is used as a format string, with the element name as
                    // its argument. Declining leaves the entry unchanged.
                    if (ViewModelService.ViewService.Confirm(
                        string.Format(
                            LocalizationService.Localize("MultiReviewDialogRemoveMultiReviewElementCommand_ConfirmQuestion"),
                            contextViewModel.SelectedElement.Name),
                        LocalizationService.Localize("MultiReviewDialogRemoveMultiReviewElementCommand_ConfirmCaption"),
                        contextView))
                    {
                        // The entry stays in the list with only the removed flag set. The add
                        // command's filters then no longer treat its id as assigned.
                        contextViewModel.SelectedElement.WasRemoved = true;
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }
    }
}

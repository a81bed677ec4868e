/*
 * Removes the attachment selected in the review dialog from its attachment list, and does nothing
 * when none is selected. Any exception is reported to ErrorProvider instead of being rethrown.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;

[CommandRequiredAccessRight(AccessKind.Create)]
[CommandPosition(1100)]
public class ReviewDialogRemoveAttachmentCommand : ViewModelCommand<ReviewDialogModel>
{
    public override void Execute(ReviewDialogModel contextViewModel, object contextView)
    {
        try
        {
            if (contextViewModel.SelectedFileProduct != null)
            {
                contextViewModel.RemoveItemFromChildReviewAttachments(contextViewModel.SelectedFileProduct);
            }
        }
        catch (Exception e)
        {
            ErrorProvider.Instance.AddError(e);
        }
    }
}

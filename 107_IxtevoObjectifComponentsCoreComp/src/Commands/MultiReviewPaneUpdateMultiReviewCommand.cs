/*
 * Saves the comment being written in a MultiReviewPaneModel. The instance Execute wraps the static
 * Execute so that exceptions are reported through ErrorProvider. The static method can also be
 * called without a command instance. It updates the comment view model, refreshes the pane model
 * and posts an info message with the pane's name. A null pane or a null comment does nothing.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using System;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class MultiReviewPaneUpdateMultiReviewCommand : ViewModelCommand<MultiReviewPaneModel>
    {
        public override void Execute(MultiReviewPaneModel contextViewModel, object contextView)
        {
            try
            {
                Execute(contextViewModel);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        public static void Execute(MultiReviewPaneModel contextViewModel)
        {
            if (contextViewModel?.Comment != null)
            {
                // The comment is updated before the refresh, so the refresh that follows picks up
                // the saved comment.
                ViewModelService.UpdateViewModel(contextViewModel.Comment);
                
                // Update all child view models in the situation there are more review pane views open with the same comment in progress
                ViewModelService.RefreshViewModel(contextViewModel);

                // The info message is posted only after both the update and the refresh succeed.
                // An exception skips it.
                OutputProvider.Instance.AddMessage(
                    MessageType.Info,
                    LocalizationService.Localize("MultiReviewPaneUpdateMultiReviewCommand_Info"),
                    contextViewModel.Name);
            }
        }
    }
}

/*
 * Shows a dialog listing diagrams that contain the Block named by DevianceContextEntityId. Execute
 * gets the dialog model from BlockOpenDiagramsService and hands it to ShowView, which opens it and
 * releases it from the ViewModelFactory once it closes.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Shows diagrams that contain the selected Block
    /// </summary>
    [CommandPosition(1700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.List)]
    public class BlockCommandsGotoDiagramsCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericViewModelCommand
    {
        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // The query runs before anything is shown, so a null result from the service means no
            // dialog appears.
            var viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(viewModelToShow);
        }

        public global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectDiagramsDialogModel QueryViewModelToProceed(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return BlockOpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
        }

        private void ShowView(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectDiagramsDialogModel viewModelToShow)
        {
            // A null model is skipped silently and no error is reported to the user.
            if (viewModelToShow == null)
            {
                return;
            }

            // Removes the dialog model from the ViewModelFactory when the dialog is closed.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (DialogResult result) =>
            {
                // withChildren: true also removes the model's child view models, whatever
                // DialogResult the dialog closed with.
                global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, withChildren: true);
            });
        }
    }
}

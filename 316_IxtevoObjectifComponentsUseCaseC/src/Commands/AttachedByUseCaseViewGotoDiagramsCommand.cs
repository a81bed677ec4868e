/*
 * Opens a diagram selection dialog for the use case behind an AttachedByUseCaseViewModel. Execute
 * first asks OpenDiagramsService for a dialog model keyed by UseCaseId, then shows it. If no
 * dialog model comes back, the command ends without showing anything. When the dialog closes, the
 * dialog model is removed from ViewModelFactory whatever the result, so each run works with a
 * newly queried instance.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Opens the Select Diagram dialog to select a Diagram in which the Use Case will be shown.
    /// </summary>
    [IsSessionContextIndependent]
    [CommandPosition(900)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Create)]
    public class AttachedByUseCaseViewGotoDiagramsCommand : ViewModelCommand<AttachedByUseCaseViewModel>
    {
        /// <inheritdoc />
        public override void Execute(AttachedByUseCaseViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel dialogModelToProceed = this.QueryViewModelToProceed(contextViewModel);
            this.ShowView(contextViewModel, dialogModelToProceed);
        }

        /// <summary>
        /// Collects and returns the ViewModels needed to generate the dialog to be shown.
        /// </summary>
        /// <returns></returns>
        public SelectDiagramsDialogModel QueryViewModelToProceed(AttachedByUseCaseViewModel contextViewModel)
        {
            // May return null, which ShowView treats as nothing to show.
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.UseCaseId);
        }

        private void ShowView(AttachedByUseCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // nothing to show?
            if (viewModelToShow == null)
            {
                return;
            }

            // The close callback captures the exact dialog instance shown, so OnDialogClosed can
            // release that same instance later.
            ViewModelService.ViewService.ShowDialog
            (
                viewModelToShow,
                null,
                null,
                result => { this.OnDialogClosed(contextViewModel, viewModelToShow, result); }
            );
        }

        private void OnDialogClosed(AttachedByUseCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // dialogResult is ignored. A confirmed and a cancelled dialog both end with the dialog
            // model being taken out of the factory.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }
}

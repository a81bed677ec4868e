/*
 * Lets the user pick diagrams for a refining test case in a select-diagrams dialog.
 * OpenDiagramsService builds the dialog from the element's ServerElementId; when it returns null,
 * nothing is shown. When the dialog closes, the callback copies its LastOpenedDiagram to the
 * parent activity diagram dialog on OK, then removes the dialog model from the factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RefiningTestCaseViewGotoDiagramsCommand : ViewModelCommand<RefiningTestCaseViewModel>
    {       
        public override void Execute(RefiningTestCaseViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }
        public SelectDiagramsDialogModel QueryViewModelToProceed(RefiningTestCaseViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.ServerElementId);
        }

        private void ShowView(RefiningTestCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // No dialog model was returned, so no dialog is shown and no close callback is
            // registered.
            if (viewModelToShow == null)
            {
                return;
            }

            // The close handling runs in the callback passed to ShowDialog, with the context and
            // dialog models captured by the lambda.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }

        private void OnDialogClosed(RefiningTestCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {            
            // The parent is updated only on OK with a diagram set; the dialog model is removed
            // from the factory for every result, including cancel.
            if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null)
            {
                // Direct cast: a parent that is not an ActivityDiagramDialogModel throws
                // InvalidCastException here.
                ActivityDiagramDialogModel parentViewModel = (ActivityDiagramDialogModel)contextViewModel.ParentViewModel;
                parentViewModel.LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
            }

            // invalidate view model
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }
}

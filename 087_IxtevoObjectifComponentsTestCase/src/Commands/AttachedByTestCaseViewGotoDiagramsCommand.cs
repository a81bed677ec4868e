/*
 * Opens a diagram-selection dialog for the test case behind an AttachedByTestCaseViewModel.
 * Execute first asks OpenDiagramsService for a SelectDiagramsDialogModel tied to the TestCaseId,
 * then shows it through the view service. When the dialog closes, whatever the result, the dialog
 * model is removed from ViewModelFactory. QueryViewModelToProceed is public, so the dialog model
 * can be obtained without showing it.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands 
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.List)]
    [IsSessionContextIndependent]
    public class AttachedByTestCaseViewGotoDiagramsCommand : ViewModelCommand<AttachedByTestCaseViewModel>
    {
        public override void Execute(AttachedByTestCaseViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToProceed);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(AttachedByTestCaseViewModel contextViewModel)
        {
            // Controller service
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.TestCaseId);
        }

        private void ShowView(AttachedByTestCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // A null dialog model means there is nothing to show, so no dialog opens and no close
            // callback is registered.
            if (viewModelToShow == null)
            {
                return;
            }

            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }

        private void OnDialogClosed(AttachedByTestCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, Ixtevo.RiaFramework.RiaViewModel.DialogResult dialogResult)
        {
            // The dialog result is ignored. This step only removes the dialog model instance from
            // the factory once the dialog is closed.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }

    }
}

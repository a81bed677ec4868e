/*
 * Lets the user pick among diagrams related to an interested stakeholder. Execute first queries a
 * select-diagrams dialog model from OpenDiagramsService for the stakeholder id, then shows it.
 * When the dialog closes with OK and a diagram was opened, that diagram is copied onto the
 * stakeholder view's parent. In every case the dialog model is then removed from the factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class InterestedStakeholderViewGotoDiagramsCommand : ViewModelCommand<InterestedStakeholderViewModel>
    {
        #region Public methods
        public override void Execute(InterestedStakeholderViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel vmToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, vmToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(InterestedStakeholderViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.StakeholderId);
        }
        #endregion
        #region Protected or private methods
        private void ShowView(InterestedStakeholderViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            // A null dialog model means there is nothing to show, so the method returns without
            // opening a dialog or touching the factory.
            if (viewModelToShow == null)
            {
                return;
            }

            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (RiaFramework.RiaViewModel.DialogResult result) =>
            {
                OnDialogClosed(contextViewModel, viewModelToShow, result);
            });
        }

        private void OnDialogClosed(InterestedStakeholderViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow,
            RiaFramework.RiaViewModel.DialogResult dialogResult)
        {
            if (dialogResult == RiaFramework.RiaViewModel.DialogResult.OK && viewModelToShow.LastOpenedDiagram != null)
            {
                // The property is set by reflection on the parent's runtime type, so the parent
                // view model must expose a public settable "LastOpenedDiagram" property that
                // accepts the dialog's value.
                contextViewModel.ParentViewModel.GetType().GetProperty("LastOpenedDiagram").SetValue(contextViewModel.ParentViewModel, viewModelToShow.LastOpenedDiagram);
            }
            // Runs for every dialog result, including cancel, after the optional copy above.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
        }
        #endregion
    }
}

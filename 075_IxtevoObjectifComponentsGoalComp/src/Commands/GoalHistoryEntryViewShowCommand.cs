/*
 * Opens the goal dialog for a history entry so the recorded state can be viewed, needing only read
 * access. QueryViewModelToProceed fetches the dialog model for the entry and marks it read-only,
 * and ShowView shows it and releases the model from the factory once it closes.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class GoalHistoryEntryViewShowCommand : ProceedToNextViewCmd<GoalHistoryEntryViewModel, GoalDialogModel>
    {
        #region Public methods
        public override GoalDialogModel QueryViewModelToProceed(GoalHistoryEntryViewModel contextViewModel)
        {
            GoalDialogModel viewModelToShow = ViewModelService.QueryViewModel<GoalDialogModel>(contextViewModel);
            // The dialog model is flagged read-only before it is returned, so the shown entry
            // cannot be edited through this dialog.
            viewModelToShow.IsReadOnly = true;
            return viewModelToShow;
        }

        protected override void ShowView(GoalDialogModel viewModelToShow)
        {
            // The close callback ignores the dialog result, so the view model is removed from the
            // factory however the dialog was closed.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (RiaFramework.RiaViewModel.DialogResult result) =>
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }
        #endregion
    }
}

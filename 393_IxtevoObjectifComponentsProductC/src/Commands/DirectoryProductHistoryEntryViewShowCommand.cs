/*
 * Opens the directory product dialog for a history entry in read-only mode, overriding the two
 * steps of ProceedToNextViewCmd that obtain the dialog model and show it. When the dialog closes,
 * its view model instance is removed from the factory.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class DirectoryProductHistoryEntryViewShowCommand : ProceedToNextViewCmd<DirectoryProductHistoryEntryViewModel, DirectoryProductDialogViewModel>
    {
        public override bool CanExecute(DirectoryProductHistoryEntryViewModel contextViewModel)
        {
            // Beyond the base check, the session must have CreateRevisions set.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        public override DirectoryProductDialogViewModel QueryViewModelToProceed(DirectoryProductHistoryEntryViewModel contextViewModel)
        {
            var vm = ViewModelService.QueryViewModel<DirectoryProductDialogViewModel>(contextViewModel);
            // Marks the dialog model read-only so the historical entry can be viewed but not
            // edited through it.
            vm.IsReadOnly = true;
            return vm;
        }

        protected override void ShowView(DirectoryProductDialogViewModel viewModelToShow)
        {
            // The result callback runs once the dialog closes, whatever its result.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result: (result) =>
            {
                // Removes the dialog model instance from the factory after the dialog closes.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
    }
}

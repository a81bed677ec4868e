/*
 * Opens the directory product dialog read-only for a compare directory entry.
 * QueryViewModelToProceed fetches the dialog view model for the entry and marks it read-only, and
 * ShowView shows it as a dialog. The command is enabled and visible only for an entry with an
 * entity id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.None)]
    [CommandPosition(1400)]
    public class CompareDirectoryViewShowPropertiesCommand : ProceedToNextViewCmd<CompareDirectoryViewModel, DirectoryProductDialogViewModel>
    {
        public override DirectoryProductDialogViewModel QueryViewModelToProceed(CompareDirectoryViewModel contextViewModel)
        {
            var dialogViewModel = ViewModelService.QueryViewModel<DirectoryProductDialogViewModel>(contextViewModel);
            dialogViewModel.IsReadOnly = true;
            return dialogViewModel;
        }

        protected override void ShowView(DirectoryProductDialogViewModel viewModelToShow)
        {
            // The close callback removes the dialog view model from the factory whatever the
            // dialog result is.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (result) => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
        }

        public override bool CanExecute(CompareDirectoryViewModel contextViewModel)
        {
            // The base test runs first; a null entry or one without an EntityId then disables the
            // command, and IsVisible hides it the same way.
            return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId != null;
        }

        public override bool IsVisible(CompareDirectoryViewModel contextViewModel)
        {
            return base.IsVisible(contextViewModel) && contextViewModel != null && contextViewModel.EntityId != null;
        }
    }
}

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implementation of the command SelectRemoteActivityViewNavigateBackCommand.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SelectRemoteActivityViewNavigateBackCommand : ProceedToNextViewCmd<SelectRemoteActivityViewModel, SelectRemoteProjectViewModel>
    {
        /// <summary>
        /// Queries the view model to proceed.
        /// </summary> 
        /// <param name="contextViewModel">context view model of command</param>
        /// <returns></returns>
        public override SelectRemoteProjectViewModel QueryViewModelToProceed(SelectRemoteActivityViewModel contextViewModel)
        {
            SelectRemoteActivityDialogModel parentViewModel = (SelectRemoteActivityDialogModel)contextViewModel.ParentViewModel;

            // The project view model already held by the dialog is reused, so going back keeps the
            // earlier project choice. A new one is made only when none exists.
            var selectRemoteProjectViewModel = parentViewModel.SelectRemoteProjectView;
            if (selectRemoteProjectViewModel == null)
            {
                selectRemoteProjectViewModel = new SelectRemoteProjectViewModel();
                selectRemoteProjectViewModel.InitNew(contextViewModel.OwnerEntityId, parentViewModel);
            }
            parentViewModel.ShowSelectRemoteProjectViewModel(selectRemoteProjectViewModel);
            return selectRemoteProjectViewModel;
        }

        protected override void ShowView(SelectRemoteProjectViewModel viewModelToShow)
        {
            // do nothing here, since the SelectRemoteProjectView is part of a tab control instead of being a separate view.
        }
    }
}

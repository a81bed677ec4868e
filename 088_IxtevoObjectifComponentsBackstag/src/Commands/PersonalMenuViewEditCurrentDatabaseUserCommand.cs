/*
 * Opens a dialog for editing the database user who is currently logged in. The active user is
 * converted to a view model and resolved through the view model service, and the result is shown
 * as a dialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PersonalMenuViewEditCurrentDatabaseUserCommand : ProceedToNextViewCmd<PersonalMenuViewModel, DatabaseUserDialogModel>
    {
        public override DatabaseUserDialogModel QueryViewModelToProceed(PersonalMenuViewModel contextViewModel)
            => ViewModelService.QueryViewModel<DatabaseUserDialogModel>(ApplicationService.ActiveDatabaseUser.ToViewModel());

        protected override void ShowView(DatabaseUserDialogModel viewModelToShow)
        {
            // When the dialog closes, the callback removes the shown view model from the factory,
            // whatever the dialog result.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, dialogResult => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
        }
    }
}

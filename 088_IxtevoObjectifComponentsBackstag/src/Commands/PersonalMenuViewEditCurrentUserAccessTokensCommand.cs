/*
 * Opens the access token dialog for the database user who is currently logged in, with the tokens
 * made editable rather than read-only.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PersonalMenuViewEditCurrentUserAccessTokensCommand : ProceedToNextViewCmd<PersonalMenuViewModel, DatabaseUserAccessTokensViewModel>
    {
        /// <summary>
        /// This makes two queries. The active user's database user view model is resolved first
        /// only to get its EntityId, which then keys the query for the access tokens view model.
        /// </summary>
        public override DatabaseUserAccessTokensViewModel QueryViewModelToProceed(PersonalMenuViewModel contextViewModel)
            => ViewModelService.QueryViewModel<DatabaseUserAccessTokensViewModel>(ViewModelService.QueryViewModel<DatabaseUserViewModel>(ApplicationService.ActiveDatabaseUser.ToViewModel()).EntityId);

        protected override void ShowView(DatabaseUserAccessTokensViewModel viewModelToShow)
        {
            viewModelToShow.IsReadOnly = false;
            // Once the dialog closes, the view model is removed from the factory, whatever the
            // result.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, dialogResult => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
        }
    }
}

/*
 * Assigns named-user licenses in two steps: it has DatabaseUserService build a user-selection
 * dialog, then sends the users picked in it. QueryDialog initializes the
 * SelectDatabaseUsersDialogModel through
 * "InitializeDatabaseUserDialogForAssigningNameUserLicense", passing the license management view
 * as both context and input. ProcessSelection then runs "AssignNamedUserLicense" with the selected
 * users followed by the license view, and names that view for refresh.
 */
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.None)]
    public class LicenseManagementViewAssignNamedUserLicensesCommand : SelectFromDialogAndProcessCmd<LicenseManagementViewModel, SelectDatabaseUsersDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
        
        protected override string OperationId => "InitializeDatabaseUserDialogForAssigningNameUserLicense";

        public override void Execute(LicenseManagementViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override SelectDatabaseUsersDialogModel QueryDialog(LicenseManagementViewModel contextViewModel)
        {
            return ViewModelService.InitViewModelByExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel) as SelectDatabaseUsersDialogModel;
        }

        public override IEnumerable<ViewModel> ProcessSelection(LicenseManagementViewModel contextViewModel, SelectDatabaseUsersDialogModel dialogModel)
        {
            // With nothing selected, no operation runs and the cursor is never overridden.
            if (!dialogModel.DatabaseUsers.Any(c => c.IsSelected))
            {
                return Enumerable.Empty<ViewModel>();
            }

            try
            {
                // The wait cursor is set inside the try, so the finally block resets it even when
                // the operation throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(LicenseManagementViewModel));

                // Only selected users are kept: three users with two selected give two inputs, and
                // the license view is then appended as the third and last input.
                List<ViewModel> inputViewModels = new List<ViewModel>(dialogModel.DatabaseUsers.Where(vm => vm.IsSelected));

                inputViewModels.Add(contextViewModel);

                ViewModelService.ExecuteOperation(ModelServiceId, "AssignNamedUserLicense", contextViewModel, inputViewModels, new ViewModel[] { contextViewModel });

                // Both paths return an empty sequence; the license view is passed in the refresh
                // argument of ExecuteOperation instead.
                return Enumerable.Empty<ViewModel>();
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}

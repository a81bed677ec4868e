/*
 * Removes a named-user license assignment from a database user by running the DatabaseUserService
 * operation "RemoveNamedUserLicenseAssignment". The Execute overload that takes an async flag
 * passes the parent license management view model as the operation's context. It sends the user,
 * and that parent when there is one, as inputs, and names no view models to refresh.
 */
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.None)]
    public class DatabaseUserViewRemoveNamedUserLicenseAssignmentCommand : ExecuteCmd<DatabaseUserViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";
        
        protected override string OperationId => "RemoveNamedUserLicenseAssignment";

        protected override IEnumerable<ViewModel> GetInputViewModels(DatabaseUserViewModel contextViewModel)
        {
            yield return contextViewModel;
            // The parent is sent only when it is a LicenseManagementViewModel; under any other
            // parent, the user alone is the input.
            if (contextViewModel.ParentViewModel is LicenseManagementViewModel)
            {
                yield return contextViewModel.ParentViewModel;
            }
        }
        
        protected override bool GetExecuteAsync(DatabaseUserViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(DatabaseUserViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override ViewModel Execute(DatabaseUserViewModel contextViewModel, bool executeAsync)
        {
            // The `as` cast gives null when the parent is not a LicenseManagementViewModel, and
            // that null is passed on as the operation's context.
            var contextViewModels = contextViewModel.ParentViewModel as LicenseManagementViewModel;

            var inputViewModels = GetInputViewModels(contextViewModel);

            // The refresh argument is an empty sequence, so this call names no view model for
            // refresh.
            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModels, inputViewModels, Enumerable.Empty<ViewModel>(), executeAsync);
        }
    }
}

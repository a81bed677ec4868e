/*
 * Reloads the database user list by running RefreshDatabaseUsers on it, with the list itself as
 * both context and affected view model. A wait cursor is shown during the call and is reset in the
 * finally block even if the operation throws. Exceptions are not caught here, so they reach the
 * caller.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DatabaseUsersViewRefreshCommand : ExecuteCmd<DatabaseUsersViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService"; }
        }

        protected override string OperationId
        {
            get { return "RefreshDatabaseUsers"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(DatabaseUsersViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }
        
        protected override bool GetExecuteAsync(DatabaseUsersViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(DatabaseUsersViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(DatabaseUsersViewModel));
            try
            {
                var contextModels = new List<ViewModel> { contextViewModel };
                // Reuses GetViewModelsToRefresh, so changing that override also changes which view
                // models this call refreshes.
                var affectedViewModels = GetViewModelsToRefresh(contextViewModel);

                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextModels,
                                                  affectedViewModels);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}

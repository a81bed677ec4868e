/*
 * Fills the backstage area with the user board for the current application. Execute first asks the
 * reporting dashboard service for its backstage dashboard. Only when that returns null does it
 * fall back to the backstage user board service. Both calls receive the application as a view
 * model and two empty sequences. Whatever the second step ends with, including null, becomes the
 * backstage content.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ApplicationViewModel")]
    [CommandPosition(200), CommandRequiredAccessRight(AccessKind.Read)]
    public class ApplicationCommandsShowUserBoardCommand :
        ProceedToNextViewCmd<ViewModel, UserBoardViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Both sequences stay empty and are passed unchanged to whichever of the two
            // operations runs.
            var affectedEntityIds = Enumerable.Empty<ViewModel>();
            var entityIdsOfAffectedMasterdataTypes = Enumerable.Empty<ViewModel>();

            const string ModelServiceId = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService";
            const string OperationId = "QueryBackstageContentDashboard";
            // A null result here is the only thing that leads to the fallback call below.
            var userBoardViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                ApplicationService.Application.ToViewModel(), affectedEntityIds, entityIdsOfAffectedMasterdataTypes);
            
            if (userBoardViewModel == null)
            {
                const string ModelServiceIdUserBoardService = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService";
                const string OperationIdGetUserBoard = "GetUserBoard";
                // The fallback takes the same arguments as the first call and differs only in
                // service and operation.
                userBoardViewModel = ViewModelService.ExecuteOperation(ModelServiceIdUserBoardService,
                    OperationIdGetUserBoard,
                    ApplicationService.Application.ToViewModel(), affectedEntityIds, entityIdsOfAffectedMasterdataTypes);
            }
            
            // This assignment is not guarded, so a null from both operations leaves the backstage
            // content null.
            ApplicationService.Backstage.BackstageContent = userBoardViewModel;
        }
    }
}

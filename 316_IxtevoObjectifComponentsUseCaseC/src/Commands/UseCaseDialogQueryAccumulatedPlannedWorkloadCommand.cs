/*
 * Loads the accumulated planned workload for a use-case dialog. If the dialog has a child whose
 * runtime type name is DerivedRequirementViewModel, it calls the workload service operation with
 * empty view model and filter lists and reads the number from the returned view model. Otherwise
 * the value is set to 0. IsAccumulatedPlannedWorkloadLoaded is false while this runs and true
 * afterwards, even when the call throws.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(3700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class UseCaseDialogQueryAccumulatedPlannedWorkloadCommand : ExecuteCmd<UseCaseDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.AccumulatedPlannedWorkloadService";
        protected override string OperationId => "QueryWorkloadForUseCase";

        protected override List<ViewModel> GetViewModelsToRefresh(UseCaseDialogModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(UseCaseDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(UseCaseDialogModel contextViewModel, object contextView)
        {
            // Cleared first so that, while loading runs, the dialog reports the value as not
            // loaded.
            contextViewModel.IsAccumulatedPlannedWorkloadLoaded = false;
            try
            {
                // Matches on the full type name string, so a child of a differently named subclass
                // does not count.
                var derivedRequirmentChild = contextViewModel.AdditionalChildren.Any(child => child.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.DerivedRequirementViewModel");
                if (derivedRequirmentChild) {
                    // Runs synchronously with empty view model and filter lists, so
                    // GetViewModelsToRefresh is not consulted on this path.
                    var serviceResponse = ViewModelService.ExecuteOperation(ModelServiceId,
                                                                            OperationId,
                                                                            contextViewModel,
                                                                            new List<ViewModel>(),
                                                                            new List<Filter>());
                    // A direct cast: a response of any other type throws, and the finally block
                    // still marks loading as finished.
                    var response = (AccumulatedPlannedWorkloadViewModel)serviceResponse;
                    contextViewModel.AccumulatedPlannedWorkload = response.AccumulatedPlannedWorkload;
                } else {
                    // With no derived-requirement child the accumulated workload is 0.
                    contextViewModel.AccumulatedPlannedWorkload = 0;
                }
            }
            finally
            {
                contextViewModel.IsAccumulatedPlannedWorkloadLoaded = true;
            }
        }
    }
}

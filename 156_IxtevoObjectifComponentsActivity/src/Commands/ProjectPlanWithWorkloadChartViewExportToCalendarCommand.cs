/*
 * Exports the selected rows of a project plan view that has a workload chart to calendar (ICS)
 * files. Execute gathers the root-most selected children and first asks the ICS file service
 * whether any of them already has a file product. If so, it stops unless the user confirms.
 * CreateIcsFilesFromRows then calls the exchange service's create-and-save operation for each row
 * whose entity type ends in "Activity", and sends each result or error to the output provider.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1900)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ProjectPlanWithWorkloadChartViewExportToCalendarCommand : ViewModelCommand<ProjectPlanWithWorkloadChartViewModel>
    { 
        /// <summary>
        /// The exchange service pair writes one ICS file per activity row. The file service pair
        /// checks the selection for existing ICS file products.
        /// </summary>
        private const string ActivityModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityExchangeService";
        private const string ActivityServiceOperationId = "CreateIcsFileAndSave";
        private const string FileProductModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.IcsFileService";
        private const string FileProductServiceOperationId = "IsAnyIcsFileProductExistant";

        public override void Execute(ProjectPlanWithWorkloadChartViewModel contextViewModel, object contextView)
        {
            // Built once as a list, so the check and the export loop use identical rows.
            List<ViewModel> selectedViewModels = contextViewModel.GetSelectedChildren(onlyRootMosts: true).ToList();

            // The check runs once for the whole selection. If the user declines the prompt, the
            // command exits and nothing is exported.
            if (IsAnyIcsFileProductAlreadyExistant(contextViewModel, selectedViewModels) == true)
            {
                if (!ViewModelService.ViewService.Confirm(LocalizationService.Localize("ActivityCalendarExport_FileProductAlreadyExists_ConfirmQuestion"), LocalizationService.Localize("ActivityCalendarExport_FileProductAlreadyExists_ConfirmCaption"), contextView))
                {
                    return;
                }
            }

            CreateIcsFilesFromRows(selectedViewModels);
        }

        public bool IsAnyIcsFileProductAlreadyExistant(ProjectPlanWithWorkloadChartViewModel contextViewModel, List<ViewModel> selectedViewModels)
        {
            // The answer is taken from the BooleanResult of the ResultViewModel that the file
            // service returns.
            return (ViewModelService.ExecuteOperation(FileProductModelServiceId, FileProductServiceOperationId, contextViewModel, selectedViewModels) as ResultViewModel).BooleanResult;
        }

        public void CreateIcsFilesFromRows(List<ViewModel> viewModels)
        {
            foreach (var viewModel in viewModels)
            {
                try
                {
                    // The last dot-separated segment of EntityTypeId is the type name, for example
                    // "A.B.Activity" gives "Activity". Only an exact, case-sensitive match is
                    // exported.
                    string entityType = viewModel.EntityId.EntityTypeId.Split('.').LastOrDefault();

                    if (entityType == "Activity")
                    {
                        // Runs synchronously per row. The StringResult it returns is treated as a
                        // localization key for the info message.
                        var resultViewModel = ViewModelService.ExecuteOperation(ActivityModelServiceId, ActivityServiceOperationId, viewModel, executeAsync: false) as ResultViewModel;

                        OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info, LocalizationService.Localize(resultViewModel.StringResult));
                    }
                    else
                    {
                        // Appending the entity type to the key puts the rejected type name into
                        // the error message.
                        OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, LocalizationService.Localize("_MESSAGE_|QueryInstanceDialog_Exceptions_InvalidCalendarType|" + entityType));
                    }
                }
                catch (Exception ex)
                {
                    // Catching inside the loop keeps one failing row from stopping the export of
                    // the rest; only the exception message is logged.
                    OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, ex.Message );
                }
            }
        }
    }
}

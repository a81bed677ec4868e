/*
 * Exports the selected rows of a project plan view to calendar (ICS) files. Execute collects the
 * root-most selected children and asks the ICS file service whether file products already exist
 * for any of them. If so, the user must confirm, and declining stops the command.
 * CreateIcsFilesFromRows then runs the exchange service's create-and-save operation for each row
 * whose entity type ends in "Activity", and logs each outcome to the output provider.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands;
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
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ProjectPlanViewExportToCalendarCommand : ViewModelCommand<ProjectPlanViewModel>
    {
        /// <summary>
        /// The activity ids address the operation that creates and saves one ICS file per row. The
        /// file-product ids address the existence check for the whole selection.
        /// </summary>
        private const string ActivityModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityExchangeService";
        private const string ActivityServiceOperationId = "CreateIcsFileAndSave";
        private const string FileProductModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.IcsFileService";
        private const string FileProductServiceOperationId = "IsAnyIcsFileProductExistant";

        public override void Execute(ProjectPlanViewModel contextViewModel, object contextView)
        {
            // Materialized once, so the existence check and the export loop work on the same rows.
            List<ViewModel> selectedViewModels = contextViewModel.GetSelectedChildren(onlyRootMosts: true).ToList();

            // One check covers every selected row. If the user declines, the command returns
            // before any file is created.
            if(IsAnyIcsFileProductAlreadyExistant(contextViewModel, selectedViewModels) == true)
            {
                if(!ViewModelService.ViewService.Confirm(LocalizationService.Localize("ActivityCalendarExport_FileProductAlreadyExists_ConfirmQuestion"), LocalizationService.Localize("ActivityCalendarExport_FileProductAlreadyExists_ConfirmCaption"), contextView))
                {
                    return;
                }
            }

            CreateIcsFilesFromRows(selectedViewModels);
        }

        public bool IsAnyIcsFileProductAlreadyExistant(ProjectPlanViewModel contextViewModel, List<ViewModel> selectedViewModels)
        {
            // The answer is read from the BooleanResult of the returned ResultViewModel.
            return (ViewModelService.ExecuteOperation(FileProductModelServiceId, FileProductServiceOperationId, contextViewModel, selectedViewModels) as ResultViewModel).BooleanResult;
        }   

        public void CreateIcsFilesFromRows(List<ViewModel> viewModels)
        {
            foreach (var viewModel in viewModels)
            {
                try
                {
                    // Takes the segment after the last dot of EntityTypeId, so
                    // "X.Entities.Activity" yields "Activity". Only an exact match is exported.
                    string entityType = viewModel.EntityId.EntityTypeId.Split('.').LastOrDefault();

                    if(entityType == "Activity")
                    {
                        // The synchronous call exports rows one at a time. Its StringResult is
                        // localized and reported as an info message.
                        var resultViewModel = ViewModelService.ExecuteOperation(ActivityModelServiceId, ActivityServiceOperationId, viewModel, executeAsync: false) as ResultViewModel;

                        OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info, LocalizationService.Localize(resultViewModel.StringResult));
                    }
                    else
                    {
                        // The rejected type name is appended to the message key, so it shows up in
                        // the localized error text.
                        OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, LocalizationService.Localize("_MESSAGE_|QueryInstanceDialog_Exceptions_InvalidCalendarType|" + entityType));
                    }
                }
                catch (Exception ex)
                {
                    // Because exceptions are caught per row, a failing row is reported and the
                    // remaining rows are still processed.
                    OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, ex.Message);
                }
            }
        }
    }
}

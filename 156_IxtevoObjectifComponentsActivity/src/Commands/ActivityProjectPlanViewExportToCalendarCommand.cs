/*
 * Exports the selected rows of an activity project plan view to calendar (ICS) files. Execute
 * takes the root-most selected children and asks the ICS file service whether any file product
 * already exists for them. If one does, the user must confirm before anything is written.
 * CreateIcsFilesFromRows then runs the create-and-save operation of the activity exchange service
 * once for each row whose entity type ends in "Activity", and reports each result or failure to
 * the output provider.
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
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ActivityProjectPlanViewExportToCalendarCommand : ViewModelCommand<ActivityProjectPlanViewModel>
    {
        /// <summary>
        /// The first pair of service and operation ids creates and saves one ICS file per activity
        /// row. The second pair checks the whole selection for existing ICS file products.
        /// </summary>
        private const string ActivityModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityExchangeService";
        private const string ActivityServiceOperationId = "CreateIcsFileAndSave";
        private const string FileProductModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.IcsFileService";
        private const string FileProductServiceOperationId = "IsAnyIcsFileProductExistant";

        public override void Execute(ActivityProjectPlanViewModel contextViewModel, object contextView)
        {
            // The list is materialized once so that the existence check and the export loop see
            // the same rows.
            List<ViewModel> selectedViewModels = contextViewModel.GetSelectedChildren(onlyRootMosts: true).ToList();

            // The check covers the whole selection at once. If the user declines the confirmation,
            // the method returns and no row is exported.
            if (IsAnyIcsFileProductAlreadyExistant(contextViewModel, selectedViewModels) == true)
            {
                if (!ViewModelService.ViewService.Confirm(LocalizationService.Localize("ActivityCalendarExport_FileProductAlreadyExists_ConfirmQuestion"), LocalizationService.Localize("ActivityCalendarExport_FileProductAlreadyExists_ConfirmCaption"), contextView))
                {
                    return;
                }
            }

            CreateIcsFilesFromRows(selectedViewModels);
        }

        public bool IsAnyIcsFileProductAlreadyExistant(ActivityProjectPlanViewModel contextViewModel, List<ViewModel> selectedViewModels)
        {
            // The answer is read from the BooleanResult of the ResultViewModel that the file
            // service returns.
            return (ViewModelService.ExecuteOperation(FileProductModelServiceId, FileProductServiceOperationId, contextViewModel, selectedViewModels) as ResultViewModel).BooleanResult;
        }

        public void CreateIcsFilesFromRows(List<ViewModel> viewModels)
        {
            foreach (var viewModel in viewModels)
            {
                try
                {
                    // The type name is the last dot-separated segment of EntityTypeId, so
                    // "A.B.Activity" gives "Activity". The comparison below is exact, so a type
                    // such as "ActivityReference" takes the error branch.
                    string entityType = viewModel.EntityId.EntityTypeId.Split('.').LastOrDefault();

                    if (entityType == "Activity")
                    {
                        // The call is synchronous, so rows are exported one after another. The
                        // StringResult it returns is used as a localization key for the info
                        // message.
                        var resultViewModel = ViewModelService.ExecuteOperation(ActivityModelServiceId, ActivityServiceOperationId, viewModel, executeAsync: false) as ResultViewModel;

                        OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info, LocalizationService.Localize(resultViewModel.StringResult));
                    }
                    else
                    {
                        // The entity type is appended to the message key, so the rejected type
                        // name appears in the reported error.
                        OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, LocalizationService.Localize("_MESSAGE_|QueryInstanceDialog_Exceptions_InvalidCalendarType|" + entityType));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are caught per row, so one failing row is logged and the loop
                    // goes on with the remaining rows.
                    OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, ex.Message);
                }
            }
        }
    }
}

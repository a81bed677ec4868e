/*
 * Creates calendar (.ics) files for the selected or active rows of a flat query grid. Execute
 * filters the grid's rows and asks a server operation whether any ics file product already exists
 * for them; if so, the user must confirm. CreateIcsFilesFromRows then sends each row to the
 * Activity or Requirement service according to its entity type and logs each outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(1900), CommandRequiredAccessRight]
    public class QueryGridViewExportDataGridToCalendarCommand : ViewModelCommand<QueryGridViewModel>
    {
        #region Private constants

        private const string ActivityModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityExchangeService";
        private const string ActivityServiceOperationId = "CreateIcsFileAndSave";

        private const string RequirementModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        private const string RequirementServiceOperationId = "CreateIcsFileAndSave";

        private const string FileProductModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.IcsFileService";
        private const string FileProductServiceOperationId = "IsAnyIcsFileProductExistant";
        #endregion Private constants

        #region Public Methods

        public override void Execute(QueryGridViewModel contextViewModel, object contextView)
        {
            // Only the grid's direct rows are considered, in grid order, and there is no duplicate
            // check by entity id.
            var rows = contextViewModel.Rows
                    .Where(r => r.IsSelected || r.IsActive)
                    .ToList();
            // The existence check runs even when no row qualifies. Declining the confirmation
            // leaves everything unchanged.
            if (IsAnyIcsFileProductAlreadyExistant(contextViewModel, rows) && !ViewModelService.ViewService.Confirm(LocalizationService.Localize("QueryGrid_CalendarExport_FileProductAlreadyExists_ConfirmQuestion"), LocalizationService.Localize("QueryGrid_CalendarExport_FileProductAlreadyExists_ConfirmCaption"), contextView))
            {
                return;
            }
            CreateIcsFilesFromRows(rows);
        }

        /// <summary>
        /// Returns the BooleanResult of the ResultViewModel that the file-product operation gives
        /// back for these rows.
        /// </summary>
        public bool IsAnyIcsFileProductAlreadyExistant(QueryGridViewModel contextViewModel, List<RowViewModel> rows)
        {
            var result = ViewModelService.ExecuteOperation(
                FileProductModelServiceId,
                FileProductServiceOperationId,
                contextViewModel,
                rows
            ) as ResultViewModel;


            return result.BooleanResult;
        }

        public void CreateIcsFilesFromRows(List<RowViewModel> rows)
        {
            foreach (var row in rows)
            {
                try
                {
                    // The dispatch key is the text after the last dot of the entity type id, so
                    // "A.B.Requirement" selects the Requirement service.
                    var entityType = row.EntityId.EntityTypeId.Split('.').LastOrDefault();
                    switch (entityType)
                    {
                        case "Activity":
                            {
                                var result = ViewModelService.ExecuteOperation(
                         ActivityModelServiceId,
                         ActivityServiceOperationId,
                                      row
                        ) as ResultViewModel;

                                // The service's StringResult is localized and written as an info
                                // line, whatever it reports.
                                OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize(result.StringResult));
                            }
                            break;
                        case "Requirement":
                            {
                                var result = ViewModelService.ExecuteOperation(
                          RequirementModelServiceId,
                          RequirementServiceOperationId,
                                       row
                         ) as ResultViewModel;
                                OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize(result.StringResult));
                            }
                            break;
                        default:
                            // Any other entity type gets an error line naming the type, and no ics
                            // file is requested for it.
                            OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize($"_MESSAGE_|QueryInstanceDialog_Exceptions_InvalidCalendarType|{entityType}"));
                            break;
                    }
                }
                catch (Exception ex) {             
                    // Exceptions are caught per row, so one failure does not stop the loop; only
                    // the exception message is logged.
                    OutputProvider.Instance.AddMessage(MessageType.Error, ex.Message);
                }
            }
        }
        #endregion
    }
}

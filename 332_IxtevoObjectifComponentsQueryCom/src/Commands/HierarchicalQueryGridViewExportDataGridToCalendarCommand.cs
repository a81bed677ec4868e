/*
 * Creates calendar (.ics) files for the selected or active rows of a hierarchical query grid,
 * searching the whole row tree. Execute collects the rows with AddSelectedRows and asks a server
 * operation whether any of them already has an ics file product. If one does, the user is asked to
 * confirm. CreateIcsFilesFromRows then sends each row to the Activity or Requirement service
 * according to its entity type and writes the localized outcome to the output log.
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
    [CommandPosition(900), CommandRequiredAccessRight]
    public class HierarchicalQueryGridViewExportDataGridToCalendarCommand : ViewModelCommand<HierarchicalQueryGridViewModel>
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

        public override void Execute(HierarchicalQueryGridViewModel contextViewModel, object contextView)
        {
            // Holds the entity ids of the rows on the path from the root to the current row; it is
            // shared by every level of the recursion.
            var currentHierarchy = new Stack<EntityId>();

            var rows = new List<HierarchicalQueryRowViewModel>();
            AddSelectedRows(rows, currentHierarchy, contextViewModel.Rows);

            // The confirmation is asked only when a file product already exists. Declining ends
            // the command before any file is created.
            if (IsAnyIcsFileProductAlreadyExistant(contextViewModel, rows) && !ViewModelService.ViewService.Confirm(LocalizationService.Localize("HierarchicalQueryGrid_CalendarExport_FileProductAlreadyExists_ConfirmQuestion"), LocalizationService.Localize("HierarchicalQueryGrid_CalendarExport_FileProductAlreadyExists_ConfirmCaption"), contextView))
            {
                return;
            }
            CreateIcsFilesFromRows(rows);
        }

        /// <summary>
        /// This is a depth-first walk. A row whose entity id already appears among its ancestors is
        /// skipped together with its subtree, so a hierarchy that repeats an entity cannot recurse
        /// forever; for example, A &gt; B &gt; A adds A and visits B but ignores the inner A.
        /// Children are visited whether or not their parent is selected.
        /// </summary>
        private void AddSelectedRows(List<HierarchicalQueryRowViewModel> selectedRows, Stack<EntityId> currentHierarchy, IEnumerable<HierarchicalQueryRowViewModel> rows)
        {
            foreach (var r in rows)
            {
                if (!currentHierarchy.Contains(r.EntityId))
                {
                    if (r.IsSelected || r.IsActive)
                    {
                        // A row is added only once per entity id, so an entity reached through two
                        // branches appears once, in the position where it was first met.
                        if (!selectedRows.Select(sr => sr.EntityId).Contains(r.EntityId))
                        {
                            selectedRows.Add(r);
                        }
                    }
                    // Pushing before descending and popping afterwards keeps the stack equal to
                    // the ancestor path of the rows being visited.
                    currentHierarchy.Push(r.EntityId);
                    AddSelectedRows(selectedRows, currentHierarchy, r.Rows);
                    currentHierarchy.Pop();
                }
            }
        }

        /// <summary>
        /// Expects the operation to answer with a ResultViewModel whose BooleanResult tells whether
        /// any of the given rows already has a file product.
        /// </summary>
        public bool IsAnyIcsFileProductAlreadyExistant(HierarchicalQueryGridViewModel contextViewModel, List<HierarchicalQueryRowViewModel> rows)
        {
            var result = ViewModelService.ExecuteOperation(
                FileProductModelServiceId,
                FileProductServiceOperationId,
                contextViewModel,
                rows
            ) as ResultViewModel;


            return result.BooleanResult;
        }

        public void CreateIcsFilesFromRows(List<HierarchicalQueryRowViewModel> rows)
        {
            foreach (var row in rows)
            {
                // Each row has its own try block, so a failing row logs its exception message and
                // the remaining rows are still processed.
                try {
                    // The type is the last dot-separated part of the entity type id; for example,
                    // "X.Y.Activity" gives "Activity". An id without dots is used whole.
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
                            // An unsupported type is logged as an error through a message key,
                            // with the type name added as the last pipe-separated part.
                            OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize($"_MESSAGE_|HierarchicalQueryInstanceDialog_Exceptions_InvalidCalendarType|{entityType}"));
                            break;
                    }
                }
                catch (Exception ex)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, ex.Message);
                }

            }
        }
        #endregion
    }
}

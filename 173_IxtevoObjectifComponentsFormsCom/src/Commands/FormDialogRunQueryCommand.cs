/*
 * Runs the query described by a form dialog and shows the resulting grid.
 * QueryGridViewModelToProceed builds the filter conditions from the dialog and saves them as
 * dialog settings. It then runs QueryGridService Query, in the context of the grid the dialog was
 * opened from if there is one, and otherwise in a fresh entity context for the form. Only when a
 * grid comes back does Execute remove and close the dialog and open the grid in the document host.
 * When no grid comes back, the dialog stays open.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight]
    [CommandPosition(2400)]
    [IsSessionContextIndependent]
    public class FormDialogRunQueryCommand : ViewModelCommand<FormDialogModel>
    {
        /// <summary>
        /// These two ids name the operation that produces the result grid, and the next two name
        /// the operation that saves dialog settings.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService";
        private const string OperationId = "Query";

        private const string SettingsModelServiceId = "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService";
        private const string SaveSettingsOperationId = "SaveSettings";

        public override void Execute(FormDialogModel contextViewModel, object contextView)
        {
            var pane = QueryGridViewModelToProceed(contextViewModel);

            if (pane != null)
            {
                // The dialog is removed and closed before the grid is shown. When pane is null
                // this block is skipped, so the user can adjust the filter and try again.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
                ViewModelService.ViewService.CloseView(contextView, true);
                ShowView(contextViewModel, pane);
            }
        }

        public QueryGridViewModel QueryGridViewModelToProceed(FormDialogModel contextViewModel)
        {
            // The filter is built once and used for both the save and the query, so the saved
            // settings match what was executed.
            var queryFilter = QueryInstanceConditionBuilder.CreateQueryCondition(contextViewModel);
            // Settings are saved before the query runs, so they persist even when the query
            // returns no grid.
            ViewModelService.ExecuteOperation(
               SettingsModelServiceId,
               SaveSettingsOperationId,
               contextViewModel,
               contextViewModel,
               queryFilter,
               new List<ViewModel>());

            return QueryViewModel(contextViewModel, queryFilter);
        }

        private QueryGridViewModel QueryViewModel(FormDialogModel contextViewModel, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> queryFilter)
        {
            // This fresh context, initialised with the form's id, is only used when the dialog was
            // not opened from an existing grid.
            ViewModel queryInstance = new EntityContextViewModel();
            queryInstance.Init(contextViewModel.FormEntityId);

            ViewModel context = queryInstance;
            var additionalViewModels = new List<ViewModel>();

            // This is the grid that FormCommandsOpenQueryCommand stored on the dialog, so the
            // query reruns in that grid's context.
            if (contextViewModel.FilteredQueryInstance != null)
            {
                context = contextViewModel.FilteredQueryInstance;
            }

            // The as cast returns null for a missing result or for any result that is not a
            // QueryGridViewModel.
            var returnValue = ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                context,
                context,
                queryFilter,
                additionalViewModels) as QueryGridViewModel;

            return returnValue;
        }

        private void ShowView(FormDialogModel contextViewModel, QueryGridViewModel queryGridViewModel)
        {
            // Execute already filters out null, but ShowView guards on its own.
            if (queryGridViewModel == null)
            {
                return;
            }

            // The final flag is true only when the query ran in a fresh context instead of an
            // existing grid.
            WpfViewService.PaneService.OpenInDocumentContentHost(
                queryGridViewModel, true, true, false, default(DateTime), contextViewModel.FilteredQueryInstance == null);
        }
    }
}

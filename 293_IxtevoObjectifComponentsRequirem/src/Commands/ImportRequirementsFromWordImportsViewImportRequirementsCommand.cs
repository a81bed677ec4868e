/*
 * Moves the Word import dialog from its imports step to its results step. The command is enabled
 * only while at least one listed import is selected. QueryViewModelToProceed runs
 * "CreateRequirementsFromImportsView" on the Word import service, with the dialog model as context
 * and the imports view as input. It stores the returned results view in the dialog and switches
 * the dialog to it. BeginExecute runs Execute on a background task and clears IsWorking when the
 * task ends.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ImportRequirementsFromWordImportsViewImportRequirementsCommand : ProceedToNextViewCmd<ImportRequirementsFromWordImportsViewModel, ImportRequirementsFromWordResultsViewModel>, IAsyncViewModelCommand
    {
        protected string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.WordImportService"; }
        }

        protected string OperationId
        {
            get { return "CreateRequirementsFromImportsView"; }
        }

        public override bool CanExecute(ImportRequirementsFromWordImportsViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel)) return false;
            // Any returns false for an empty list, so with no imports the command stays disabled.
            return contextViewModel.AvailableImports.Any(import => import.IsSelected);
        }

        public override ImportRequirementsFromWordResultsViewModel QueryViewModelToProceed(ImportRequirementsFromWordImportsViewModel contextViewModel)
        {
            // Direct cast: a parent that is not the dialog model throws InvalidCastException
            // instead of returning null.
            var dialogModel = (ImportRequirementsFromWordDialogModel)contextViewModel.ParentViewModel;
            var queryResult = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, dialogModel, new[] { contextViewModel }, System.Linq.Enumerable.Empty<ViewModel>(), false);

            // The "as" cast yields null for any other result type, which becomes the localized
            // error below.
            var resultsView = queryResult as ImportRequirementsFromWordResultsViewModel;
            if (resultsView == null)
            {
                throw new Exception("_MESSAGE_|RequirementsComponent_Exceptions_QueryWordResultsView");
            }

            // The results view is stored on the dialog before switching, because ShowResultsView
            // and the returned value both read it from there.
            dialogModel.ResultsView = resultsView;
            dialogModel.ShowResultsView();

            return dialogModel.ResultsView;
        }

        /// <summary>
        /// Left empty because QueryViewModelToProceed has already switched the dialog through
        /// ShowResultsView.
        /// </summary>
        protected override void ShowView(ImportRequirementsFromWordResultsViewModel viewModelToShow) { }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // Execute runs on a thread-pool task, so exceptions surface only through the
            // continuation below.
            var execution = Task.Factory.StartNew(() => Execute((ImportRequirementsFromWordImportsViewModel)contextViewModel, contextView));
            // ContinueWith with default options runs whether the task faulted or not, so IsWorking
            // is reset in every case; each inner exception is reported separately.
            execution.ContinueWith(a =>
            {
                if (execution.IsFaulted && execution.Exception != null)
                {
                    foreach (var exception in execution.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;
            });
        }
    }
}

/*
 * Moves the Word import dialog from its settings step to its imports step. QueryViewModelToProceed
 * runs "QueryImportRequirementsFromWordImportsView" on the Word import service, passing the dialog
 * model as both context and single input, so the service reads the settings from it. It stores the
 * returned imports view in the dialog and switches to it. Once it is stored, the file product
 * command deletes the server file after the dialog closes. BeginExecute runs Execute on a
 * background task and reports failures when the task ends.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ImportRequirementsFromWordSettingsViewContinueCommand : ProceedToNextViewCmd<ImportRequirementsFromWordSettingsViewModel, ImportRequirementsFromWordImportsViewModel>, IAsyncViewModelCommand
    {
        protected string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.WordImportService"; }
        }

        protected string OperationId
        {
            get { return "QueryImportRequirementsFromWordImportsView"; }
        }

        public override ImportRequirementsFromWordImportsViewModel QueryViewModelToProceed(ImportRequirementsFromWordSettingsViewModel contextViewModel)
        {
            // Direct cast: a parent of another type throws InvalidCastException.
            var dialogModel = (ImportRequirementsFromWordDialogModel)contextViewModel.ParentViewModel;
            var queryResult = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, dialogModel, new[] { dialogModel }, System.Linq.Enumerable.Empty<ViewModel>(), false);

            // Any other result type becomes null and is turned into the localized error below.
            var importView = queryResult as ImportRequirementsFromWordImportsViewModel;
            if (importView == null)
            {
                throw new Exception("_MESSAGE_|RequirementsComponent_Exceptions_QueryWordImportsView");
            }

            // Stored before ShowImportsView, which shows the step held by the dialog model.
            dialogModel.ImportsView = importView;
            dialogModel.ShowImportsView();

            return dialogModel.ImportsView;
        }

        /// <summary>
        /// Empty because the dialog was already switched to the imports step in
        /// QueryViewModelToProceed.
        /// </summary>
        protected override void ShowView(ImportRequirementsFromWordImportsViewModel viewModelToProceed)
        { }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var execution = Task.Factory.StartNew(() => Execute((ImportRequirementsFromWordSettingsViewModel)contextViewModel, contextView));
            // The continuation runs whether or not Execute faulted, so IsWorking never stays set.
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

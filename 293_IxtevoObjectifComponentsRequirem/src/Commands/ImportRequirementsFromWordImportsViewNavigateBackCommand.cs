/*
 * Takes the Word import dialog back from its imports step to its settings step.
 * QueryViewModelToProceed first switches the dialog, then discards both the uploaded server file
 * and the local copy of the document. It returns the dialog's existing settings view, so earlier
 * settings are kept.
 */
using System.IO;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ImportRequirementsFromWordImportsViewNavigateBackCommand : ProceedToNextViewCmd<ImportRequirementsFromWordImportsViewModel, ImportRequirementsFromWordSettingsViewModel>
    {
        private string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.WordImportService"; }
        }

        private string OperationId
        {
            get { return "DeleteServerFile"; }
        }

        public override ImportRequirementsFromWordSettingsViewModel QueryViewModelToProceed(ImportRequirementsFromWordImportsViewModel contextViewModel)
        {
            var dialogModel = (ImportRequirementsFromWordDialogModel)contextViewModel.ParentViewModel;

            // The dialog is switched before the deletions, so a failing server call leaves the
            // settings step already shown.
            dialogModel.ShowSettingsView();

            DeleteFiles(contextViewModel);

            return dialogModel.SettingsView;
        }

        private void DeleteFiles(ImportRequirementsFromWordImportsViewModel importsViewModel)
        {
            // The path is cleared only after the server call returns, so a second back navigation
            // does not request the deletion again.
            if (!string.IsNullOrEmpty(importsViewModel.ServerFilePath))
            {
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, importsViewModel, importsViewModel, System.Linq.Enumerable.Empty<ViewModel>(), true);
                importsViewModel.ServerFilePath = null;
            }
            if (!string.IsNullOrEmpty(importsViewModel.ClientFilePath))
            {
                // A local file that cannot be deleted is left in place; the path is cleared either
                // way, so the open command downloads a fresh copy next time.
                try { File.Delete(importsViewModel.ClientFilePath); }
                catch { }
                importsViewModel.ClientFilePath = null;
            }
        }

        protected override void ShowView(ImportRequirementsFromWordSettingsViewModel viewModelToShow) { }
    }
}

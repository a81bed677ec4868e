/*
 * Adds a command to file products whose name ends in ".doc" or ".docx" that opens the Word
 * requirements import dialog. Execute asks the Word import service for the dialog model. It puts
 * localized text into the settings section names and opens the dialog at its settings step. After
 * ShowDialog returns, it asks the service to delete the uploaded server file if an imports step
 * was ever reached, then drops the dialog model from the view model factory. IsVisible equals
 * CanExecute, so the command is hidden, not disabled, whenever it cannot run.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandContext(typeof(FileProductViewModel))]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FileProductCommandsImportRequirementsFromWordCommand : ExecuteCmd<ViewModel>
    {
        /// <summary>
        /// Export/import right the current user must hold for CanExecute to pass.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.WordImportService"; }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryImportRequirementsFromWordDialog";
            }
        }

        /// <summary>
        /// Only the product the command was started from is refreshed afterwards.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            // Checked after the base rules, so the access-right test in the base class is applied
            // first.
            if (!ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT))
            {
                return false;
            }

            var viewModelName = contextViewModel.TryGetName();
            // A view model without a readable name cannot be matched by extension, so the command
            // is unavailable.
            if (viewModelName == null)
            {
                return false;
            }

            // GetExtension keeps the dot and the original case: "Spec.DOCX" gives ".DOCX" and
            // matches, "Spec.docm" gives ".docm" and fails, and a name with no extension gives an
            // empty string and fails.
            var extension = System.IO.Path.GetExtension(viewModelName);
            return extension.Equals(".docx", StringComparison.InvariantCultureIgnoreCase)
                || extension.Equals(".doc", StringComparison.InvariantCultureIgnoreCase);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The "as" cast yields null when the service returns any other type, which the check
            // below turns into an error.
            var dialogModel = ViewModelService.QueryViewModel(ModelServiceId, OperationId, contextViewModel, GetInputViewModels(contextViewModel), System.Linq.Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), false) as ImportRequirementsFromWordDialogModel;

            // The settings step is required because the section renaming and ShowSettingsView
            // below both work on it.
            if (dialogModel == null || dialogModel.SettingsView == null)
            {
                throw new Exception("_MESSAGE_|ArtefactsFromWordDialog_DataNotFound");
            }

            var section = LocalizationService.Localize("ImportRequirementsFromWord_Section");
            // Sections with a null or empty name are skipped, so Replace is never called on null.
            foreach (var sectionViewModel in dialogModel.SettingsView.Sections.Where(s => !string.IsNullOrEmpty(s.Name)))
            {
                // Every "{{Section}}" marker is replaced; for example "{{Section}} options"
                // becomes the localized section text followed by " options".
                sectionViewModel.Name = sectionViewModel.Name.Replace("{{Section}}", section);
            }

            dialogModel.ShowSettingsView();

            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

            // ImportsView is only assigned when the settings step's continue command succeeded, so
            // the server file is deleted only if an upload could have happened.
            if (dialogModel.ImportsView != null)
            {
                ViewModelService.ExecuteOperation(ModelServiceId, "DeleteServerFile", dialogModel.ImportsView, dialogModel.ImportsView, System.Linq.Enumerable.Empty<ViewModel>(), true);
            }

            // Runs after the dialog and cleanup, releasing the dialog model and all steps held by
            // it.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
        }
    }
}

/*
 * Exports one element of several entity kinds to a local file chosen by the user. Execute asks for
 * a target path, runs the server ExportElement operation in a conversation, and streams the server
 * file it names into a local FileStream. It then calls DeleteTempExportFile and commits. On any
 * exception it rolls back and records the error. The cursor is reset in every case. Finally the
 * helper view model used to build the default name is removed from the factory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Glossary")]
    public class ExportGenericCommandsExportElementCommand : GenericExecuteCmd
    {
        /// <summary>
        /// CanExecute checks this flag before it enables the export.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT = ExportImportRights.SxmiExport;

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService"; }
        }

        protected override string OperationId
        {
            get { return "ExportElement"; }
        }

        /// <summary>
        /// Only the context view model is returned for refreshing, not its parents or children.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> {contextViewModel};
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return contextViewModel != null && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_EXPORT);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // This view model is needed only for its Name in the suggested file name and for the
            // cleanup at the end of the method.
            ExportElementViewModel exportElementViewModel = (ExportElementViewModel) ViewModelService.QueryViewModel(typeof(ExportElementViewModel), DevianceContextEntityId, 1, null);
            // The time uses hyphens instead of colons because colons are not allowed in Windows
            // file names.
            string format = string.Format("{0:yyyy-MM-dd HH-mm-ss}", DateTime.Now);
            string defaultFileName = $"{exportElementViewModel.Name} ({format})";
            // The name is passed by ref, so after the user confirms it holds the path they chose.
            // If the dialog is cancelled, no export runs, but the helper view model is still
            // removed below.
            if (WpfViewService.ApplicationService.ShowSaveFileDialog(LocalizationService.Localize("RevisionService_ExportRevision_SaveFileDialogFilter"), ref defaultFileName))
            {
                // Every server call below uses this conversation, so it is committed only after
                // the download and the temp file deletion both succeed.
                var conversationData = ViewModelService.StartConversation();
                try
                {
                    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, null);

                    OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_ExportElement_Started"));
                    // The result's FilePath names the server-side export file that is downloaded
                    // next.
                    var result = (ExportPackagesDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                        DevianceContextEntityId, contextViewModel, new List<ViewModel>(), GetExecuteAsync(contextViewModel),
                        conversationData);
                    // FileMode.Create overwrites an existing file at the chosen path.
                    using (var fs = new FileStream(defaultFileName, FileMode.Create,
                        FileAccess.Write))
                    {
                        ViewModelService.GetLargeData(fs, result.FilePath, conversationData);
                    }

                    // This runs after the using block has closed the local stream, so the local
                    // file is complete before the server copy is removed.
                    ViewModelService.ExecuteOperation(ModelServiceId, "DeleteTempExportFile", result, result, new List<ViewModel>(), false, conversationData);
                    ViewModelService.CommitConversation(conversationData);
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
                }
                catch (Exception e)
                {
                    // Any failure, including a local file error, rolls back the conversation and
                    // appends a failure note to the started message.
                    ViewModelService.RollbackConversation(conversationData);
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Failed"));
                    ErrorProvider.Instance.AddError(e);
                }
                finally
                {
                    // The busy cursor set above is released here on both success and failure.
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }

            if (exportElementViewModel != null)
                ViewModelFactory.RemoveViewModelInstanceFromFactory(exportElementViewModel, true);
        }
    }
}

/*
 * Exports an element group to a file the user chooses. Execute reads the group's name for the
 * default file name. Inside one read-write conversation it runs the replication service's
 * ExportElementGroup operation, copies the file named by FilePath into the chosen local file,
 * deletes the temporary export and commits. Any error rolls the conversation back, marks the
 * output line failed and goes to the error provider instead of being thrown. The context view
 * model is removed from the factory at the end whether or not the user confirmed the save dialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.IO;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(1100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ElementGroupCommandsExportCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService"; }
        }

        protected override string OperationId
        {
            get { return "ExportElementGroup"; }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var elementGroupViewModel =
                ViewModelService.QueryViewModel<ElementGroupViewModel>(DevianceContextEntityId,
                    ViewModelUsage.RequestedEntityData);
            // Hyphens instead of colons in the time keep the name valid as a Windows file name;
            // the default name is the group name followed by this timestamp in parentheses.
            var dateTime = $"{DateTime.Now:yyyy-MM-dd HH-mm-ss}";
            var fileName = $"{elementGroupViewModel.Name} ({dateTime})";
            // fileName is passed by ref, so after a confirmed dialog it holds the path the user
            // picked; a cancelled dialog skips the whole export.
            if (WpfViewService.ApplicationService.ShowSaveFileDialog(LocalizationService.Localize("RevisionService_ExportRevision_SaveFileDialogFilter"), ref fileName))
            {
                var currentConversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
                try
                {
                    // The cursor is forced to normal during the export and is restored in the
                    // finally block on every path.
                    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Normal);
                    OutputProvider.Instance.AddMessage(
                        LocalizationService.Localize("ReplicationService_ExportElementGroup_Started"));
                    // The context view model serves as both context and input; the result is cast
                    // directly to ExportPackagesDialogModel, whose FilePath names the file to
                    // fetch.
                    var exportPackagesDialogModel = (ExportPackagesDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, new List<ViewModel>(), GetExecuteAsync(contextViewModel), currentConversation);
                    // FileMode.Create overwrites any existing file at the chosen path; the stream
                    // is closed before the temporary export is deleted.
                    using (var output = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                        ViewModelService.GetLargeData(output, exportPackagesDialogModel.FilePath,
                            currentConversation);

                    ViewModelService.ExecuteOperation(ModelServiceId, "DeleteTempExportFile",
                        exportPackagesDialogModel, exportPackagesDialogModel, new List<ViewModel>(), false,
                        currentConversation);
                    // Commit comes last, so a failure while downloading or deleting rolls back the
                    // whole conversation.
                    ViewModelService.CommitConversation(currentConversation);
                    OutputProvider.Instance.AddToLastMessage(
                        LocalizationService.Localize("OutputProvider_Succeeded"));
                }
                catch (Exception ex)
                {
                    ViewModelService.RollbackConversation(currentConversation);
                    OutputProvider.Instance.AddToLastMessage(
                        LocalizationService.Localize("OutputProvider_Failed"));
                    ErrorProvider.Instance.AddError(ex);
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }
    }
}

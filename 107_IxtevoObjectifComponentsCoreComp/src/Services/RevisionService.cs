/*
 * Restores and exports revisions of elements, element groups and diagrams by calling named
 * operations on one remote revision service through ViewModelService. The element and
 * element-group variants queue their work on a TaskWrapper background task. They report progress
 * by setting status properties, found by reflection, on the grandparent of the revision view
 * model; any property that is missing is skipped. The diagram variants run on the calling thread
 * and report through a wait cursor and the output provider instead. Every export keeps a fixed
 * order within one conversation: run the export operation, download its file to the chosen path,
 * delete the server copy, then commit. An exception at any step rolls the conversation back and
 * records the error in ErrorProvider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Threading;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services {
    public static class RevisionService {
        /// <summary>
        /// Every call in this class goes to this model service, and the operation IDs below pick
        /// the call. The element-group operations pass their IDs as inline strings instead.
        /// </summary>
        private const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
        private const string RESTORE_OPERATION_ID = "RestoreRevision";
        private const string EXPORT_OPERATION_ID = "ExportRevision";
        private const string RESTOREDIAGRAM_OPERATION_ID = "RestoreLastDiagramRevision";
        private const string EXPORTDIAGRAM_OPERATION_ID = "ExportDiagramRevision";
        /// <summary>
        /// Used after each export to remove the server-side file once it has been downloaded into
        /// the local file.
        /// </summary>
        private const string DELETE_OPERATION_ID = "DeleteTmpFile";

        /// <summary>
        /// Overload that always asks the user before restoring.
        /// </summary>
        public static void RestoreRevision(ElementHistoryEntryViewModel revisionViewModel) {
            RestoreRevision(revisionViewModel, true);
        }

        /// <summary>
        /// With confirm false the question is skipped; otherwise the restore runs only if the user
        /// accepts. The work is queued on a background task, so this returns before the restore
        /// ends, and failures reach the user through the dialog flags and ErrorProvider, not as
        /// exceptions to the caller.
        /// </summary>
        public static void RestoreRevision(ElementHistoryEntryViewModel revisionViewModel, bool confirm) {
            if (!confirm || ViewModelService.ViewService.Confirm(LocalizationService.Localize("RevisionService_RestoreRevision_Question"), LocalizationService.Localize("RevisionService_RestoreRevision_Caption"), revisionViewModel)) {
                TaskWrapper.Instance.StartNew(() => {
                    // The dialog and each looked-up property may be null; SetPropertyValue then
                    // does nothing, so the restore still runs, just without status feedback.
                    ViewModel? revisionDialogModel = GetRevisionDialogModel(revisionViewModel);
                    PropertyInfo? isRevisionCommandWorking = GetRevisionDialogProperty(revisionDialogModel, "IsRevisionCommandWorking");
                    PropertyInfo? operationFailed = GetRevisionDialogProperty(revisionDialogModel, "OperationFailed");
                    PropertyInfo? operationSucceeded = GetRevisionDialogProperty(revisionDialogModel, "OperationSucceeded");
                    PropertyInfo? operationStatus = GetRevisionDialogProperty(revisionDialogModel, "OperationStatus");
                    try {
                        // Both result flags are cleared before the busy flag is raised, so a
                        // previous run's result is not shown while this one is working.
                        SetPropertyValue(operationSucceeded, revisionDialogModel, false);
                        SetPropertyValue(operationFailed, revisionDialogModel, false);
                        SetPropertyValue(isRevisionCommandWorking, revisionDialogModel, true);

                        // The revision view model is passed as both target and argument, and no
                        // conversation is given, unlike the export paths.
                        ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, RESTORE_OPERATION_ID, revisionViewModel, revisionViewModel, new List<ViewModel>());

                        SetPropertyValue(operationSucceeded, revisionDialogModel, true);
                        SetPropertyValue(operationStatus, revisionDialogModel, LocalizationService.Localize("RevisionService_RestoreRevision_Succeeded"));
                    }
                    catch (Exception exception) {
                        // OperationSucceeded stays false here, since it was cleared before the
                        // operation and is set only after the operation returns.
                        SetPropertyValue(operationFailed, revisionDialogModel, true);
                        SetPropertyValue(operationStatus, revisionDialogModel, LocalizationService.Localize("RevisionService_RestoreRevision_Failed"));
                        ErrorProvider.Instance.AddError(new GeneralError(exception));
                    }
                    finally {
                        // Runs on success and on failure alike, so the dialog is never left in the
                        // working state.
                        SetPropertyValue(isRevisionCommandWorking, revisionDialogModel, false);
                    }
                }, CancellationToken.None);
            }
        }

        /// <summary>
        /// Goes two levels up: the parent of the revision's parent is taken as the dialog. Returns
        /// null when the revision or its direct parent is null; the grandparent it returns may
        /// itself be null.
        /// </summary>
        private static ViewModel? GetRevisionDialogModel(ElementHistoryEntryViewModel revisionViewModel) {
            if (revisionViewModel is null || revisionViewModel.ParentViewModel is null) {
                return null;
            }

            return revisionViewModel.ParentViewModel.ParentViewModel;
        }

        /// <summary>
        /// Does nothing when the property or the dialog is missing, so dialogs that lack some
        /// status properties still work. A value whose type does not fit the property makes
        /// SetValue throw.
        /// </summary>
        private static void SetPropertyValue(PropertyInfo? property, ViewModel? dialogModel, object value) {
            if (property is null || dialogModel is null) {
                return;
            }
            property.SetValue(dialogModel, value);
        }

        /// <summary>
        /// Looks up a public instance property by name on the dialog's runtime type. Returns null
        /// for an empty name, a null dialog, or a type with no such property.
        /// </summary>
        private static PropertyInfo? GetRevisionDialogProperty(ViewModel? dialogModel, string propertyName) {
            if (string.IsNullOrEmpty(propertyName) || dialogModel is null) {
                return null;
            }

            return dialogModel.GetType().GetProperty(propertyName);
        }

        public static void ExportRevision(ElementHistoryEntryViewModel revisionViewModel) {
            // Started before the save dialog so that the background task below can capture and
            // reuse this conversation.
            ConversationData conversation = ViewModelService.StartConversation();
            // The revision date is read as UTC and converted to local time, then formatted as
            // yyyyMMddhhmmss for the suggested name "<Name> (<timestamp>)".
            string timestampInTimeZone = string.Format("{0:yyyyMMddhhmmss}", TimeZoneInfo.ConvertTime(revisionViewModel.Date, TimeZoneInfo.Utc, TimeZoneInfo.Local));
            string filePath = String.Format("{0} ({1})", revisionViewModel.Name, timestampInTimeZone);
            // filePath goes in by ref as the suggested name and comes back as the path the user
            // chose. Nothing is queued if the dialog is cancelled.
            if (WpfViewService.ApplicationService.ShowSaveFileDialog(LocalizationService.Localize("RevisionService_ExportRevision_SaveFileDialogFilter"), ref filePath)) {
                TaskWrapper.Instance.StartNew(() => {
                    ViewModel? revisionDialogModel = GetRevisionDialogModel(revisionViewModel);
                    PropertyInfo? isRevisionCommandWorking = GetRevisionDialogProperty(revisionDialogModel, "IsRevisionCommandWorking");
                    PropertyInfo? operationFailed = GetRevisionDialogProperty(revisionDialogModel, "OperationFailed");
                    PropertyInfo? operationSucceeded = GetRevisionDialogProperty(revisionDialogModel, "OperationSucceeded");
                    PropertyInfo? operationStatus = GetRevisionDialogProperty(revisionDialogModel, "OperationStatus");
                    try {
                        SetPropertyValue(operationSucceeded, revisionDialogModel, false);
                        SetPropertyValue(operationFailed, revisionDialogModel, false);
                        SetPropertyValue(isRevisionCommandWorking, revisionDialogModel, true);

                        // Kick of the export operation to the server, get back a file info VM that describes where to download the file
                        // The file should be deleted after download
                        var fileInfo = (FileInfoViewModel)ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, EXPORT_OPERATION_ID, revisionViewModel, revisionViewModel, new List<ViewModel>(), false, conversation);

                        // Download and save the file using the file info
                        using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write)) {
                            // FileMode.Create overwrites an existing file at the chosen path. The
                            // using block closes the local file before the server copy is deleted.
                            ViewModelService.GetLargeData(stream, fileInfo.FilePath, conversation);
                        }

                        // Delete the file from the server
                        ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, DELETE_OPERATION_ID, fileInfo, fileInfo, new List<ViewModel>(), false, conversation);

                        // The commit comes only after both the download and the server delete have
                        // succeeded.
                        ViewModelService.CommitConversation(conversation);
                        SetPropertyValue(operationSucceeded, revisionDialogModel, true);
                        SetPropertyValue(operationStatus, revisionDialogModel, LocalizationService.Localize("RevisionService_ExportRevision_Succeeded"));
                    }
                    catch (Exception exception) {
                        // Any failure in the export, the download or the delete rolls back the
                        // whole conversation before the dialog shows the failure.
                        ViewModelService.RollbackConversation(conversation);
                        SetPropertyValue(operationFailed, revisionDialogModel, true);
                        SetPropertyValue(operationStatus, revisionDialogModel, LocalizationService.Localize("RevisionService_ExportRevision_Failed"));
                        ErrorProvider.Instance.AddError(new GeneralError(exception));
                    }
                    finally {
                        SetPropertyValue(isRevisionCommandWorking, revisionDialogModel, false);
                    }
                }, CancellationToken.None);
            }
        }

        /// <summary>
        /// Runs synchronously. The wait cursor and an output message stand in for the dialog status
        /// properties used by the element variants.
        /// </summary>
        public static void RestoreLastDiagramRevision(DiagramViewModel diagramModel) {
            try {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
                // Adds a start message; AddToLastMessage then appends the success or failure text
                // to that same message.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("RevisionService_RestoreLastRevision_Started"));
                ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, RESTOREDIAGRAM_OPERATION_ID, diagramModel, diagramModel, new List<ViewModel>());
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
            }
            catch (Exception exception) {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                ErrorProvider.Instance.AddError(new GeneralError(exception));
            }
            finally {
                // The cursor override is reset whether the restore succeeded or threw.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Unlike ExportRevision, this suggests no file name and does not move the work to a
        /// background task, so the caller blocks until the download finishes.
        /// </summary>
        public static void ExportDiagramRevision(DiagramViewModel diagramModel) {
            ConversationData conversation = ViewModelService.StartConversation();
            try {
                // Starts empty, so the save dialog offers no suggested name.
                string filePath = string.Empty;
                if (WpfViewService.ApplicationService.ShowSaveFileDialog(LocalizationService.Localize("RevisionService_ExportRevision_SaveFileDialogFilter"), ref filePath)) {
                    // The wait cursor is set only after a path is chosen; the finally block resets
                    // the override on every path anyway.
                    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
                    OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("RevisionService_ExportRevision_Started"));

                    // Kick of the export operation to the server, get back a file info VM that describes where to download the file
                    // The file should be deleted after download
                    var fileInfo = (FileInfoViewModel)ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, EXPORTDIAGRAM_OPERATION_ID, diagramModel, diagramModel, new List<ViewModel>(), false, conversation);

                    // Download and save the file using the file info
                    using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write)) {
                        ViewModelService.GetLargeData(stream, fileInfo.FilePath, conversation);
                    }

                    // Delete the file from the server
                    ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, DELETE_OPERATION_ID, fileInfo, fileInfo, new List<ViewModel>(), false, conversation);

                    // Same order as ExportRevision: the commit follows a successful download and
                    // server delete.
                    ViewModelService.CommitConversation(conversation);
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                }
            }
            catch (Exception exception) {
                // The try also covers the save dialog and file creation, so exceptions from those
                // steps roll the conversation back too.
                ViewModelService.RollbackConversation(conversation);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                ErrorProvider.Instance.AddError(new GeneralError(exception));
            }
            finally {
                // Runs even when the dialog was cancelled and no cursor override was set.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Overload that always asks before restoring, like RestoreRevision, but calls the
        /// element-group restore operation.
        /// </summary>
        public static void RestoreElementGroupRevision(ElementHistoryEntryViewModel revisionViewModel) {
            RestoreElementGroupRevision(revisionViewModel, true);
        }

        /// <summary>
        /// Follows RestoreRevision step for step and reuses its localized question and status
        /// texts; only the operation name differs.
        /// </summary>
        public static void RestoreElementGroupRevision(ElementHistoryEntryViewModel revisionViewModel, bool confirm) {
            if (!confirm || ViewModelService.ViewService.Confirm(LocalizationService.Localize("RevisionService_RestoreRevision_Question"), LocalizationService.Localize("RevisionService_RestoreRevision_Caption"), revisionViewModel)) {
                TaskWrapper.Instance.StartNew(() => {
                    ViewModel? revisionDialogModel = GetRevisionDialogModel(revisionViewModel);
                    PropertyInfo? isRevisionCommandWorking = GetRevisionDialogProperty(revisionDialogModel, "IsRevisionCommandWorking");
                    PropertyInfo? operationFailed = GetRevisionDialogProperty(revisionDialogModel, "OperationFailed");
                    PropertyInfo? operationSucceeded = GetRevisionDialogProperty(revisionDialogModel, "OperationSucceeded");
                    PropertyInfo? operationStatus = GetRevisionDialogProperty(revisionDialogModel, "OperationStatus");
                    try {
                        SetPropertyValue(operationSucceeded, revisionDialogModel, false);
                        SetPropertyValue(operationFailed, revisionDialogModel, false);
                        SetPropertyValue(isRevisionCommandWorking, revisionDialogModel, true);

                        // The operation ID is given inline here instead of through a constant.
                        ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, "RestoreElementGroupRevision", revisionViewModel, revisionViewModel, new List<ViewModel>());

                        SetPropertyValue(operationSucceeded, revisionDialogModel, true);
                        SetPropertyValue(operationStatus, revisionDialogModel, LocalizationService.Localize("RevisionService_RestoreRevision_Succeeded"));
                    }
                    catch (Exception exception) {
                        SetPropertyValue(operationFailed, revisionDialogModel, true);
                        SetPropertyValue(operationStatus, revisionDialogModel, LocalizationService.Localize("RevisionService_RestoreRevision_Failed"));
                        ErrorProvider.Instance.AddError(new GeneralError(exception));
                    }
                    finally {
                        SetPropertyValue(isRevisionCommandWorking, revisionDialogModel, false);
                    }
                }, CancellationToken.None);
            }
        }

        /// <summary>
        /// Follows ExportRevision, with the same suggested name, background task, conversation and
        /// status flags, but runs the element-group export operation.
        /// </summary>
        public static void ExportElementGroupRevision(ElementHistoryEntryViewModel revisionViewModel) {
            ConversationData conversation = ViewModelService.StartConversation();
            string timestampInTimeZone = string.Format("{0:yyyyMMddhhmmss}", TimeZoneInfo.ConvertTime(revisionViewModel.Date, TimeZoneInfo.Utc, TimeZoneInfo.Local));
            string filePath = String.Format("{0} ({1})", revisionViewModel.Name, timestampInTimeZone);
            if (WpfViewService.ApplicationService.ShowSaveFileDialog(LocalizationService.Localize("RevisionService_ExportRevision_SaveFileDialogFilter"), ref filePath)) {
                TaskWrapper.Instance.StartNew(() => {
                    ViewModel? revisionDialogModel = GetRevisionDialogModel(revisionViewModel);
                    PropertyInfo? isRevisionCommandWorking = GetRevisionDialogProperty(revisionDialogModel, "IsRevisionCommandWorking");
                    PropertyInfo? operationFailed = GetRevisionDialogProperty(revisionDialogModel, "OperationFailed");
                    PropertyInfo? operationSucceeded = GetRevisionDialogProperty(revisionDialogModel, "OperationSucceeded");
                    PropertyInfo? operationStatus = GetRevisionDialogProperty(revisionDialogModel, "OperationStatus");
                    try {
                        SetPropertyValue(operationSucceeded, revisionDialogModel, false);
                        SetPropertyValue(operationFailed, revisionDialogModel, false);
                        SetPropertyValue(isRevisionCommandWorking, revisionDialogModel, true);

                        // Kick of the export operation to the server, get back a file info VM that describes where to download the file
                        // The file should be deleted after download
                        var fileInfo = (FileInfoViewModel)ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, "ExportElementGroupRevision", revisionViewModel, revisionViewModel, new List<ViewModel>(), false, conversation);

                        // Download and save the file using the file info
                        using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write)) {
                            ViewModelService.GetLargeData(stream, fileInfo.FilePath, conversation);
                        }

                        // Delete the file from the server
                        ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, DELETE_OPERATION_ID, fileInfo, fileInfo, new List<ViewModel>(), false, conversation);

                        // The commit follows a successful download and server delete.
                        ViewModelService.CommitConversation(conversation);
                        SetPropertyValue(operationSucceeded, revisionDialogModel, true);
                        SetPropertyValue(operationStatus, revisionDialogModel, LocalizationService.Localize("RevisionService_ExportRevision_Succeeded"));
                    }
                    catch (Exception exception) {
                        // Rolls back the conversation shared with the export and delete calls.
                        ViewModelService.RollbackConversation(conversation);
                        SetPropertyValue(operationFailed, revisionDialogModel, true);
                        SetPropertyValue(operationStatus, revisionDialogModel, LocalizationService.Localize("RevisionService_ExportRevision_Failed"));
                        ErrorProvider.Instance.AddError(new GeneralError(exception));
                    }
                    finally {
                        SetPropertyValue(isRevisionCommandWorking, revisionDialogModel, false);
                    }
                }, CancellationToken.None);
            }
        }
    }
}

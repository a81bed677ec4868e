/*
 * Exports the activity's project plan to a file the user picks. A configuration dialog is shown
 * first. A server operation then generates the export from the dialog model plus the current plan
 * view model, and the result is streamed into the chosen local file. Execute opens a read-write
 * conversation and hands it to ExecuteGeneration, which runs generation, download, temporary-file
 * cleanup, commit and file opening in that order. A failure anywhere in that chain is wrapped with
 * a localized message, caught in Execute, logged and reported, and the conversation is rolled
 * back.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Export Project Plan to Visio file
    /// </summary>
    [CommandPosition(2500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ActivityCommandsExportToVisioCommand : GenericExecuteWithDialogCmd<ActivityExportToVisioKonfigurationViewModel>
    {
        /// <summary>
        /// Service and operation used only to remove the server-side temporary file after the
        /// download; they differ from the export service named by ModelServiceId.
        /// </summary>
        private const string CORE_MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
        private const string DELETE_OPERATION_ID = "DeleteTmpFile";

        /// <summary>
        /// VisioExport-Service IDs
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.VisioExportService";

        /// <summary>
        /// VisioExport-Service OperationId
        /// </summary>
        protected override string OperationId => "ExportToVisio";

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The context's name is copied into the dialog model so the file dialog can propose
            // '<name>.vdx'.
            var activityExportToVisioKonfigurationViewModel = QueryDialog(contextViewModel);
            activityExportToVisioKonfigurationViewModel.ContextActivityName = contextViewModel.TryGetName();

            // Cancelling the dialog ends the command before any message is written or conversation
            // started.
            if (!ViewModelService.ViewService.ShowDialog(activityExportToVisioKonfigurationViewModel, contextView))
            {
                return;
            }
            OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("ExportToVisio_Start"));

            // The conversation scopes the server calls below; ExecuteGeneration commits it on
            // success and the catch rolls it back on any exception.
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                ExecuteGeneration(contextViewModel, activityExportToVisioKonfigurationViewModel, conversation);
            }
            catch (Exception ex)
            {
                // Exceptions arriving here already carry a localized message from
                // ExecuteGeneration; the log keeps the full exception, while the user sees a
                // failure naming the target file.
                ErrorProvider.Instance.LogError(ex.Message, ex);
                var message = LocalizationService.BuildMessage("ExportToVisio_Failed",
                    activityExportToVisioKonfigurationViewModel.Filename);
                ErrorProvider.Instance.AddError(new GeneralError(message, ""));
                ViewModelService.RollbackConversation(conversation);
            }
        }

        private void ExecuteGeneration(ViewModel contextViewModel,
            ActivityExportToVisioKonfigurationViewModel dialogModel, ConversationData conversation)
        {
            // The same list goes to the generation operation and later to the delete operation.
            var resultViewModel = this.GetInputViewModels(contextViewModel, dialogModel);

            FileInfoViewModel fileInfo;
            try
            {
                fileInfo = ExecuteGenerationOperation(dialogModel, resultViewModel);
            }
            catch (Exception ex)
            {
                throw new Exception(LocalizationService.BuildMessage("ExportToVisio_Failed", dialogModel.Filename), ex);
            }

            try
            {
                // Download failures get their own message, distinct from generation failures.
                CreateFile(dialogModel, conversation, fileInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(LocalizationService.BuildMessage("ExportToVisio_SaveFileFailed", dialogModel.Filename), ex);
            }
            finally
            {
                // Runs whether or not the download succeeded, so the server temporary file is
                // removed in both cases; it is reached only after generation has produced
                // fileInfo.
                DeleteTmpFilOnServer(fileInfo, resultViewModel);
            }

            // Commit comes only after the local file is written, so a failed download leaves the
            // conversation for Execute to roll back.
            ViewModelService.CommitConversation(conversation);
            OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("ExportToVisio_Done"));
            Process.Start(dialogModel.Filename);
        }
        /// <summary>
        /// Gets the InputViewModels for operation 'ExportToVisio'.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="dialogModel">The dialog model.</param>
        /// <returns>The Input view models.</returns>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel, ActivityExportToVisioKonfigurationViewModel dialogModel)
        {
            // The dialog model always comes first; the plan view model is appended only when it is
            // one of the three listed plan types, otherwise the list holds just the dialog model.
            var inputViewModels = new List<ViewModel>();
            inputViewModels.Add(dialogModel);

            var ganttViewModel = ProjectPlanViewModelUtil.GetGanttViewModel(contextViewModel);
            if (ganttViewModel is ActivityProjectPlanViewModel ||
                ganttViewModel is ProjectPlanWithWorkloadChartViewModel ||
                ganttViewModel is ProjectPlanViewModel)
            {
                inputViewModels.Add(ganttViewModel);

            }
            return inputViewModels;
        }

        private void DeleteTmpFilOnServer(FileInfoViewModel fileInfo, IEnumerable<ViewModel> resultViewModel)
        {
            // fileInfo is passed both as context and as input to the core delete operation.
            ViewModelService.ExecuteOperation(CORE_MODEL_SERVICE_ID, DELETE_OPERATION_ID, fileInfo, fileInfo, resultViewModel, false);
        }

        private FileInfoViewModel ExecuteGenerationOperation(ViewModel contextViewModel, IEnumerable<ViewModel> resultViewModels)
        {
            // The server result is cast straight to FileInfoViewModel; the view model list fills
            // both slots after DevianceContextEntityId.
            return (FileInfoViewModel)ViewModelService.ExecuteOperation(
                this.ModelServiceId,
                this.OperationId,
                contextViewModel,
                this.DevianceContextEntityId,
                resultViewModels,
                resultViewModels,
                false);
        }

        private static void CreateFile(ActivityExportToVisioKonfigurationViewModel dialogModel, ConversationData conversation, FileInfoViewModel fileInfo)
        {
            // create empty file
            using (FileStream fs = new FileStream(dialogModel.Filename, FileMode.Create, FileAccess.Write))
            {
                // FileMode.Create truncates an existing file of that name; the using block closes
                // the stream even if the transfer throws.
                ViewModelService.GetLargeData(fs, fileInfo.FilePath, conversation);
            }
        }


    }

}

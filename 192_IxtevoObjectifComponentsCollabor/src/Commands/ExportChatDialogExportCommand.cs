/*
 * Writes a chat export to the text file chosen in the export dialog. Execute starts the export on
 * a background task and closes the dialog at once without waiting. The text comes from the
 * ExportChatService's ExportChatAsText operation, with a placeholder replaced by a localized
 * label. The task's outcome is then appended to the info message written when it started.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ExportChatDialogExportCommand : ExecuteCmd<ExportChatDialogModel>
    {
        #region Const

        private const string ExportChatModelServiceId = "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.ExportChatService";
        private const string ExportChatOperationId = "ExportChatAsText";

        #endregion

        #region ExecuteCmd

        protected override string ModelServiceId => ExportChatModelServiceId;
        protected override string OperationId => ExportChatOperationId;

        protected override List<ViewModel> GetViewModelsToRefresh(ExportChatDialogModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ExportChatDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        #endregion

        #region ViewModelCommand<ExportChatDialogModel>

        public override void Execute(ExportChatDialogModel contextViewModel, object contextView)
        {
            // The returned task is not awaited, so the dialog closes while the file may still be
            // being written.
            ExportAsync(contextViewModel);
            ViewModelService.ViewService.CloseView(contextView);
        }

        private Task ExportAsync(ExportChatDialogModel contextViewModel)
        {
            // Written first so that the continuation's AddToLastMessage can append success or
            // failure to it. An output message written in between would receive that suffix
            // instead.
            OutputProvider.Instance.AddMessage(MessageType.Info, string.Format(LocalizationService.Localize("ChatExport_Started"), contextViewModel.Name)); 

            return Task.Factory.StartNew(() =>
            {
                // The service call and the file write both run inside the task. An exception from
                // either one, for example an empty FilePath, faults the task and is reported below
                // rather than thrown to Execute.
                File.WriteAllText(contextViewModel.FilePath, Export(contextViewModel));
            }).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Failed"));
                    ErrorProvider.Instance.AddError(task.Exception);
                }
                else
                {
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
                }
            });
        }

        #endregion

        #region Methods

        public string Export(ViewModel contextViewModel)
        {
            // Every "_SHAREDELEMENT_" marker in the returned text becomes the localized
            // shared-element label. For example, "A: _SHAREDELEMENT_" turns into "A: " followed by
            // that label.
            return (ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, new List<ViewModel>(), new List<ViewModel>()) as ResultViewModel).StringResult.Replace("_SHAREDELEMENT_", LocalizationService.Localize("Messenger_SharedElement").ToString());
        }

        #endregion
    }
}

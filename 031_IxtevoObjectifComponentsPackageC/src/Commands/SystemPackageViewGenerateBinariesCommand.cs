/*
 * Generates a binary package for a system package view model inside a read-write conversation.
 * Execute records the start time, opens the conversation and forces a wait cursor. It then calls
 * GeneratePackage.Generate with GenerateKind.GenerateBinaryPackage, the conversation, the view
 * model, the ProgrammingService identifier and the operation GetPackageInfo. Success commits the
 * conversation, while any exception is reported to the output and error providers and rolls it
 * back. In every case that reaches the try, the elapsed time is written to the output and the
 * cursor override is reset.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(4600)]
    public class SystemPackageViewGenerateBinariesCommand : ExecuteCmd<SystemPackageViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ProgrammingComponent.ProgrammingServices.ProgrammingService";
        protected override string OperationId => "GetPackageInfo";

        /// <summary>
        /// Only the package view model itself is listed for refresh.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(SystemPackageViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(SystemPackageViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(SystemPackageViewModel contextViewModel, object contextView)
        {
            DateTime startTime = DateTime.Now;
            bool isOk = false;
            // The conversation is opened before the try block. If StartConversation throws, no
            // cursor change, rollback, error entry or duration message follows.
            ConversationData transactionId = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            // The flag is set on the conversation before any generation work runs in it.
            transactionId.ClearSessionAfterOperationCompleted = true;

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
                bool executeAsync = GetExecuteAsync(contextViewModel);
                // Of the two generate commands, only this GenerateKind and the command position
                // differ. The executeAsync value comes from GetExecuteAsync, which defers to the
                // base.
                GeneratePackage.Generate(GenerateKind.GenerateBinaryPackage, transactionId, contextViewModel, ModelServiceId, OperationId, executeAsync);
                ViewModelService.CommitConversation(transactionId);
                // isOk becomes true only after the commit returns. So the catch block sees it
                // false for any failure in the cursor change, generation or commit, and rolls back
                // in each of those cases.
                isOk = true;
            }
            catch (Exception ex)
            {
                // Appends a failure note to the last output message. It then records a
                // GeneralError whose message names the package and whose detail is the exception
                // text. The exception is not rethrown.
                string errorMessage = LocalizationService.BuildMessage("OutputProvider_Failed");
                OutputProvider.Instance.AddToLastMessage(errorMessage);

                string message = LocalizationService.BuildMessage("PackageComponent_Messages_GeneratingXFailed", contextViewModel.Name);
                ErrorProvider.Instance.AddError(new GeneralError(message, ex.Message));

                if (!isOk)
                    ViewModelService.RollbackConversation(transactionId);
            }
            finally
            {
                // Duration uses local wall-clock time. For example, a run from 10:00:00.0 to
                // 10:00:02.5 gives a TimeSpan that prints as 00:00:02.5000000.
                TimeSpan duration = DateTime.Now - startTime;
                string durationMessage = LocalizationService.BuildMessage("OutputProvider_Duration", duration.ToString());
                OutputProvider.Instance.AddMessage(durationMessage);

                // Sits in finally so the wait cursor is cleared after success and failure alike.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}

/*
 * Generates a code package with assembly references for a system package view model, inside a
 * read-write conversation. Execute opens the conversation, forces a wait cursor and calls
 * GeneratePackage.Generate with GenerateKind.GenerateCodePackageWithAssemblyRefs, the
 * ProgrammingService identifier and the operation GetPackageInfo. A successful run commits the
 * conversation. Any exception is logged to the output and error providers and the conversation is
 * rolled back. Afterwards the elapsed time is reported and the cursor override is always reset
 * once the try has been entered.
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
    [CommandPosition(2800)]
    public class SystemPackageViewGenerateWithAssemblyRefsCommand : ExecuteCmd<SystemPackageViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ProgrammingComponent.ProgrammingServices.ProgrammingService";
        protected override string OperationId => "GetPackageInfo";

        /// <summary>
        /// Only the context package view model is returned for refresh.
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
            // Opened outside the try block. A failure here skips the cursor override, rollback,
            // error reporting and duration output.
            ConversationData transactionId = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            // The flag is set on the conversation before any work runs in it.
            transactionId.ClearSessionAfterOperationCompleted = true;

            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
                bool executeAsync = GetExecuteAsync(contextViewModel);
                // The only change from the binary command, apart from the command position, is
                // this GenerateKind. The async choice comes from GetExecuteAsync, which defers to
                // the base.
                GeneratePackage.Generate(GenerateKind.GenerateCodePackageWithAssemblyRefs, transactionId, contextViewModel, ModelServiceId, OperationId, executeAsync);
                ViewModelService.CommitConversation(transactionId);
                // isOk is set only after the commit succeeds. So any exception from the cursor
                // call, generation or commit leaves it false and triggers the rollback below.
                isOk = true;
            }
            catch (Exception ex)
            {
                // Marks the last output message as failed. It then adds an error naming the
                // package, with the exception message as detail. The exception is swallowed, not
                // rethrown.
                string errorMessage = LocalizationService.BuildMessage("OutputProvider_Failed");
                OutputProvider.Instance.AddToLastMessage(errorMessage);

                string message = LocalizationService.BuildMessage("PackageComponent_Messages_GeneratingXFailed", contextViewModel.Name);
                ErrorProvider.Instance.AddError(new GeneralError(message, ex.Message));

                if (!isOk)
                    ViewModelService.RollbackConversation(transactionId);
            }
            finally
            {
                // Measured with DateTime.Now. For example, 10:00:00.0 to 10:00:02.5 prints as
                // 00:00:02.5000000.
                TimeSpan duration = DateTime.Now - startTime;
                string durationMessage = LocalizationService.BuildMessage("OutputProvider_Duration", duration.ToString());
                OutputProvider.Instance.AddMessage(durationMessage);

                // In finally so the wait cursor is reset on both success and failure.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}

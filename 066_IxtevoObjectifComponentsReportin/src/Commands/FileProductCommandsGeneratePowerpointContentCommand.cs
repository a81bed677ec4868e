/*
 * Generates PowerPoint content for a file product by calling a remote documentation operation
 * through the generic execute command base. The overridden properties give the base class the
 * service and operation ids. The typed Execute first checks that the context names a PowerPoint
 * file, writes progress messages around the base call, and turns exceptions into localised errors
 * instead of throwing. BeginExecute runs the untyped Execute on a worker task while IsWorking is
 * true, and the command is visible only where CanExecute allows it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FileProductCommandsGeneratePowerpointContentCommand : GenericExecuteCmd, IAsyncViewModelCommand
    {
        /// <summary>
        /// The service id and the operation id are what the base class uses to address the remote
        /// call.
        /// </summary>
        protected override String ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService"; }
        }

        protected override String OperationId
        {
            get { return "GeneratePowerpointContent"; }
        }

        /// <summary>
        /// Only the file product itself is refreshed after the operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> {contextViewModel};
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;
            var beginExecute = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                this.Execute(contextViewModel, contextView);
            });
            // Failures are reported one error per inner exception, and IsWorking is reset whether
            // or not the task faulted.
            beginExecute.ContinueWith(a =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var ex in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }

                this.IsWorking = false;
            });
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            string fileElementname;
            // The checks run in order: the name is tested for blanks and PowerPoint type only
            // after TryGetElementName succeeds, so a missing or whitespace name counts as not a
            // PowerPoint file.
            if (!contextViewModel.TryGetElementName(this.DevianceContextEntityId, out fileElementname) || string.IsNullOrWhiteSpace(fileElementname) || !FileProductCommandService.ContextIsPowerPointFile(fileElementname))
            {
                // A rejected context gets an error in the output pane and a null result, and the
                // base operation is never called.
                String noPowerPointFileExceptionMessage = LocalizationService.BuildMessage("Documentation_Exceptions_OnlySupportedForPowerPointFiles");
                OutputProvider.Instance.AddMessage(MessageType.Error, noPowerPointFileExceptionMessage);
                return null;
            }
            try
            {
                // The start message carries the file name; the finished text is later appended to
                // the last message instead of being added as a new one.
                String processStartMessage = LocalizationService.BuildMessage("Documentation_Messages_GeneratingPresentation", fileElementname);
                OutputProvider.Instance.AddMessage(processStartMessage);

                // A result that is not an OutputMessagesViewModel becomes null through the as cast
                // and is passed on like that.
                var result = base.Execute(contextViewModel, executeAsync) as OutputMessagesViewModel;
                if (OutputProviderService.ProcessOutputMessagesResult(result))
                {
                    OutputProvider.Instance.AddMessage(processStartMessage);
                }

                String processFinishedMessage = LocalizationService.BuildMessage("Documentation_Messages_FinishedGenerateContent");
                OutputProvider.Instance.AddToLastMessage(processFinishedMessage);
            }
            catch (InsufficientAccessRightsException)
            {
                // Missing access rights are reported with a localised explanation instead of the
                // raw exception text.
                var messageText = LocalizationService.BuildMessage("Documentation_Exceptions_UnableToGeneratePresentation", fileElementname);
                var message = LocalizationManager.Instance.LocalizeString("InsufficientAccessRightsException", true, false, false);
                IViewControllerError generalError = new GeneralError(messageText, message);
                ErrorProvider.Instance.AddError(generalError);
                return null;
            }
            catch (Exception e)
            {
                // Any other failure reports the exception's message under the same headline. Null
                // is returned and nothing is rethrown, so the task in BeginExecute completes
                // without faulting.
                var messageText = LocalizationService.BuildMessage("Documentation_Exceptions_UnableToGeneratePresentation", fileElementname);
                IViewControllerError generalError = new GeneralError(messageText, e.Message);
                ErrorProvider.Instance.AddError(generalError);
                return null;
            }

            // The command yields no view model of its own, even on success.
            return null;
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            // Beyond a non-null context and the base checks, the context must be a PowerPoint
            // file.
            return FileProductCommandService.ContextIsPowerPointFile(contextViewModel);
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            // Visibility follows executability, so the command is hidden, not merely disabled,
            // wherever it cannot run.
            return this.CanExecute(contextViewModel);
        }
    }
}

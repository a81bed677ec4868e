/*
 * Runs a user-defined product-line extension through the RunExtension operation of the REST API
 * extension service. BeginExecute runs the command on a background task. Execute and BeginExecute
 * both go through ExecuteWithRedirection. When redirection keys are pressed, it hands off to a
 * debug command built with a copy of this command's settings. Otherwise InternalExecute loads the
 * extension's parameter dialog, shows it only when there are parameters, and runs the operation.
 * Output messages returned by the extension are forwarded to the output panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UserDefinedProductlineExtensionCommand : ExecuteWithDialogCmd<ViewModel, ExtensionExecutionDialogModel>, IUserDefinedExecuteWithDialogCommand, IAsyncViewModelCommand
    {
        /// <summary>
        /// These ids are returned by the ModelServiceId and OperationId overrides below, so every
        /// execution path calls the same service operation.
        /// </summary>
        private const string RunExtensionServiceId = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.ExtensionService";
        private const string RunExtensionOperationId = "RunExtension";

        /// <summary>
        /// Identifies this command instance; Name appends its Id so that instances of this one
        /// class get distinct names.
        /// </summary>
        public EntityId ExtensionCommandId { get; private set; }
        /// <summary>
        /// The extension that is run; it is used to query the parameter dialog and as input when
        /// there is no dialog.
        /// </summary>
        public EntityId AssociatedExtensionId { get; private set; }

        public string CommandName { get; set; }

        public EntityId DevianceContextEntityId { get; set; }
        public bool IsTopLevelCommandInContextMenu { get; set; }
        public string ContextMenuGroupName { get; set; }
        public long Weight { get; set; }
        public byte[] Icon { get; set; }
        public object FallbackIcon { get; set; }
        public Dictionary<string, string> Localizations { get; set; }
        public string AvailableForEntityType { get; set; }
        public string AvailableForStereoType { get; set; }
        /// <summary>
        /// Has only a private setter, and nothing in this class assigns it.
        /// </summary>
        public IEnumerable<CommandCreatingTypesAttribute> CommandCreatingTypes { get; private set; }

        /// <summary>
        /// Taken from the associated extension's ContextId in the constructor; null when no
        /// extension id is given.
        /// </summary>
        public string CommandContextId { get; private set; }

        public string DisplayNameFallback
        {
            get { return CommandName; }
        }

        #region ViewModelCommand Overrides

        public override string Name
        {
            get
            {
                // Example: a base name "Run" and an id of 42 give "Run#42".
                return $"{base.Name}#{ExtensionCommandId.Id}";
            }
        }

        protected override string ModelServiceId
        {
            get { return RunExtensionServiceId; }
        }

        protected override string OperationId
        {
            get { return RunExtensionOperationId; }
        }

        #endregion ViewModelCommand Overrides

        public UserDefinedProductlineExtensionCommand(EntityId extensionCommandId, EntityId associatedExtensionId)
        {
            ExtensionCommandId = extensionCommandId;
            AssociatedExtensionId = associatedExtensionId;
            // Default group for the context menu; callers may overwrite it, since the setter is
            // public.
            ContextMenuGroupName = "ProductlineExtensionCommands";
            CommandContextId = associatedExtensionId?.ContextId.ToString();
        }

        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areRedirectionKeysPressed,
            out IViewModelCommand redirectionCommand)
        {
            redirectionCommand = null;

            // The debug variant copies the configuration. The suffix is the localized
            // "ExtensionCommands_DebugSuffix" text; with suffix S, a command "Export" becomes
            // "Export S", and each localized text gets the same suffix.
            if (areRedirectionKeysPressed)
            {
                string commandNameDebugSuffix = LocalizationService.Localize("ExtensionCommands_DebugSuffix");
                redirectionCommand = new UserDefinedDebugProductlineExtensionCommand(ExtensionCommandId, AssociatedExtensionId)
                {
                    CommandName = $"{CommandName} {commandNameDebugSuffix}",
                    DevianceContextEntityId = DevianceContextEntityId,
                    IsTopLevelCommandInContextMenu = IsTopLevelCommandInContextMenu,
                    ContextMenuGroupName = ContextMenuGroupName,
                    Weight = Weight,
                    Icon = Icon,
                    Localizations = Localizations?.ToDictionary(
                        kvp => kvp.Key,
                        kvp => $"{kvp.Value} {commandNameDebugSuffix}"),
                    AvailableForEntityType = AvailableForEntityType,
                    AvailableForStereoType = AvailableForStereoType,
                };

                return true;
            }
            return false;
        }

        public override string RedirectionDescriptionLocalizationKey
        {
            get
            {
                return "RedirectionDescription_DebugExtension";
            }
        }

        public override bool IsRedirectionAvailable
        {
            // Redirection to the debug variant is offered only to users who are admins in the
            // current context.
            get { return WorkspaceService.CurrentUserIsAdminInContext(); }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The plain Execute path never redirects, because it passes false for the redirection
            // keys.
            ExecuteWithRedirection(contextViewModel, contextView, false);
        }

        public virtual void ExecuteWithRedirection(ViewModel contextViewModel, object contextView, bool areRedirectionKeysPressed)
        {
            if (IsViewModelCommandRedirected(contextViewModel, areRedirectionKeysPressed, out IViewModelCommand redirectionCommand))
            {
                redirectionCommand.Execute(contextViewModel, contextView);
                return;
            }

            // No redirection: the normal dialog-and-run path.
            InternalExecute(contextViewModel, contextView);
        }

        protected void InternalExecute(ViewModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            // A null dialog model means the extension has no parameters, so the operation runs
            // immediately. Otherwise it runs only when ShowDialog returns true.
            if (dialogModel == null || ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                var executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                Execute(contextViewModel, dialogModel, executeAsync);
            }
        }

        /// <summary>
        /// Explicit interface implementation forwarding to the typed QueryDialog, so both entry
        /// points build the dialog the same way.
        /// </summary>
        ViewModel IUserDefinedExecuteWithDialogCommand.QueryDialog(ViewModel contextViewModel)
        {
            return QueryDialog(contextViewModel);
        }

        public override ExtensionExecutionDialogModel QueryDialog(ViewModel contextViewModel)
        {
            ExtensionExecutionDialogModel extensionExecutionDialogModel =
                ViewModelService.QueryViewModel<ExtensionExecutionDialogModel>(AssociatedExtensionId, DialogModelQueryDepth);
            // Returning null here skips the dialog entirely for extensions without parameters, as
            // handled in InternalExecute.
            if (extensionExecutionDialogModel == null || !extensionExecutionDialogModel.ExtensionParameters.Any())
            {
                return null;
            }
            // The dialog title uses the text localized for the current UI culture, or CommandName
            // as the fallback.
            extensionExecutionDialogModel.Title = GetCommandText();
            return extensionExecutionDialogModel;
        }

        public void Execute(ViewModel contextViewModel, ViewModel dialogModel)
        {
            // The interface entry point always runs synchronously; a dialog model of another type
            // becomes null and is treated as no dialog.
            Execute(contextViewModel, dialogModel as ExtensionExecutionDialogModel, false);
        }

        public override ViewModel Execute(ViewModel contextViewModel, ExtensionExecutionDialogModel dialogModel, bool executeAsync)
        {
            ViewModel result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                 DevianceContextEntityId, GetInputViewModels(contextViewModel, dialogModel),
                 GetViewModelsToRefresh(contextViewModel, dialogModel), executeAsync);
            // The operation result is used only for its output messages; the method itself always
            // returns null.
            ProcessOutputMessagesResult(result);
            return null;
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel, ExtensionExecutionDialogModel dialogModel)
        {
            ViewModel input;
            // With a dialog, the dialog model carrying the parameter values is the input. Without
            // one, a fresh EntityContextViewModel bound to the extension id is sent instead.
            if (dialogModel != null)
            {
                input = dialogModel;
            }
            else
            {
                input = new EntityContextViewModel();
                input.Init(AssociatedExtensionId, null);
            }
            yield return input;
        }

        /// <summary>
        /// Accepts a single OutputMessageViewModel, an OutputMessagesViewModel list, or anything
        /// else, including null, which yields no messages.
        /// </summary>
        private void ProcessOutputMessagesResult(ViewModel extensionResult)
        {
            var outputMessages = new List<OutputMessageViewModel>();
            var message = extensionResult as OutputMessageViewModel;
            if (message != null)
            {
                outputMessages = new[] { message }.ToList();
            }
            var messages = extensionResult as OutputMessagesViewModel;
            if (messages != null)
            {
                outputMessages = messages.Messages.ToList();
            }
            foreach (var outputMessage in outputMessages)
            {
                // Message types other than Info, Error and Warning are skipped silently.
                switch (outputMessage.MessageType)
                {
                    case OutputMessageType.Info:
                        OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info,
                            outputMessage.Message);
                        break;
                    case OutputMessageType.Error:
                        OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error,
                            outputMessage.Message);
                        break;
                    case OutputMessageType.Warning:
                        OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Warning,
                            outputMessage.Message);
                        break;
                }
            }
            return;
        }

        protected string GetCommandText()
        {
            // The IETF tag, for example "de-CH", is the key into Localizations.
            var currentCulture = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            // A missing, empty or whitespace translation falls back to CommandName.
            if (Localizations != null && Localizations.TryGetValue(currentCulture, out var text) && !string.IsNullOrWhiteSpace(text))
            {
                return text;
            }
            return DisplayNameFallback;
        }

        public bool CanExecuteWithoutDialog(ViewModel contextViewModel)
        {
            // Hard coded, as we cannot dynamically check if the command needs a dialog.
            return true;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking and the wait cursor are set on the calling thread before the task starts.
            // The continuation below undoes both.
            IsWorking = true;

            // The modifier keys are read here, before the task starts, so the value reflects the
            // keys held when the command was invoked.
            var areRedirectionKeysPressed = KeyboardExtensions.AreRedirectionKeysPressed(Keyboard.Modifiers);
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RunExtensionDynamicCommandExtension));

            Task.Factory.StartNew(() =>
            {
                // CanExecute is checked again inside the task; if it fails, nothing runs, but the
                // cleanup continuation still executes.
                if (CanExecute(contextViewModel))
                {
                    ExecuteWithRedirection(contextViewModel, contextView, areRedirectionKeysPressed);
                }
            }).ContinueWith(prevTask =>
                {
                    // Each inner exception of the faulted task is reported separately.
                    if (prevTask.IsFaulted && prevTask.Exception != null)
                    {
                        foreach (var e in prevTask.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(e);
                        }
                    }

                    // The cursor reset and IsWorking reset run after every outcome, because the
                    // continuation has no condition on success.
                    ViewModelService.CursorService.ResetOverrideCursor();
                    IsWorking = false;
                },
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The only precondition is a set deviance context id.
            return DevianceContextEntityId != null;
        }
    }
}

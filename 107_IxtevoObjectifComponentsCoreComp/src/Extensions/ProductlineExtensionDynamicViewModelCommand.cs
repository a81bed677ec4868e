/*
 * Wraps a user-defined productline extension command as a dynamic view model command, passing its
 * dialog query, execute and can-execute delegates to the base command and forwarding redirection
 * checks to it. BeginExecute runs the command on a background task with a wait cursor shown and
 * reports failures back on the calling synchronization context.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using System.Threading.Tasks;
using System.Windows.Input;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions
{
    /// <summary>
    /// Provides a dynamic command that runs a productline extension command.
    /// </summary>
    public class ProductlineExtensionDynamicViewModelCommand : DynamicExecuteWithDialogCmd, IAsyncViewModelCommand
    {
        /// <summary>
        /// Kept so redirection checks can be forwarded to the wrapped command after construction.
        /// </summary>
        private readonly UserDefinedProductlineExtensionCommand _extensionCommand;

        /// <inheritdoc />
        public ProductlineExtensionDynamicViewModelCommand(string id, string name, byte[] icon, UserDefinedProductlineExtensionCommand extensionCmd, EntityId devianceEntityId)
            : base(id, name, icon, extensionCmd.QueryDialog, extensionCmd.Execute, extensionCmd.CanExecuteWithoutDialog, devianceEntityId)
        {
            this._extensionCommand = extensionCmd;
        }

        /// <inheritdoc />
        public ProductlineExtensionDynamicViewModelCommand(string id, string name, string iconName, UserDefinedProductlineExtensionCommand extensionCmd, EntityId devianceEntityId, string stereoTypeHierarchy = null)
            : base(id, name, iconName, extensionCmd.QueryDialog, extensionCmd.Execute, extensionCmd.CanExecuteWithoutDialog, devianceEntityId, stereoTypeHierarchy)
        {
            this._extensionCommand = extensionCmd;
        }

        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areRedirectionKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return this._extensionCommand.IsViewModelCommandRedirected(contextViewModel, areRedirectionKeysPressed, out redirectionCommand);
        }

        public override string RedirectionDescriptionLocalizationKey => "RedirectionDescription_DebugExtension";
        
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // Modifier keys are read before the task starts, so the redirection choice reflects
            // the moment of the call rather than the background thread.
            bool areRedirectionKeysPressed = Keyboard.Modifiers.AreRedirectionKeysPressed();

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RunExtensionDynamicCommandExtension));
            // The continuation runs on the synchronization context current at this call, so
            // BeginExecute needs one, as on a UI thread;
            // TaskScheduler.FromCurrentSynchronizationContext throws when there is none.
            Task.Factory.StartNew(() => ((IViewModelCommand)this).Execute(contextViewModel, contextView, areRedirectionKeysPressed))
                .ContinueWith((prevTask) =>
                {
                    if (prevTask.IsFaulted && prevTask.Exception != null)
                    {
                        foreach (var ex in prevTask.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }

                    // Runs whether or not the task faulted, so the wait cursor set above is always
                    // cleared; exceptions are reported rather than rethrown.
                    ViewModelService.CursorService.ResetOverrideCursor();
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}

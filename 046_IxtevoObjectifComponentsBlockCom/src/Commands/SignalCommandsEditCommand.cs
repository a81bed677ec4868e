using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    #region SignalCommandsEditCommand

    /// <summary>
    /// This is the default command for signals, and it is listed first. Users without write access
    /// still get the dialog, but read-only.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class SignalCommandsEditCommand : GenericUpdateViewWithDialogCmd<SignalDialogModel>
    {
        #region IViewModelCommand Members

        /// <summary>
        /// Checks whether this command should be redirected to the default command.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <param name="areModifierKeysPressed">Whether any modifier keys are pressed or not.</param>
        /// <param name="redirectionCommand">The redirection command.</param>
        /// <returns>Returns true if the command needs to be redirected. Otherwise false.</returns>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Hands the decision to the context view model, which may send the open to another
            // command, depending on the modifier keys.
            return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }
        #endregion

        #region Protected Methods
        protected override bool GetExecuteAsync(ViewModel contextViewModel, SignalDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, SignalDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // if user has no access, set dialog to ReadOnly
            // however dialog init can already set some data readOnly depending on context, so do not just reset it
            if (!dialogModel.HasWriteAccessKind)
            {
                // Only ever sets read-only, never clears it. A flag set earlier by the dialog
                // setup therefore stays in place when the user does have write access.
                dialogModel.IsReadOnly = true;
            }
        }
        #endregion
    }
    #endregion
}

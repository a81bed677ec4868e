using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="MethodCommandsEditCommand" />
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    [DefaultCommand]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IMethod")]
    public class MethodCommandsEditCommand : GenericUpdateViewWithDialogCmd<MethodDialogModel>
    {
        /// <summary>
        /// The IsViewModelCommandRedirected
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="areModifierKeysPressed">The areModifierKeysPressed<see cref="bool"/></param>
        /// <param name="redirectionCommand">The redirectionCommand<see cref="IViewModelCommand"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool IsViewModelCommandRedirected(
            ViewModel contextViewModel,
            bool areModifierKeysPressed,
            out IViewModelCommand redirectionCommand)
        {
            // Edit redirection is decided by the context view model for the deviance entity;
            // modifier keys can select a different command.
            return contextViewModel.IsViewModelCommandRedirected(
                DevianceContextEntityId,
                areModifierKeysPressed,
                out redirectionCommand);
        }

        /// <summary>
        /// The GetExecuteAsync
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="inputViewModel">The inputViewModel<see cref="MethodDialogModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, MethodDialogModel inputViewModel)
        {
            // Delegates unchanged, so the asynchronous choice for saving the method is the generic
            // update command's.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Uses the generic update-with-dialog flow; this is the default command for methods.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The SetupDialog
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="dialogModel">The dialogModel<see cref="MethodDialogModel"/></param>
        protected override void SetupDialog(ViewModel contextViewModel, MethodDialogModel dialogModel)
        {
            // The base setup must run first so HasWriteAccessKind is set before it is read.
            base.SetupDialog(contextViewModel, dialogModel);

            // Without write access the method dialog opens read-only instead of being refused.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}

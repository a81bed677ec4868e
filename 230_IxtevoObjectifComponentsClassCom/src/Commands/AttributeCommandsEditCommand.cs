using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="AttributeCommandsEditCommand" />
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    [DefaultCommand]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IAttribute")]
    public class AttributeCommandsEditCommand : GenericUpdateViewWithDialogCmd<AttributeDialogModel>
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
            // Edit redirection is decided by the context view model for the deviance entity; the
            // modifier-key state lets it pick another command.
            return contextViewModel.IsViewModelCommandRedirected(
                DevianceContextEntityId,
                areModifierKeysPressed,
                out redirectionCommand);
        }

        /// <summary>
        /// The GetExecuteAsync
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="inputViewModel">The inputViewModel<see cref="AttributeDialogModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, AttributeDialogModel inputViewModel)
        {
            // Delegates unchanged, so the asynchronous choice for saving the attribute is the
            // generic update command's.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Uses the generic update-with-dialog flow; this is the default command for
            // attributes.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The SetupDialog
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="dialogModel">The dialogModel<see cref="AttributeDialogModel"/></param>
        protected override void SetupDialog(ViewModel contextViewModel, AttributeDialogModel dialogModel)
        {
            // The base setup runs first so HasWriteAccessKind is filled in before it is checked.
            base.SetupDialog(contextViewModel, dialogModel);

            // Without write access the dialog still opens, but read-only, so the attribute can be
            // viewed but not changed.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}

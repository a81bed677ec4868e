/*
 * Default edit command for BlockInterface entities. It requires read and write access and opens a
 * BlockInterfaceDialogModel through the generic update-with-dialog base. Depending on the context
 * and the modifier keys it can redirect to another command, and it forces the dialog into
 * read-only mode for users without write access.
 */
using System;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]

    public class BlockInterfaceCommandsEditCommand : GenericUpdateViewWithDialogCmd<BlockInterfaceDialogModel>
    {
        /// <summary>
        /// DefaultCommandExtension alone decides the redirection, using the context view model,
        /// this command's DevianceContextEntityId and whether modifier keys are pressed. The chosen
        /// command comes back through redirectionCommand.
        /// </summary>
        public override Boolean IsViewModelCommandRedirected(ViewModel contextViewModel, Boolean areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsViewModelCommandRedirected
                      (contextViewModel, this.DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        protected override Boolean GetExecuteAsync(ViewModel contextViewModel, BlockInterfaceDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            base.Execute(contextViewModel, contextView);

        }

        protected override void SetupDialog(ViewModel contextViewModel, BlockInterfaceDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // This check runs after the base setup, so a dialog whose HasWriteAccessKind is false
            // ends up read-only whatever that setup left in IsReadOnly.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}

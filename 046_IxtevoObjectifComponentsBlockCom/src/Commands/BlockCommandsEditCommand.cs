namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Edit the currently selected Block.
    /// 
    /// This class has been annotated with a set of attributes.
    /// Some are required for all commands, others are optional and can be omitted if not needed.
    /// 
    /// The following attributes are required:
    /// - [CommandPositionAttribute()] makes the command visible in the context menus and defines the position among other commands.
    /// - [GenericCommandForEntityType()] ties the command to the Block. It appears in the context menus of this entity type and its diagrams.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(1400)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    [Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes.DefaultCommand()]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class BlockCommandsEditCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericUpdateViewWithDialogCmd<BlockDialogModel>
    {
        /// <summary>
        /// Lets a default command invoked on this context redirect to another command, depending on
        /// the entity and whether modifier keys are pressed.
        /// </summary>
        public override bool IsViewModelCommandRedirected(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, bool areModifierKeysPressed, out Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand redirectionCommand)
        {
            return Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        /// <summary>
        /// Determines whether the services are called synchronously or asynchronously.
        /// </summary>
        /// <returns></returns>
        protected override bool GetExecuteAsync(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, BlockDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Runs the base setup first so HasWriteAccessKind is populated before it is checked.
        /// </summary>
        protected override void SetupDialog(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, BlockDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // Without write access the dialog still opens, but read-only, so the user can view the
            // Block without changing it.
            if (!dialogModel.HasWriteAccessKind) {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}

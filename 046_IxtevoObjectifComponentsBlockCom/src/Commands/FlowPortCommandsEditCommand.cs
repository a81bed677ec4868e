using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// The edit command for FlowPortCommands.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class FlowPortCommandsEditCommand : GenericUpdateViewWithDialogCmd<FlowPortDialogModel>
    {
        /// <summary>
        /// Returns whether the execution of the command will be performed asynchronously or not.
        /// </summary>
        /// <param name="contextViewModel">Current context view model.</param>
        /// <param name="inputViewModel">View model that will be opened in dialog.</param>
        /// <returns>TRUE - to execute the command asynchronously, FALSE - to perform synchronous execution.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, FlowPortDialogModel inputViewModel)
        {
            // Defers to the base class; this override is here as a place to change the async
            // choice for this command alone.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command, initializes and saves View Model and opens a new View.
        /// </summary>
        /// <param name="contextViewModel">The View Model from which the command is started.</param>
        /// <param name="contextView">The View from which the command is started.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Users without write access still get the dialog, but it opens read-only.
        /// </summary>
        protected override void SetupDialog(ViewModel contextViewModel, FlowPortDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

using Ixtevo.RiaFramework.RiaViewModel.Handler;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// The default command for a port, needing only read access, so users without write access can
    /// still open it.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
    [DefaultCommand()]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class StandardPortCommandsEditCommand : GenericUpdateViewWithDialogCmd<StandardPortDialogModel>
    {
        /// <summary>
        /// Returns the boolean flag indicating whether the operation which trigger this command will be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <param name="inputViewModel">The dialog view model to be set up.</param>
        /// <returns>True or False.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, StandardPortDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Setup the created dialog.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <param name="dialogModel">The dialog view model to be set up.</param>
        protected override void SetupDialog(ViewModel contextViewModel, StandardPortDialogModel dialogModel)
        {
            // Base setup runs first so its settings do not undo the read-only flag set here.
            base.SetupDialog(contextViewModel, dialogModel);
            // Without write access the dialog opens read-only instead of being refused.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}

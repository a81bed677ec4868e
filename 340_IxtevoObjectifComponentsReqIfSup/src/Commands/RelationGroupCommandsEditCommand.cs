using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Module command to open the update model dialog.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RelationGroupCommandsEditCommand : GenericUpdateViewWithDialogCmd<RelationGroupDialogModel>
    {
        /// <summary>
        /// Gets a value indicating whether execute should be performed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="inputViewModel">The input view model.</param>
        /// <returns><c>true</c> if asynchronous otherwise <c>false</c>.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RelationGroupDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes this command for the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model for this command</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Setups the dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="dialogModel">The dialog model.</param>
        protected override void SetupDialog(ViewModel contextViewModel, RelationGroupDialogModel dialogModel)
        {
            // Base setup runs first so the write-access flag on the dialog model is populated
            // before it is read.
            base.SetupDialog(contextViewModel, dialogModel);

            // The command is offered on read access, so users without write access still open the
            // dialog, but only in read-only mode.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}

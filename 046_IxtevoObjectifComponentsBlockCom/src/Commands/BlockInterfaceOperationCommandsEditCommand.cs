/*
 * Edits a BlockInterfaceOperation through the generic update-with-dialog command, marked as the
 * default command for that entity type and requiring both Read and Write access. Before it runs,
 * the context view model may redirect the command based on the entity id and the modifier keys.
 * The only behaviour added beyond the base class is in SetupDialog, where a dialog without write
 * access is made read-only after the base setup.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command for Edit Block Interface Operation
    /// </summary>
    [CommandPosition(200), GenericeCommandForEntityType(typeof(BlockInterfaceOperation)), CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write),
    DefaultCommand]
    public class BlockInterfaceOperationCommandsEditCommand : GenericUpdateViewWithDialogCmd<BlockInterfaceOperationDialogModel>
    {
        public override bool IsViewModelCommandRedirected
        (
            ViewModel contextViewModel,
            bool areModifierKeysPressed,
            [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Signature defined in framework and thus can't be modified")] out IViewModelCommand redirectionCommand
        )
        {			
			// Unlike the create command, no type name is passed; redirection is decided from the
			// entity id and the modifier keys alone.
			return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockInterfaceOperationDialogModel inputViewModel)
        {
#pragma warning disable RECS0047
            bool executeAsync = base.GetExecuteAsync(contextViewModel, inputViewModel);
#pragma warning restore RECS0047

            return executeAsync;
        }

        public override void Execute ( ViewModel contextViewModel, object contextView )
        {			
			// Execute, and UpdateDialogModel below, defer entirely to the base update flow.
			base.Execute(contextViewModel, contextView);
        }

		/// <summary>
		/// Updates the dialog model.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="dialogModel">The dialog model.</param>
		/// <param name="executeAsync">The execute async.</param>
		public override void UpdateDialogModel(
            ViewModel contextViewModel,
            BlockInterfaceOperationDialogModel dialogModel,
            bool executeAsync)
		{
			base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
		}

		/// <summary>
		/// Sets the dialog up.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="dialogModel">The dialog to be shown.</param>
		protected override void SetupDialog(
            ViewModel contextViewModel,
            BlockInterfaceOperationDialogModel dialogModel)
		{
			// The read-only switch comes after the base setup, so a dialog without write access
			// ends this method read-only whatever the base set.
			base.SetupDialog(contextViewModel, dialogModel);

			if (!dialogModel.HasWriteAccessKind)
            {
				// IsReadOnly is only ever set to true here; a dialog with write access keeps the
				// value the base gave it.
				dialogModel.IsReadOnly = true;
			}
		}
	}
}

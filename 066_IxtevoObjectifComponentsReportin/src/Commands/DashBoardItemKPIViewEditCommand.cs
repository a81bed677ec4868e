/*
 * Edits a KPI item through its dialog using the typed update-with-dialog base command. Only dialog
 * setup is customized. The dialog becomes read-only without write access and is given the item
 * view's parent view model.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// This ViewModelCommand implements the DashBoardItemEditCommand.
    /// </summary>
    [CommandPosition(1200)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class DashBoardItemKPIViewEditCommand : UpdateViewWithDialogCmd<DashBoardItemKPIViewModel, DashBoardItemKPIDialogModel>
	{
        /// <inheritdoc/>
        #region Body

        protected override bool GetExecuteAsync(DashBoardItemKPIViewModel contextViewModel, DashBoardItemKPIDialogModel inputViewModel)
		{
			// Pass-through to the base decision about asynchronous execution.
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <inheritdoc/>
		public override void Execute(DashBoardItemKPIViewModel contextViewModel, object contextView)
		{			
			// The whole open, edit and update flow runs in the base class.
			base.Execute(contextViewModel, contextView);
		}


		/// <inheritdoc/>
		/// <param name="contextViewModel">The ViewModel on which the command is executed.</param>
		/// <param name="dialogModel">The DialogModel.</param>
		protected override void SetupDialog(DashBoardItemKPIViewModel contextViewModel, DashBoardItemKPIDialogModel dialogModel)
		{
			// Base setup runs first, so the access flag it provides is available to the check
			// below.
			base.SetupDialog(contextViewModel, dialogModel);

			// Without write access the dialog still opens, but read-only.
			if (!dialogModel.HasWriteAccessKind)
			{
				dialogModel.IsReadOnly = true;
			}

			// The dialog gets the parent of the edited item view, not the item view itself.
			dialogModel.SetParentViewModel(contextViewModel.ParentViewModel);

		}
        #endregion
    }
}

/*
 * Deletes a system stereotype through the workspace service's DeleteStereoType operation, after a
 * confirmation when one is enabled. Confirm texts fall back to English defaults when localization
 * returns an "@"-prefixed result. Built-in stereotypes cannot be deleted. If this stereotype was
 * selected, the parent list's selected details are then cleared.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(200)]
	public class SystemStereoTypeViewDeleteStereoTypeCommand : 
		DeleteViewCmd<SystemStereoTypeViewModel>
	{
		// localize caption
		protected override string GetConfirmCaption(SystemStereoTypeViewModel contextViewModel, Object contextView)
		{
			// A result starting with "@" is treated as unresolved, so the fixed caption is used.
			string caption = LocalizationService.Localize("SystemStereoTypeViewDeleteStereoTypeCommand_ConfirmCaption");
			if (caption.StartsWith("@"))
			{
				caption = "Delete element";
			}
			return caption;
		}

		// localize question
		protected override string GetConfirmQuestion(SystemStereoTypeViewModel contextViewModel, Object contextView)
		{
			string question = LocalizationService.Localize("SystemStereoTypeViewDeleteStereoTypeCommand_ConfirmQuestion");
			if (question.StartsWith("@"))
			{
				question = "Are you sure you want to delete {0}?";
			}
			// The name fills {0}; with the fallback text, a stereotype named Risk gives "Are you
			// sure you want to delete Risk?".
			return string.Format(question, contextViewModel.Name);
		}

		// unable to delete build-in
		public override bool CanExecute(SystemStereoTypeViewModel contextViewModel)
		{
			// BuildIn equal to 1 blocks deletion; for any other value, or a null view model, the
			// base check decides.
			if (contextViewModel != null && contextViewModel.BuildIn == 1)
				return false;

			return base.CanExecute(contextViewModel);
		}
		
		public override void Execute(SystemStereoTypeViewModel contextViewModel, Object contextView)
		{
			// The operation runs at once when confirmation is disabled, otherwise only on an
			// answer of true.
			if (!this.IsConfirmEnabled || this.Confirm(contextViewModel, contextView) == true)
			{
				ViewModelService.ExecuteOperation(this.ModelServiceId, this.DeleteStereotypeOperationId, contextViewModel, contextViewModel);
			}
			var pViewModel = contextViewModel.ParentViewModel as SystemStereoTypesViewModel;
			if (contextViewModel.IsSelected && pViewModel != null)
				pViewModel.SelectedStereoTypeDetails = null;
		}

		private string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.WorkspaceService"; }
		}

		private string DeleteStereotypeOperationId
		{
			get { return "DeleteStereoType"; }
		}
		
	}
}

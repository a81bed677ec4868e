/*
 * Reallocates identifiers for a stereotype by running the identifiers service operation after the
 * user confirms. The stereotype's type must have an identifier, both for the command to run and
 * for it to be visible. Errors whose message starts with "_MESSAGE_|" pass through unchanged, and
 * any other error is replaced by a localized generic message.
 */
using System.Collections.Generic;
using System.Globalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class SystemStereoTypeViewReallocateIdentifiersCommand : ExecuteCmd<SystemStereoTypeViewModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.IdentifiersService"; }
		}

		protected override string OperationId
		{
			get { return "ReallocateIdentifiersForStereoType"; }
		}

		protected override List<ViewModel> GetViewModelsToRefresh(SystemStereoTypeViewModel contextViewModel)
		{
			return new List<ViewModel>();
		}

		protected override bool GetExecuteAsync(SystemStereoTypeViewModel contextViewModel)
		{
			return false;
		}

		public override void Execute(SystemStereoTypeViewModel contextViewModel, object contextView)
		{
			var caption = LocalizationService.Localize("ReallocateIdentifiers_ConfirmCaption");
			var question = LocalizationService.Localize("ReallocateIdentifiers_ConfirmQuestion");

			// Declining returns before the cursor is overridden, so nothing needs resetting.
			if (!ViewModelService.ViewService.Confirm(question, caption, contextView)) return;

			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
			try
			{
				base.Execute(contextViewModel, contextView);
			}
			catch (System.Exception ex)
			{
				// The prefix test ignores case and uses the invariant culture; a bare throw keeps
				// the original stack trace.
				if (ex.Message.StartsWith("_MESSAGE_|", true, CultureInfo.InvariantCulture))
				{
					throw;
				}
				// The new exception carries no inner exception, so the original message is not
				// passed on.
				throw new System.Exception(LocalizationService.Localize("ReallocateIdentifiers_ExceptionMessage"));
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		public override bool CanExecute(SystemStereoTypeViewModel contextViewModel)
		{
			return contextViewModel != null && contextViewModel.TypeHasIdentifier;
		}

		public override bool IsVisible(SystemStereoTypeViewModel contextViewModel)
		{
			// Visibility follows CanExecute, so the command is hidden, not just disabled, when the
			// type has no identifier or no view model is given.
			return CanExecute(contextViewModel);
		}
	}
}

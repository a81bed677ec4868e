/*
 * Opens an edit dialog for a NeedsLink view model and adjusts it before it is shown.
 * DefaultCommandExtension decides redirection from the semantic element's entity id. Execution and
 * the async decision are left to the base dialog-update command. SetupDialog adds one step after
 * the base setup: it makes the dialog's semantic element read-only or editable according to its
 * write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Edit command for <see cref="Ixtevo.Objectif.Entities.NeedsLink" />
	/// </summary>
	[CommandPosition(1800)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class NeedsLinkViewEditCommand : UpdateViewWithDialogCmd<NeedsLinkViewModel, NeedsLinkDialogModel>
	{
		/// <summary>
		/// Defines the signature for the redirection of this command. See <see cref="ViewModelCommand{TViewModel}.IsViewModelCommandRedirected"/> for usage description.
		/// </summary>
		public override bool IsViewModelCommandRedirected(NeedsLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
		   // Reads contextViewModel.SemanticElement without a check, so a context whose semantic
		   // element is null throws here.
		   return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		/// <exclude />
		protected override bool GetExecuteAsync(NeedsLinkViewModel contextViewModel, NeedsLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <exclude />
		public override void Execute(NeedsLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <exclude />
		protected override void SetupDialog(NeedsLinkViewModel contextViewModel, NeedsLinkDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// Runs after base setup, so this value wins: with no write access kind IsReadOnly
			// becomes true, and with it IsReadOnly becomes false.
			if (dialogModel.SemanticElement != null)
				dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
		}
	}
}

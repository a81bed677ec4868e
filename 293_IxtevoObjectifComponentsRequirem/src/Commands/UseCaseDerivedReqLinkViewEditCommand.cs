/*
 * Edit command for a use case derived requirement link view. Redirection is delegated to the view
 * model extension with the semantic element's id. Execution keeps the unchanged base dialog flow.
 * The dialog setup calls the base implementation, then makes the element read-only exactly when it
 * lacks write access. Write access is required.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(2600)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class UseCaseDerivedReqLinkViewEditCommand : UpdateViewWithDialogCmd<UseCaseDerivedReqLinkViewModel, UseCaseDerivedReqLinkDialogModel>
	{
		public override bool IsViewModelCommandRedirected(UseCaseDerivedReqLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// SemanticElement must already be set, because its entity id is read without a null
			// check.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		public override void Execute(UseCaseDerivedReqLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override bool GetExecuteAsync(UseCaseDerivedReqLinkViewModel contextViewModel, UseCaseDerivedReqLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		protected override void SetupDialog(UseCaseDerivedReqLinkViewModel contextViewModel, UseCaseDerivedReqLinkDialogModel dialogModel)
		{
			// Continue with base implementation
			base.SetupDialog(contextViewModel, dialogModel);

			// Setup an additional properties
			if (dialogModel.SemanticElement != null)
			{
				// The assignment goes both ways, so an element with write access is explicitly
				// left editable.
				dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
			}
		}
	}
}

/*
 * Edit command for a use case diagram satisfies link view. Redirection checks go through the view
 * model extension on the semantic element's entity id. Execution stays with the base dialog flow.
 * After the base setup, the element is made read-only or editable according to its own write
 * access. The command requires write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(2700)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class UseCaseDiagramSatisfiesReqLinkViewEditCommand : UpdateViewWithDialogCmd<UseCaseDiagramSatisfiesReqLinkViewModel, UseCaseSatisfiesReqLinkDialogModel>
	{
		public override bool IsViewModelCommandRedirected(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// A missing SemanticElement would throw here, because EntityId is read from it
			// directly.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, UseCaseSatisfiesReqLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, UseCaseSatisfiesReqLinkDialogModel dialogModel)
		{
			// Continue with base implementation
			base.SetupDialog(contextViewModel, dialogModel);

			// Setup an additional properties
			if (dialogModel.SemanticElement != null)
			{
				// The element's own HasWriteAccessKind drives the flag in both directions:
				// read-only without access, editable with it.
				dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
			}
		}
	}
}

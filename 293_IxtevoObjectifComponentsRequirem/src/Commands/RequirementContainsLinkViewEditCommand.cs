/*
 * Edit command for a requirement contains link view. Its redirection check goes to the view model
 * extension using the semantic element's entity id. Execution keeps the base dialog flow. After
 * the base dialog setup, the element's read-only flag is synced to the element's own write access.
 * The command demands write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(2500)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class RequirementContainsLinkViewEditCommand : UpdateViewWithDialogCmd<RequirementContainsLinkViewModel, RequirementContainsLinkDialogModel>
	{
		public override bool IsViewModelCommandRedirected(RequirementContainsLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// The semantic element is dereferenced unconditionally, so it has to exist when the
			// command is evaluated.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(RequirementContainsLinkViewModel contextViewModel, RequirementContainsLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(RequirementContainsLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(RequirementContainsLinkViewModel contextViewModel, RequirementContainsLinkDialogModel dialogModel)
		{
			// Continue with base implementation
			base.SetupDialog(contextViewModel, dialogModel);

			// Setup an additional properties
			if (dialogModel.SemanticElement != null)
			{
				// Both directions are set: the element becomes read-only without write access and
				// editable with it.
				dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
			}
		}
	}
}

/*
 * Edit command for a requirement refines link view. It sends the redirection check to the view
 * model extension keyed on the semantic element's entity id. Execution keeps the base dialog flow.
 * After the base setup, the link's element is locked when the dialog model has no write access.
 * The command is marked for write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(2500)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class RequirementRefinesLinkViewEditCommand : UpdateViewWithDialogCmd<RequirementRefinesLinkViewModel, RequirementRefinesLinkDialogModel>
	{
		public override bool IsViewModelCommandRedirected(RequirementRefinesLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// This throws if SemanticElement is null, since its EntityId is read directly.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(RequirementRefinesLinkViewModel contextViewModel, RequirementRefinesLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(RequirementRefinesLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(RequirementRefinesLinkViewModel contextViewModel, RequirementRefinesLinkDialogModel dialogModel)
		{
			// Continue with base implementation
			base.SetupDialog(contextViewModel, dialogModel);

			// Setup additional properties for the LinkViewModel
			if (!dialogModel.HasWriteAccessKind && dialogModel.SemanticElement != null)
			{
				// Write access is read from the dialog model rather than the element, and
				// read-only is only ever turned on; with access, the base setup's value remains.
				dialogModel.SemanticElement.IsReadOnly = true;
			}
		}
	}
}

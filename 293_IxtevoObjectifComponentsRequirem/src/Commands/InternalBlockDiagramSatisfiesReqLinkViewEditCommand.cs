/*
 * Edit command for an internal block diagram satisfies link view. It delegates the redirection
 * check to the view model extension, keyed on the semantic element's entity id. Execution keeps
 * the base dialog flow. Dialog setup runs the base implementation first and then locks the element
 * when the dialog model lacks write access. The command carries a write access requirement.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(1900)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class InternalBlockDiagramSatisfiesReqLinkViewEditCommand : UpdateViewWithDialogCmd<InternalBlockDiagramSatisfiesReqLinkViewModel, InternalBlockDiagramSatisfiesReqLinkDialogModel>
	{
		public override bool IsViewModelCommandRedirected(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// SemanticElement must be non-null, since its EntityId is read without a check.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, InternalBlockDiagramSatisfiesReqLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, InternalBlockDiagramSatisfiesReqLinkDialogModel dialogModel)
		{
			// Continue with base implementation
			base.SetupDialog(contextViewModel, dialogModel);

			// Setup an additional properties
			if (!dialogModel.HasWriteAccessKind && dialogModel.SemanticElement != null)
			{
				// Only the dialog model's HasWriteAccessKind is consulted, and the flag is only
				// raised here; when write access exists, the value set by the base setup stands.
				dialogModel.SemanticElement.IsReadOnly = true;
			}
		}
	}
}

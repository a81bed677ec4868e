/*
 * Edit command for a block diagram satisfies link view. It hands the redirection check to the view
 * model's extension and keeps the base dialog flow for execution. After the base dialog setup, it
 * marks the link's semantic element read-only when that element lacks write access. The attribute
 * marks the command as needing write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(2600)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class BlockDiagramSatisfiesReqLinkViewEditCommand : UpdateViewWithDialogCmd<BlockDiagramSatisfiesReqLinkViewModel, BlockDiagramSatisfiesReqLinkDialogModel>
	{
		public override bool IsViewModelCommandRedirected(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// Redirection is decided from the semantic element's entity id, so SemanticElement
			// must be non-null here or this call throws.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, BlockDiagramSatisfiesReqLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, BlockDiagramSatisfiesReqLinkDialogModel dialogModel)
		{
			// Continue with base implementation
			base.SetupDialog(contextViewModel, dialogModel);

			// Setup an additional properties
			if (dialogModel.SemanticElement != null)
			{
				// The flag is assigned both ways, so an element with write access is set editable,
				// not only a read-only one set read-only.
				dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
			}
		}
	}
}

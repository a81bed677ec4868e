/*
 * Edit command for a goal derived requirement link view. Redirection is resolved through the view
 * model's extension using the link's semantic element. Execution runs the unchanged base dialog
 * flow. After the base dialog setup, the element's read-only flag is made to mirror its own write
 * access. Write access is required.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(2500)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class GoalDerivedReqLinkViewEditCommand : UpdateViewWithDialogCmd<GoalDerivedReqLinkViewModel, GoalDerivedReqLinkDialogModel>
	{
		public override bool IsViewModelCommandRedirected(GoalDerivedReqLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// A null SemanticElement would throw here, because its EntityId is read directly.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(GoalDerivedReqLinkViewModel contextViewModel, GoalDerivedReqLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(GoalDerivedReqLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(GoalDerivedReqLinkViewModel contextViewModel, GoalDerivedReqLinkDialogModel dialogModel)
		{
			// Continue with base implementation
			base.SetupDialog(contextViewModel, dialogModel);

			// Setup an additional properties
			if (dialogModel.SemanticElement != null)
			{
				// The flag is assigned both ways from the element's own access: true without write
				// access, false with it.
				dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
			}
		}
	}
}

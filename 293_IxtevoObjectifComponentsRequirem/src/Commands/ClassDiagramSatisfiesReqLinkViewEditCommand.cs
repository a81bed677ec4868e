/*
 * Edit command for a class diagram satisfies link view. Redirection is delegated to the view
 * model's extension, and execution keeps the base dialog flow. After the base dialog setup, the
 * element in the dialog is locked when the dialog model reports no write access. The command is
 * marked as requiring write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPosition(2700)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ClassDiagramSatisfiesReqLinkViewEditCommand : UpdateViewWithDialogCmd<ClassDiagramSatisfiesReqLinkViewModel, ClassDiagramSatisfiesLinkDialogModel>
	{
		public override bool IsViewModelCommandRedirected(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// SemanticElement is dereferenced for its entity id without a null check, so it must
			// be set before this runs.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, ClassDiagramSatisfiesLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, ClassDiagramSatisfiesLinkDialogModel dialogModel)
		{
			// Continue with base implementation
			base.SetupDialog(contextViewModel, dialogModel);

			// Setup an additional properties
			if (!dialogModel.HasWriteAccessKind && dialogModel.SemanticElement != null)
			{
				// The test reads the dialog model's own HasWriteAccessKind, not the element's, and
				// only ever sets read-only; with write access the flag keeps whatever the base
				// setup left.
				dialogModel.SemanticElement.IsReadOnly = true;
			}
		}
	}
}

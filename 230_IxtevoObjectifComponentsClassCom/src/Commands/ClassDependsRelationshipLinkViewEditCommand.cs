/*
 * Edits a depends-relationship link through the DependsRelationshipLinkDialogModel dialog, relying
 * on the base update flow and declared as needing read and write access. Command redirection is
 * handed to DefaultCommandExtension with the semantic element's entity id and the modifier key
 * state. SetupDialog adds read-only handling on top of the base setup.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(1800)]
	[CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
	public class ClassDependsRelationshipLinkViewEditCommand : UpdateViewWithDialogCmd<ClassDependsRelationshipLinkViewModel, DependsRelationshipLinkDialogModel>
	{
		public override bool IsViewModelCommandRedirected(ClassDependsRelationshipLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(ClassDependsRelationshipLinkViewModel contextViewModel, DependsRelationshipLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ClassDependsRelationshipLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(ClassDependsRelationshipLinkViewModel contextViewModel, DependsRelationshipLinkDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// The flags are set after the base setup, so they win over any value it assigned. A
			// dialog without a relationship keeps its read-only state as it was.
			if (dialogModel.DependsRelationship != null)
			{
				dialogModel.IsReadOnly = !dialogModel.DependsRelationship.HasWriteAccessKind;
				// The relationship model gets the same flag as the dialog, so both are locked or
				// editable together.
				dialogModel.DependsRelationship.IsReadOnly = dialogModel.IsReadOnly;
			}
		}
	}
}

/*
 * Edit command for a PersonaScenSpecializeUseCaseLink view model that shows the link in a dialog.
 * DefaultCommandExtension decides redirection from the entity id of the view model's semantic
 * element. Execute and GetExecuteAsync only forward to the base dialog-update command. SetupDialog
 * lets the base prepare the dialog and then ties the semantic element's read-only flag to its
 * write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Edit command for <see cref="Ixtevo.Objectif.Entities.PersonaScenSpecializeUseCaseLink" />
	/// </summary>
	[CommandPosition(2600)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class PersonaScenSpecializeUseCaseLinkViewEditCommand : UpdateViewWithDialogCmd<PersonaScenSpecializeUseCaseLinkViewModel, PersonaScenSpecializeUseCaseLinkDialogModel>
	{
		/// <summary>
		/// Defines the signature for the redirection of this command. See <see cref="ViewModelCommand{TViewModel}.IsViewModelCommandRedirected"/> for usage description.
		/// </summary>
		public override bool IsViewModelCommandRedirected(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
		   // The entity id comes from SemanticElement, which must be non-null for this call to
		   // succeed.
		   return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		/// <exclude />
		protected override bool GetExecuteAsync(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel, PersonaScenSpecializeUseCaseLinkDialogModel inputViewModel)
		{
			// Leaves unchanged the base decision on whether the dialog runs asynchronously.
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <exclude />
		public override void Execute(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <exclude />
		protected override void SetupDialog(PersonaScenSpecializeUseCaseLinkViewModel contextViewModel, PersonaScenSpecializeUseCaseLinkDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// A dialog without a semantic element is left as the base setup made it; otherwise a
			// missing write access kind makes the element read-only.
			if (dialogModel.SemanticElement != null)
				dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
		}
	}
}

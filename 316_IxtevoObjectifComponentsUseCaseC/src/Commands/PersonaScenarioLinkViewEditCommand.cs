/*
 * Edit command for a PersonaScenarioLink view model. It hands redirection to
 * DefaultCommandExtension, keyed on the semantic element's entity id, and forwards execution to
 * the base update-with-dialog command. After the base dialog setup, it sets the semantic element's
 * read-only state from its write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// Edit command for <see cref="Ixtevo.Objectif.Entities.PersonaScenarioLink" />
	/// </summary>
	[CommandPosition(2800)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class PersonaScenarioLinkViewEditCommand : UpdateViewWithDialogCmd<PersonaScenarioLinkViewModel, PersonaScenarioLinkDialogModel>
	{
		/// <summary>
		/// Defines the signature for the redirection of this command. See <see cref="ViewModelCommand{TViewModel}.IsViewModelCommandRedirected"/> for usage description.
		/// </summary>
		public override bool IsViewModelCommandRedirected(PersonaScenarioLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
		   // Throws if SemanticElement is null, since its EntityId is read directly.
		   return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		/// <exclude />
		protected override bool GetExecuteAsync(PersonaScenarioLinkViewModel contextViewModel, PersonaScenarioLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <exclude />
		public override void Execute(PersonaScenarioLinkViewModel contextViewModel, object contextView)
		{
			// Execution is left entirely to the base command.
			base.Execute(contextViewModel, contextView);
		}

		/// <exclude />
		protected override void SetupDialog(PersonaScenarioLinkViewModel contextViewModel, PersonaScenarioLinkDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);
			// The assignment overrides whatever base.SetupDialog set, in both directions: no write
			// access gives read-only, and write access gives editable.
			if (dialogModel.SemanticElement != null)
				dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
		}
	}
}

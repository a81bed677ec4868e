/*
 * Opens an edit dialog for a stakeholder requirement–interest link and is declared to need write
 * access. Command redirection is decided by a view model extension keyed on the semantic element's
 * entity id. SetupDialog lets the base class fill the dialog first and then sets the read-only
 * state of the dialog's semantic element.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	using System;
	using System.Linq;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

	[CommandPosition(2500)]

	/// <summary>
	/// Command to use for opening and executing a edit dialog from a View
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class StakeholderReqInterstLinkViewEditCommand : UpdateViewWithDialogCmd<StakeholderReqInterstLinkViewModel, StakeholderReqInterestLinkDialogModel>
	{
		public override Boolean IsViewModelCommandRedirected(StakeholderReqInterstLinkViewModel contextViewModel, Boolean areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// Both the result and redirectionCommand come entirely from the extension method. That
			// method is given the semantic element's entity id and whether modifier keys are held.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
		}

		protected override Boolean GetExecuteAsync(StakeholderReqInterstLinkViewModel contextViewModel, StakeholderReqInterestLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(StakeholderReqInterstLinkViewModel contextViewModel, Object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(StakeholderReqInterstLinkViewModel contextViewModel, StakeholderReqInterestLinkDialogModel dialogModel)
		{
			// The read-only rule below runs after base setup. Write access outside a revision
			// leaves the element editable. Write access inside a revision, or no write access,
			// makes it read-only. A null element is skipped.
			base.SetupDialog(contextViewModel, dialogModel);

			// A set element is read-only without write access or in a revision view; a revision is
			// read-only even with write access.
			if (dialogModel.SemanticElement != null)
				dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind || dialogModel.IsRevisionViewModel;

		}


		public StakeholderReqInterstLinkViewEditCommand()
		{
		}



	}
}

/*
 * Edit command for context element links that opens a ContextElementLinkDialogModel through the
 * framework's update-with-dialog base, and needs only read access to be offered. Whether it is
 * redirected is decided by the view model's extension method, keyed on the semantic element's
 * entity id. After the base has set up the dialog, the read-only flags are set here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using AccessKind = Ixtevo.RiaFramework.RiaAccessScopes.AccessKind;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	[CommandPosition( 2300 )]
	[CommandRequiredAccessRight( AccessKind.Read )]
	public class ContextElementLinkViewEditCommand : UpdateViewWithDialogCmd<ContextElementLinkViewModel, ContextElementLinkDialogModel>
	{
		public override bool IsViewModelCommandRedirected( ContextElementLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand )
		{
			return contextViewModel.IsViewModelCommandRedirected( contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand );
		}

		public override void Execute( ContextElementLinkViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

		protected override bool GetExecuteAsync( ContextElementLinkViewModel contextViewModel, ContextElementLinkDialogModel inputViewModel )
		{
			return base.GetExecuteAsync( contextViewModel, inputViewModel );
		}

		protected override void SetupDialog( ContextElementLinkViewModel contextViewModel, ContextElementLinkDialogModel dialogModel )
		{
			base.SetupDialog( contextViewModel, dialogModel );
			// This runs after base setup, so these flags override anything it set. Without write
			// access the dialog is read-only, and the semantic element takes its flag from its own
			// write access, so one can be editable while the other is not.
			dialogModel.IsReadOnly = dialogModel != null && !dialogModel.HasWriteAccessKind;
			if ( dialogModel.SemanticElement != null )
				dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
		}

	}
}

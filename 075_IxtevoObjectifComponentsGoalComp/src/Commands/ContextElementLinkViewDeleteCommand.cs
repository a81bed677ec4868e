/*
 * Provides the delete command for a context element link, while the framework's delete base class
 * runs confirmation and execution. This class supplies the localized caption and question, with
 * English fallbacks, and points the actual delete at the link's ContextRelationship instead of at
 * the link view model itself.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using AccessKind = Ixtevo.RiaFramework.RiaAccessScopes.AccessKind;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	/// <summary>
	/// Position 2100; the remove-symbol and edit commands for the same view model carry 2200 and
	/// 2300.
	/// </summary>
	[CommandPosition( 2100 )]
	public class ContextElementLinkViewDeleteCommand : DeleteViewCmd<ContextElementLinkViewModel>
	{
		protected override bool GetExecuteAsync( ContextElementLinkViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

		public override bool CanExecute( ContextElementLinkViewModel contextViewModel )
		{
			return base.CanExecute( contextViewModel );
		}

		protected override string GetConfirmCaption( ContextElementLinkViewModel contextViewModel, object contextView )
		{
			string caption = LocalizationService.Localize("ContextElementLinkViewDeleteCommand_ConfirmCaption");
			// If the localized caption begins with '@', it is not shown and the fixed English
			// caption is used instead.
			if ( caption.StartsWith( "@" ) )
			{
				caption = "Delete element";
			}
			return caption;
		}

		protected override string GetConfirmQuestion( ContextElementLinkViewModel contextViewModel, object contextView )
		{
			string question = LocalizationService.Localize("ContextElementLinkViewDeleteCommand_ConfirmQuestion");
			if ( question.StartsWith( "@" ) )
			{
				question = "Are you sure you want to delete {0}?";
			}
			// The relationship's Name fills {0}, so for a relationship named Supplier the fallback
			// reads "Are you sure you want to delete Supplier?".
			return string.Format( question, contextViewModel.ContextRelationship.Name );
		}

		public override void Execute( ContextElementLinkViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

		public override void DeleteViewModel( ContextElementLinkViewModel contextViewModel, bool executeAsync )
		{
			// Hands the ContextRelationship, not the link view model, to the service, with null as
			// the last argument and the caller's async flag passed through.
			ViewModelService.DeleteViewModel( contextViewModel.ContextRelationship, executeAsync, null );
		}

	}
}

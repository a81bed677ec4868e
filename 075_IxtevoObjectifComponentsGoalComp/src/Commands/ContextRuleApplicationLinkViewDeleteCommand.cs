/*
 * Provides the delete command for a context rule application link, with the framework's delete
 * base class running confirmation and execution. This class supplies localized confirmation texts
 * with English fallbacks, and sends the delete to the link's ContextRuleApplication instead of to
 * the link view model itself.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using AccessKind = Ixtevo.RiaFramework.RiaAccessScopes.AccessKind;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	/// <summary>
	/// Position 2100; the remove-symbol command for the same view model is at 2200.
	/// </summary>
	[CommandPosition( 2100 )]
	public class ContextRuleApplicationLinkViewDeleteCommand : DeleteViewCmd<ContextRuleApplicationLinkViewModel>
	{
		protected override bool GetExecuteAsync( ContextRuleApplicationLinkViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

		public override bool CanExecute( ContextRuleApplicationLinkViewModel contextViewModel )
		{
			return base.CanExecute( contextViewModel );
		}

		protected override string GetConfirmCaption( ContextRuleApplicationLinkViewModel contextViewModel, object contextView )
		{
			string caption = LocalizationService.Localize("ContextRuleApplicationLinkViewDeleteCommand_ConfirmCaption");
			// If the localized caption begins with '@', the fixed English caption is used instead.
			if ( caption.StartsWith( "@" ) )
			{
				caption = "Delete element";
			}
			return caption;
		}

		protected override string GetConfirmQuestion( ContextRuleApplicationLinkViewModel contextViewModel, object contextView )
		{
			string question = LocalizationService.Localize("ContextRuleApplicationLinkViewDeleteCommand_ConfirmQuestion");
			if ( question.StartsWith( "@" ) )
			{
				question = "Are you sure you want to delete {0}?";
			}
			// The rule application's Name fills {0}, so a rule application named R2 gives "Are you
			// sure you want to delete R2?" with the fallback text.
			return string.Format( question, contextViewModel.ContextRuleApplication.Name );
		}

		public override void Execute( ContextRuleApplicationLinkViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

		public override void DeleteViewModel( ContextRuleApplicationLinkViewModel contextViewModel, bool executeAsync )
		{
			// Deletes the ContextRuleApplication view model with the caller's async flag and null
			// as the last argument, not the link view model.
			ViewModelService.DeleteViewModel( contextViewModel.ContextRuleApplication, executeAsync, null );
		}

	}
}

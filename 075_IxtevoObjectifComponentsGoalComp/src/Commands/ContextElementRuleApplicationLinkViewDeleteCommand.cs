/*
 * Provides the delete command for a context element rule application link, with the framework's
 * delete base class running confirmation and execution. This class provides localized confirmation
 * texts, falling back to English ones, and directs the delete at the link's
 * ContextElementRuleApplication rather than at the link view model.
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
	/// Position 2100; the remove-symbol command for this view model uses 2200.
	/// </summary>
	[CommandPosition( 2100 )]
	public class ContextElementRuleApplicationLinkViewDeleteCommand : DeleteViewCmd<ContextElementRuleApplicationLinkViewModel>
	{
		protected override bool GetExecuteAsync( ContextElementRuleApplicationLinkViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

		public override bool CanExecute( ContextElementRuleApplicationLinkViewModel contextViewModel )
		{
			return base.CanExecute( contextViewModel );
		}

		protected override string GetConfirmCaption( ContextElementRuleApplicationLinkViewModel contextViewModel, object contextView )
		{
			string caption = LocalizationService.Localize("ContextElementRuleApplicationLinkViewDeleteCommand_ConfirmCaption");
			// If the localized caption begins with '@', it is replaced by the fixed English
			// caption.
			if ( caption.StartsWith( "@" ) )
			{
				caption = "Delete element";
			}
			return caption;
		}

		protected override string GetConfirmQuestion( ContextElementRuleApplicationLinkViewModel contextViewModel, object contextView )
		{
			string question = LocalizationService.Localize("ContextElementRuleApplicationLinkViewDeleteCommand_ConfirmQuestion");
			if ( question.StartsWith( "@" ) )
			{
				question = "Are you sure you want to delete {0}?";
			}
			// The rule application's Name fills {0}, so a rule application named R1 gives "Are you
			// sure you want to delete R1?" with the fallback text.
			return string.Format( question, contextViewModel.ContextElementRuleApplication.Name );
		}

		public override void Execute( ContextElementRuleApplicationLinkViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

		public override void DeleteViewModel( ContextElementRuleApplicationLinkViewModel contextViewModel, bool executeAsync )
		{
			// Passes the ContextElementRuleApplication, not the link view model, together with the
			// caller's async flag and null as the last argument.
			ViewModelService.DeleteViewModel( contextViewModel.ContextElementRuleApplication, executeAsync, null );
		}

	}
}

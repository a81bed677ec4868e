/*
 * Remove-symbol popup command for context element rule application links, using the delete base
 * class. It does not override DeleteViewModel, so unlike the delete command for this view model,
 * the base decides what is removed. This class supplies only the confirmation caption and
 * question, with English fallbacks.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using AccessKind = Ixtevo.RiaFramework.RiaAccessScopes.AccessKind;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	[CommandPosition( 2200 )]
	[PopupCommand]
	public class ContextElementRuleApplicationLinkViewRemoveSymbolCommand : DeleteViewCmd<ContextElementRuleApplicationLinkViewModel>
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
			string caption = LocalizationService.Localize("ContextElementRuleApplicationLinkViewRemoveSymbolCommand_ConfirmCaption");
			// If the localized caption starts with '@', it is not shown and the English caption
			// takes its place.
			if ( caption.StartsWith( "@" ) )
			{
				caption = "Remove element";
			}
			return caption;
		}

		protected override string GetConfirmQuestion( ContextElementRuleApplicationLinkViewModel contextViewModel, object contextView )
		{
			string question = LocalizationService.Localize("ContextElementRuleApplicationLinkViewRemoveSymbolCommand_ConfirmQuestion");
			if ( question.StartsWith( "@" ) )
			{
				question = "Are you sure you want to remove {0}?";
			}
			// The rule application's Name replaces {0}, so a rule application named R1 gives "Are
			// you sure you want to remove R1?".
			return string.Format( question, contextViewModel.ContextElementRuleApplication.Name );
		}

		public override void Execute( ContextElementRuleApplicationLinkViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

	}
}

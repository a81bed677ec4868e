/*
 * Remove-symbol popup command for system context rule nodes, using the delete base class and its
 * own DeleteViewModel. This class supplies only the localized caption and question, and
 * substitutes English texts when the localized value starts with '@'.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using AccessKind = Ixtevo.RiaFramework.RiaAccessScopes.AccessKind;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	[CommandPosition( 1100 )]
	[PopupCommand]
	public class SystemContextRuleNodeViewRemoveSymbolCommand : DeleteViewCmd<SystemContextRuleNodeViewModel>
	{
		protected override bool GetExecuteAsync( SystemContextRuleNodeViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

		public override bool CanExecute( SystemContextRuleNodeViewModel contextViewModel )
		{
			return base.CanExecute( contextViewModel );
		}

		protected override string GetConfirmCaption( SystemContextRuleNodeViewModel contextViewModel, object contextView )
		{
			string caption = LocalizationService.Localize("SystemContextRuleNodeViewRemoveSymbolCommand_ConfirmCaption");
			// If the localized caption starts with '@', the English caption is used instead.
			if ( caption.StartsWith( "@" ) )
			{
				caption = "Remove element";
			}
			return caption;
		}

		protected override string GetConfirmQuestion( SystemContextRuleNodeViewModel contextViewModel, object contextView )
		{
			string question = LocalizationService.Localize("SystemContextRuleNodeViewRemoveSymbolCommand_ConfirmQuestion");
			if ( question.StartsWith( "@" ) )
			{
				question = "Are you sure you want to remove {0}?";
			}
			// The rule's Name fills {0}, so a rule named Rule1 gives "Are you sure you want to
			// remove Rule1?" with the fallback text.
			return string.Format( question, contextViewModel.SystemContextRule.Name );
		}

		public override void Execute( SystemContextRuleNodeViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

	}
}

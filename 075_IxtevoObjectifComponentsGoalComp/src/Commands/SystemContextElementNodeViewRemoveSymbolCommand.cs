/*
 * Remove-symbol popup command for system context element nodes, using the delete base class, which
 * keeps its own DeleteViewModel. This class adds only the localized confirmation texts and falls
 * back to fixed English ones when the localized value starts with '@'.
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
	public class SystemContextElementNodeViewRemoveSymbolCommand : DeleteViewCmd<SystemContextElementNodeViewModel>
	{
		protected override bool GetExecuteAsync( SystemContextElementNodeViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

		public override bool CanExecute( SystemContextElementNodeViewModel contextViewModel )
		{
			return base.CanExecute( contextViewModel );
		}

		protected override string GetConfirmCaption( SystemContextElementNodeViewModel contextViewModel, object contextView )
		{
			string caption = LocalizationService.Localize("SystemContextElementNodeViewRemoveSymbolCommand_ConfirmCaption");
			// If the localized caption begins with '@', it is not shown and the English caption is
			// used.
			if ( caption.StartsWith( "@" ) )
			{
				caption = "Remove element";
			}
			return caption;
		}

		protected override string GetConfirmQuestion( SystemContextElementNodeViewModel contextViewModel, object contextView )
		{
			string question = LocalizationService.Localize("SystemContextElementNodeViewRemoveSymbolCommand_ConfirmQuestion");
			if ( question.StartsWith( "@" ) )
			{
				question = "Are you sure you want to remove {0}?";
			}
			// The element's Name replaces {0}, so an element named Supplier gives "Are you sure
			// you want to remove Supplier?".
			return string.Format( question, contextViewModel.SystemContextElement.Name );
		}

		public override void Execute( SystemContextElementNodeViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

	}
}

/*
 * Remove-symbol popup command for context element links, built on the delete base class. Unlike
 * the delete command for the same view model, it keeps the base DeleteViewModel, so the base
 * decides what is removed. This class only supplies the localized confirmation texts, with English
 * fallbacks.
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
	public class ContextElementLinkViewRemoveSymbolCommand : DeleteViewCmd<ContextElementLinkViewModel>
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
			string caption = LocalizationService.Localize("ContextElementLinkViewRemoveSymbolCommand_ConfirmCaption");
			// If the localized caption starts with '@', the English caption is used instead.
			if ( caption.StartsWith( "@" ) )
			{
				caption = "Remove element";
			}
			return caption;
		}

		protected override string GetConfirmQuestion( ContextElementLinkViewModel contextViewModel, object contextView )
		{
			string question = LocalizationService.Localize("ContextElementLinkViewRemoveSymbolCommand_ConfirmQuestion");
			if ( question.StartsWith( "@" ) )
			{
				question = "Are you sure you want to remove {0}?";
			}
			// The relationship's Name replaces {0}, for example "Are you sure you want to remove
			// Supplier?".
			question = string.Format( question, contextViewModel.ContextRelationship.Name );
			return question;
		}

		public override void Execute( ContextElementLinkViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

	}
}

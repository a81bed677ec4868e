/*
 * Remove-symbol popup command for planned system nodes, using the delete base class with its own
 * DeleteViewModel. This class supplies only the localized caption and question, and falls back to
 * English texts when localization gives a value starting with '@'.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using AccessKind = Ixtevo.RiaFramework.RiaAccessScopes.AccessKind;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	[CommandPosition( 1000 )]
	[PopupCommand]
	public class PlannedSystemNodeViewRemoveSymbolCommand : DeleteViewCmd<PlannedSystemNodeViewModel>
	{
		public override bool CanExecute( PlannedSystemNodeViewModel contextViewModel )
		{
			return base.CanExecute( contextViewModel );
		}

		protected override string GetConfirmCaption( PlannedSystemNodeViewModel contextViewModel, object contextView )
		{
			// The keys carry the SystemContextNodeView prefix, not this class's name, so the
			// translations must be stored under those keys.
			string caption = LocalizationService.Localize("SystemContextNodeViewRemoveSymbolCommand_ConfirmCaption");
			if ( caption.StartsWith( "@" ) )
			{
				caption = "Remove element";
			}
			return caption;
		}

		protected override string GetConfirmQuestion( PlannedSystemNodeViewModel contextViewModel, object contextView )
		{
			string question = LocalizationService.Localize("SystemContextNodeViewRemoveSymbolCommand_ConfirmQuestion");
			if ( question.StartsWith( "@" ) )
			{
				question = "Are you sure you want to remove {0}?";
			}
			// The planned system's Name fills {0}, so a system named Alpha gives "Are you sure you
			// want to remove Alpha?".
			return string.Format( question, contextViewModel.PlannedSystem.Name );
		}

		public override void Execute( PlannedSystemNodeViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

		protected override bool GetExecuteAsync( PlannedSystemNodeViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

	}
}

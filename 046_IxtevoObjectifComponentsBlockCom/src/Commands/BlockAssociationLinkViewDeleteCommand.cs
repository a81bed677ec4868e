/*
 * Deletes the block association behind a link view model once the user confirms. Execute gets a
 * yes or no from the base class's Confirm and then calls DeleteViewModel with true for
 * executeAsync. DeleteViewModel passes the link's BlockAssociation to the block service's
 * DeleteElement operation through ViewModelService. The caption and question are looked up by key,
 * and any localized text starting with "@" is replaced by built-in English text.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition( 2100 )]
	public class BlockAssociationLinkViewDeleteCommand : DeleteViewCmd<BlockAssociationLinkViewModel>
	{
		#region [ Methods ]

		protected override bool GetExecuteAsync( BlockAssociationLinkViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

		public override bool CanExecute( BlockAssociationLinkViewModel contextViewModel )
		{
			return base.CanExecute( contextViewModel );
		}

		protected override string GetConfirmCaption( BlockAssociationLinkViewModel contextViewModel, object contextView )
		{
			var caption = LocalizationService.Localize( "BlockAssociationLinkViewDeleteCommand_ConfirmCaption" );
			// A result starting with "@" is replaced by the fixed caption; any other text is
			// returned unchanged.
			if ( caption.StartsWith( "@" ) ) return "Delete element";
			return caption;
		}

		protected override string GetConfirmQuestion( BlockAssociationLinkViewModel contextViewModel, object contextView )
		{
			var question = LocalizationService.Localize( "BlockAssociationLinkViewDeleteCommand_ConfirmQuestion" );
			if ( question.StartsWith( "@" ) ) question = "Are you sure you want to delete {0}?";
			// The association's Name fills {0}. A localized question with no {0} simply leaves the
			// name out.
			return String.Format( question, contextViewModel.BlockAssociation.Name );
		}

		public override void Execute( BlockAssociationLinkViewModel contextViewModel, object contextView )
		{
			if ( this.Confirm( contextViewModel, contextView ) )
			{
				// The flag is always true on this path and does not come from GetExecuteAsync. If
				// the user declines, nothing is deleted.
				this.DeleteViewModel( contextViewModel, true );
			}
		}

		public override void DeleteViewModel( BlockAssociationLinkViewModel contextViewModel, bool executeAsync )
		{
			// The semantic association is deleted, not the link view model object itself.
			this.DeleteElement( contextViewModel.BlockAssociation, executeAsync );
		}

		private void DeleteElement( BlockAssociationLinkSemanticViewModel association, bool executeAsync )
		{
			var viewModelsToRefresh = new List<ViewModel>();

			// The association is passed both as the operation argument and as the context. The
			// refresh list stays empty, so no extra view models are named for refresh.
			ViewModelService.ExecuteOperation(
				"Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
				"DeleteElement", association, association, viewModelsToRefresh, executeAsync );
		}

		#endregion
	}
}

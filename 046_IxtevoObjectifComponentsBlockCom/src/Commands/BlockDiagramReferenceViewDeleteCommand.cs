/*
 * Supplies the confirmation caption and question for deleting a block diagram reference and
 * otherwise defers to DeleteViewCmd. GetExecuteAsync, CanExecute and Execute only call the base
 * class. Both texts are looked up by key, and a localized result starting with "@" is swapped for
 * built-in English text.
 */
using System;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(600)]
	public class BlockDiagramReferenceViewDeleteCommand : DeleteViewCmd<BlockDiagramReferenceViewModel>
	{
		#region [ Methods ]

		protected override bool GetExecuteAsync( BlockDiagramReferenceViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

		public override bool CanExecute( BlockDiagramReferenceViewModel contextViewModel )
		{
			return base.CanExecute( contextViewModel );
		}

		protected override string GetConfirmCaption( BlockDiagramReferenceViewModel contextViewModel, object contextView )
		{
			var caption = LocalizationService.Localize( "BlockDiagramReferenceViewDeleteCommand_ConfirmCaption" );
			// The "@" prefix is the only condition that selects the fixed caption.
			if ( caption.StartsWith( "@" ) ) return "Delete Block Diagram Reference";
			return caption;
		}

		protected override string GetConfirmQuestion( BlockDiagramReferenceViewModel contextViewModel, object contextView )
		{
			var question = LocalizationService.Localize( "BlockDiagramReferenceViewDeleteCommand_ConfirmQuestion" );
			if ( question.StartsWith( "@" ) ) question = "Are you sure you want to delete the block diagram reference {0}?";
			// {0} is filled from the reference view model's own Name property.
			return String.Format( question, contextViewModel.Name );
		}

		public override void Execute( BlockDiagramReferenceViewModel contextViewModel, object contextView )
		{
			// The whole deletion flow is left to DeleteViewCmd.
			base.Execute( contextViewModel, contextView );
		}

		#endregion

	}

}

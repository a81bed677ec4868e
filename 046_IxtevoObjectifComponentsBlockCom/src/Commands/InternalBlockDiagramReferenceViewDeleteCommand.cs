/*
 * Supplies the confirmation caption and question for deleting an internal block diagram reference
 * and otherwise relies on DeleteViewCmd. GetExecuteAsync, CanExecute and Execute only delegate to
 * the base class. Both texts come from localization by key, and a result that begins with "@" is
 * replaced with built-in English text.
 */
using System;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(600)]
	public class InternalBlockDiagramReferenceViewDeleteCommand : DeleteViewCmd<InternalBlockDiagramReferenceViewModel>
	{
		#region [ Methods ]

		protected override bool GetExecuteAsync( InternalBlockDiagramReferenceViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

		public override bool CanExecute( InternalBlockDiagramReferenceViewModel contextViewModel )
		{
			return base.CanExecute( contextViewModel );
		}

		protected override string GetConfirmCaption( InternalBlockDiagramReferenceViewModel contextViewModel, object contextView )
		{
			var caption = LocalizationService.Localize( "InternalBlockDiagramReferenceViewDeleteCommand_ConfirmCaption" );
			// Only the "@" prefix triggers the fallback caption; any other localized text is
			// returned unchanged.
			if ( caption.StartsWith( "@" ) ) return "Delete Internal Block Diagram Reference";
			return caption;
		}

		protected override string GetConfirmQuestion( InternalBlockDiagramReferenceViewModel contextViewModel, object contextView )
		{
			var question = LocalizationService.Localize( "InternalBlockDiagramReferenceViewDeleteCommand_ConfirmQuestion" );
			if ( question.StartsWith( "@" ) ) question = "Are you sure you want to delete the internal block diagram reference {0}?";
			// {0} receives the reference view model's Name. A localized question without {0} omits
			// the name.
			return String.Format( question, contextViewModel.Name );
		}

		public override void Execute( InternalBlockDiagramReferenceViewModel contextViewModel, object contextView )
		{
			// Deletion itself is left entirely to DeleteViewCmd.
			base.Execute( contextViewModel, contextView );
		}

		#endregion

	}

}

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>
	///  The command to show a dialog for display the history of a <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"/>.
	/// </summary>
	[CommandPosition(500)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")] 
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternRevision")] 
	[CommandRequiredAccessRight(AccessKind.Read)]	
	[IsSessionContextIndependent]
	public class PatternCommandsShowHistoryCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.GenericProceedToNextViewCmd<Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternHistoryDialogModel>
	{
		/// <summary>
		/// Delegates to the base, which queries the view model through QueryViewModelToProceed and
		/// then calls ShowView.
		/// </summary>
		public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		
		public override PatternHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			// For a plain template id the dialog is returned unchanged, with no entry highlighted.
			PatternHistoryDialogModel result = base.QueryViewModelToProceed(contextViewModel);
			RevisionEntityId revisionEntityId = DevianceContextEntityId as RevisionEntityId;
			//if the context is a revision, try to find the history entry matching to it
			if (result == null || revisionEntityId == null)
			{
				return result;
			}
			// For a revision id the newest history entry at or before that revision is
			// highlighted, so opening history from a revision lands near it.
			HistoryDialogService.HighlightNewestEntryBeforeRevision(result.HistoryEntries.Select(he => he.ElementHistoryEntryView), revisionEntityId);
			return result;
		}
		
		/// <summary>
		/// Shows a dialog for the complete history of the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"/>.
		/// </summary>
		protected override void ShowView(PatternHistoryDialogModel viewModelToShow)
		{
			// A null dialog means nothing could be queried, so no dialog is shown.
			if (viewModelToShow == null)
			{
				return;
			}
			// The dialog is shown with no context view or view model, so it is not tied to the
			// element the command came from.
			ViewModelService.ViewService.ShowDialog(
				viewModelToShow, null /* contextView */, null /* contextViewModel */, delegate(DialogResult result)
	    		{
					// The dialog is released from the factory whatever the result, so each open
					// queries a fresh instance.
					ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
	    		}
			);
		}
		/// <summary>
		/// Specifies the content of the <see cref="Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel"/> can be loaded.
		/// </summary>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Unavailable when the session does not create revisions, because the history would be
			// empty.
			return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;	
		}
	}
}

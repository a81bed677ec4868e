/*
 * Opens the history dialog for a Document or a DocumentRevision, and when invoked on a revision
 * marks the newest history entry that precedes it. QueryViewModelToProceed builds the
 * DocumentHistoryDialogModel through the base command and adds that highlight. ShowView displays
 * the model as a dialog without an owner and drops it from the ViewModelFactory in the dialog
 * callback. The command is enabled only when the session's CreateRevisions flag is set.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
	/// <summary>
	/// Implements the show history command.
	/// </summary>
	//varGenerationIgnoreBegin
	#pragma warning disable
	
	[CommandPosition(500)]
	[GenericeCommandForEntityType(typeof(Document))]
	[GenericeCommandForEntityType(typeof(DocumentRevision))]
	[CommandRequiredAccessRight((AccessKind.Read))]
	[IsSessionContextIndependent]
	public class DocumentCommandsShowHistoryCommand : GenericProceedToNextViewCmd<DocumentHistoryDialogModel>
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// Queries the <see cref="ViewModel"/> instance to proceed to.
		/// Needs to be override in derived class to create an appropriate
		/// ViewModel instance.
		/// </summary>
		public override DocumentHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			var viewModelToProceed = base.QueryViewModelToProceed(contextViewModel);
			// This is non-null only when the command was invoked on a revision; a plain Document
			// id makes the cast yield null, so no highlighting happens.
			var revisionEntityId = this.DevianceContextEntityId as RevisionEntityId;
			if (viewModelToProceed == null || revisionEntityId == null)
			{
				return viewModelToProceed;
			}

			// Select is lazy, so each entry's ElementHistoryEntryView is read only as the service
			// enumerates the sequence.
			HistoryDialogService.HighlightNewestEntryBeforeRevision(
				viewModelToProceed.HistoryEntries.Select(he => he.ElementHistoryEntryView),
				revisionEntityId);
			return viewModelToProceed;
		}

		protected override void ShowView(DocumentHistoryDialogModel viewModelToShow)
		{
			if (viewModelToShow == null)
			{
				return;
			}

			// The callback ignores the dialog result and removes the model from the factory
			// whenever it is invoked.
			ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView: null, ownerViewModel: null,
				callback: result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
		}
	}

	//varGenerationIgnoreEnd
}

/*
 * Shows the history dialog for a DocumentTemplate or a DocumentTemplateRevision.
 * QueryViewModelToProceed takes the DocumentTemplateHistoryDialogModel from the base command and,
 * when the context is a revision, highlights the newest history entry before that revision.
 * ShowView opens the model as a dialog with no context view or owner and frees it from the
 * ViewModelFactory in the close callback. CanExecute adds the session's CreateRevisions flag to
 * the base check.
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
	
	[CommandPosition(1000)]
	[GenericeCommandForEntityType(typeof(DocumentTemplate))]
	[GenericeCommandForEntityType(typeof(DocumentTemplateRevision))]
	[CommandRequiredAccessRight((AccessKind.Read))]
	[IsSessionContextIndependent]
	public class DocumentTemplateCommandsShowHistoryCommand : GenericProceedToNextViewCmd<DocumentTemplateHistoryDialogModel>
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
		public override DocumentTemplateHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			var viewModelToProceed = base.QueryViewModelToProceed(contextViewModel);
			var revisionEntityId = this.DevianceContextEntityId as RevisionEntityId;
			// A null model, or a context that is not a revision, returns the model unchanged with
			// nothing highlighted.
			if (viewModelToProceed == null || revisionEntityId == null)
			{
				return viewModelToProceed;
			}

			HistoryDialogService.HighlightNewestEntryBeforeRevision(
				viewModelToProceed.HistoryEntries.Select(he => he.ElementHistoryEntryView),
				revisionEntityId);
			return viewModelToProceed;
		}

		protected override void ShowView(DocumentTemplateHistoryDialogModel viewModelToShow)
		{
			// If the query step produced no model, nothing is shown.
			if (viewModelToShow == null)
			{
				return;
			}

			ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView: null, ownerViewModel: null,
				callback: result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// The session info is cast directly, so it must be an ObjectifSessionInfo or the cast
			// throws InvalidCastException.
			return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
		}
	}

	//varGenerationIgnoreEnd
}

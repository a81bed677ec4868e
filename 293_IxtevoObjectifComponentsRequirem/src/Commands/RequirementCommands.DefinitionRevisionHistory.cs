/*
 * Defines three commands for requirements and requirement revisions: go to the element's
 * definition in a browser, create a revision through a dialog, and open the history dialog. The
 * go-to and revision commands name their model service and operation by string id and hand them on
 * with the context entity id and the view models to refresh. The go-to and history commands reject
 * a deleted revision stub, and the history command also requires the session to have
 * CreateRevisions set. Creating a revision writes a start message to OutputProvider and then
 * appends success or failure to that same message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands {

	[CommandPosition( 1400 )]
	[GenericeCommandForEntityType( "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" )]
	[GenericeCommandForEntityType( "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision" )]
	[PopupCommand( 1 )]
	[IsSessionContextIndependent]
	[CommandRequiredAccessRight( AccessKind.List )]
	public class RequirementCommandsGotoDefinitionCommand : GenericExecuteCmd {

		protected override string ModelServiceId {
			get
			{
				return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
			}
		}

		protected override string OperationId {
			get
			{
				return "QueryBrowserForGotoSemanticElement";
			}
		}

		/// <summary>
		/// Only the context view model is listed for refresh after navigating.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh( ViewModel contextViewModel ) {
			return new List<ViewModel>() { contextViewModel };
		}

		protected override bool GetExecuteAsync( ViewModel contextViewModel ) {
			return base.GetExecuteAsync( contextViewModel );
		}

		/// <summary>
		/// This overload and the ViewModel-returning one below pass the same entity id, service,
		/// operation and refresh list to GotoDefinitionService; this one takes its async flag from
		/// GetExecuteAsync, the other from its caller.
		/// </summary>
		public override void Execute( ViewModel contextViewModel, object contextView ) {
			GotoDefinitionService.GotoDefinition(
				contextViewModel,
				DevianceContextEntityId,
				ModelServiceId, OperationId,
				GetViewModelsToRefresh( contextViewModel ),
				GetExecuteAsync( contextViewModel ) );
		}

		public override ViewModel Execute( ViewModel contextViewModel, bool executeAsync ) {
			return GotoDefinitionService.QueryContextBrowser(
				contextViewModel,
				DevianceContextEntityId,
				ModelServiceId, OperationId,
				GetViewModelsToRefresh( contextViewModel ),
				executeAsync );
		}

		public override bool CanExecute(ViewModel contextViewModel) {
			if (!base.CanExecute(contextViewModel)) {
				return false;
			}

			// The cast yields null for a plain requirement id, which passes; a revision id passes
			// only if it is not a deleted revision stub.
			var revisionId = this.DevianceContextEntityId as RevisionEntityId;
			return revisionId == null || !revisionId.IsDeletedRevisionStub;
		}
	}

	[CommandPosition( 1500 )]
	[GenericeCommandForEntityType( "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" )]
	[CommandRequiredAccessRight( AccessKind.Write )]
	public class RequirementCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel> {

		protected override string ModelServiceId {
			get
			{
				return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
			}
		}

		protected override string OperationId {
			get
			{
				return "CreateRevision";
			}
		}

		protected override List<ViewModel> GetViewModelsToRefresh( ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel ) {
			return new List<ViewModel>() { contextViewModel }; // dependency viewmodels of id will be added automatically
		}

		protected override bool GetExecuteAsync( ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel ) {
			return base.GetExecuteAsync( contextViewModel, inputViewModel );
		}

		public override void Execute(ViewModel contextViewModel, object contextView){
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// The start message is written before the base call so that AddToLastMessage can append
		/// the outcome to it. An exception from the base call is caught after the failure text is
		/// appended, and null is returned instead of a result model.
		/// </summary>
		public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync) {
			try {
				OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
				var resultModel = base.Execute(contextViewModel, dialogModel, executeAsync);
				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
				return resultModel;
			} catch (Exception) {
				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
			}
			return null;
		}
	}

	[CommandPosition( 1600 )]
	[GenericeCommandForEntityType( "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" )]
	[GenericeCommandForEntityType( "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision" )]
	[IsSessionContextIndependent]
	[CommandRequiredAccessRight( AccessKind.Read )]
	public class RequirementCommandsShowHistoryCommand : GenericProceedToNextViewCmd<RequirementHistoryDialogModel> {

		public override void Execute( ViewModel contextViewModel, object contextView ) {
			base.Execute( contextViewModel, contextView );
		}

		/// <summary>
		/// The base model is returned unchanged when it is null or when the context is not a
		/// revision. For a revision context, the newest history entry before that revision is
		/// highlighted among the entries' ElementHistoryEntryView items.
		/// </summary>
		public override RequirementHistoryDialogModel QueryViewModelToProceed( ViewModel contextViewModel ) {
			var viewModelToShow = base.QueryViewModelToProceed( contextViewModel );

			var revisionDevianceContextEntityId = this.DevianceContextEntityId as RevisionEntityId;
			if ( viewModelToShow == null || revisionDevianceContextEntityId == null ) {
				return viewModelToShow;
			}
			HistoryDialogService.HighlightNewestEntryBeforeRevision(
				viewModelToShow.HistoryEntryView.Select( he => he.ElementHistoryEntryView ),
				revisionDevianceContextEntityId );

			return viewModelToShow;
		}

		/// <summary>
		/// A null model shows nothing. Once the dialog closes, whatever its result, the callback
		/// removes the model instance from ViewModelFactory.
		/// </summary>
		protected override void ShowView( RequirementHistoryDialogModel viewModelToShow ) {
			if ( viewModelToShow == null ) {
				return;
			}
			ViewModelService.ViewService.ShowDialog( viewModelToShow, null, null, result => {
				ViewModelFactory.RemoveViewModelInstanceFromFactory( viewModelToShow, true );
			} );
		}

		public override bool CanExecute(ViewModel contextViewModel) {
			if (!base.CanExecute(contextViewModel)) {
				return false;
			}

			var revisionId = this.DevianceContextEntityId as RevisionEntityId;
			if (revisionId != null && revisionId.IsDeletedRevisionStub) {
				return false;
			}

			// The session info must be an ObjectifSessionInfo; any other type makes this cast
			// throw InvalidCastException.
			return ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
		}
	}
}

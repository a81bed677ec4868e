/*
 * Two commands for resource pools that work with revisions. The create-revision command opens a
 * RevisionInfoDialogModel and runs CreateRevision on the revision service. It writes progress to
 * the output provider and, on failure, turns the exception into a localized error box. It then
 * refreshes only the context view model. The show-history command opens a history dialog and, when
 * the context entity is a specific revision, highlights the history entry just before it. Both are
 * available only when the current session allows revisions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
	/// <summary>
	/// Bound to the ResourcePool entity type by its full type name; needs write access.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool")]
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(300)]
	public class ResourcePoolCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
		}

		protected override string OperationId
		{
			get { return "CreateRevision"; }
		}

		/// <summary>
		/// Only the pool the command was invoked on is refreshed after the revision is created.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <summary>
		/// Any exception from the base dialog-and-execute flow is swallowed here and shown as a
		/// localized error message box, so it never leaves this method.
		/// </summary>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			try
			{
				base.Execute(contextViewModel, contextView);
			}
			catch (Exception)
			{
				string caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
				string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
				ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
			}
		}

		/// <summary>
		/// Adds a "create revision" output line, runs the base operation, then appends Succeeded or
		/// Failed to that last line. On failure the exception is rethrown after Failed is appended.
		/// </summary>
		public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
		{
			try
			{
				OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
				ViewModel result = base.Execute(contextViewModel, dialogModel, executeAsync);
				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
				return result;
			}
			catch (Exception)
			{
				OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
				throw;
			}
		}

		/// <summary>
		/// The null check short-circuits before the cast, so with no session the command is simply
		/// disabled. Otherwise the ObjectifSessionInfo flag CreateRevisions decides.
		/// </summary>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel)
			    && ViewModelService.SessionInfo != null
			    && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
		}
	}

	/// <summary>
	/// Also offered on ResourcePoolRevision entities, needs only read access, and is marked
	/// independent of the session context.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool")]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourcePoolRevision")]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	[CommandPosition(400)]
	public class ResourcePoolCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ResourcePoolHistoryDialogModel>
	{
	    public override void Execute(ViewModel contextViewModel, object contextView)
	    {
	        base.Execute(contextViewModel, contextView);
	    }

		/// <summary>
		/// The base builds the history dialog model. Only when DevianceContextEntityId is a
		/// RevisionEntityId is the newest entry before that revision highlighted. A plain entity id
		/// returns the model unchanged.
		/// </summary>
		public override ResourcePoolHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			var historyDialogModel = base.QueryViewModelToProceed(contextViewModel);

			var devianceContextEntityId = DevianceContextEntityId as RiaFramework.RiaViewData.RevisionEntityId;
			if (devianceContextEntityId == null)
				return historyDialogModel;

			Objectif.Components.CoreComponent.CoreViewModels.Services.HistoryDialogService.
				HighlightNewestEntryBeforeRevision(
						historyDialogModel.HistoryEntries.Select(he => he.ElementHistoryEntryView),
						devianceContextEntityId);

			return historyDialogModel;
		}

		/// <summary>
		/// A null model shows nothing. After the dialog closes, whatever its result, the model is
		/// removed from the view model factory so the instance is not reused.
		/// </summary>
		protected override void ShowView(ResourcePoolHistoryDialogModel viewModelToShow)
	    {
	        if (viewModelToShow == null)
	        {
	            return;
	        }

	        ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, delegate (DialogResult result) { ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow); });
	    }

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel)
			    && ViewModelService.SessionInfo != null
			    && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
	    }
	}
}

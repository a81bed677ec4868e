/*
 * Opens the query grid behind a form's reference control when the control's relationship target is
 * a query instance or a hierarchical query. BeginExecute runs Execute on a task started with
 * Task.Factory.StartNew. Execute first dispatches OpenElementWorkspace to open or show the
 * target's context workspace. It then asks QueryViewModel to build the grid view model through the
 * view service dispatcher, and finally dispatches opening that view model in the document content
 * host. Both CanExecute overloads end in one eligibility check. IsWorking stays true from
 * BeginExecute until the task's continuation runs, and that continuation reports any task
 * exceptions to the error provider.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
	[CommandPositionAttribute(1400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class FormControlReferenceViewOpenQueryCommand :
		ViewModelCommand<FormControlReferenceViewModel>, IAsyncViewModelCommand
	{
		public override void Execute(FormControlReferenceViewModel contextViewModel, object contextView)
		{
			QueryRelationshipTargetViewModel relationshipTarget = contextViewModel.GetQueryRelationshipTargetViewModel();
			// A missing or ineligible target ends the command before any workspace is touched.
			if (relationshipTarget == null || !this.CanExecute(relationshipTarget))
				return;

			ViewModel newWorkspaceContextViewModel = null;
			bool elementWorkspaceIsActive = false;

			// Both locals are written inside the dispatched action, so the check below sees
			// whatever the action set by the time Dispatch returns; it stays false if the action
			// has not run.
			Action workspaceAction = () => elementWorkspaceIsActive = this.OpenElementWorkspace(relationshipTarget.TargetEntityId, out newWorkspaceContextViewModel);

			ViewModelService.ViewService.Dispatch(workspaceAction);

			if (!elementWorkspaceIsActive)
				return;

			ViewModel viewModelToShow = this.QueryViewModel(contextViewModel, contextView);
			if (viewModelToShow != null)
				ViewModelService.ViewService.Dispatch(new Action(() => WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow)));
		}

		/// <summary>
		/// Builds the grid for the target: a QueryGridViewModel for a query instance and a
		/// HierarchicalQueryGridViewModel for a hierarchical query. Returns null for a null context
		/// or an ineligible target.
		/// </summary>
		public ViewModel QueryViewModel(FormControlReferenceViewModel contextViewModel, object contextView)
		{
			if (contextViewModel == null)
				return null;

			QueryRelationshipTargetViewModel relationshipTarget = contextViewModel.GetQueryRelationshipTargetViewModel();
			if (relationshipTarget == null || !this.CanExecute(relationshipTarget))
				return null;

			ViewModel viewModelToShow = null;

			Action dispatchAction = new Action(() =>
			{
				// The two cases are exactly the types CanExecute accepts, so after the guard above
				// one of them sets the result.
				switch (relationshipTarget.TargetEntityId.EntityTypeId)
				{
					case "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance":
						viewModelToShow = ViewModelService.QueryViewModel<QueryGridViewModel>(relationshipTarget.TargetEntityId, 0);
						break;
					case "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery":
						viewModelToShow = ViewModelService.QueryViewModel<HierarchicalQueryGridViewModel>(relationshipTarget.TargetEntityId, 0);
						break;
				}
			});

			ViewModelService.ViewService.Dispatch(dispatchAction);

			return viewModelToShow;
		}
		
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			this.IsWorking = true;
			
			// If contextViewModel is not a FormControlReferenceViewModel, the cast throws inside
			// the task and the continuation reports it like any other fault.
			var executeTask = Task.Factory.StartNew(() => this.Execute((FormControlReferenceViewModel)contextViewModel, contextView));
			executeTask.ContinueWith(b =>
			{
				if (executeTask.IsFaulted && executeTask.Exception != null)
				{
					// Each inner exception of the task's AggregateException is reported as its own
					// error.
					foreach (Exception e in executeTask.Exception.InnerExceptions)
						ErrorProvider.Instance.AddError(e);
				}

				// Cleared whether the task faulted or not.
				this.IsWorking = false;
			});
		}

		public override bool CanExecute(FormControlReferenceViewModel contextViewModel)
		{
			if (contextViewModel == null)
				return false;

			return CanExecute(contextViewModel.GetQueryRelationshipTargetViewModel());
		}

		public bool CanExecute(QueryRelationshipTargetViewModel relationshipTarget)
		{
			if (relationshipTarget == null || relationshipTarget.TargetEntityId == null)
				return false;

			// A deleted revision stub is rejected even when its type would match below.
			if (relationshipTarget.TargetEntityId is RevisionEntityId revisionEntityId && revisionEntityId.IsDeletedRevisionStub)
				return false;

			// Example: a target whose EntityTypeId is the HierarchicalQuery type name returns
			// true; any other type name, including another entity kind, returns false.
			switch (relationshipTarget.TargetEntityId.EntityTypeId)
			{
				case "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance":
				case "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns true when the element is already in the current session context or its context
		/// workspace was opened. On failure it reports a non-blank message and returns false. The
		/// out value stays null unless TryOpenContextWorkspace supplies one.
		/// </summary>
		public bool OpenElementWorkspace(EntityId elementId, out ViewModel newWorkspaceContextViewModel)
		{
			newWorkspaceContextViewModel = null;
			
			if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(elementId, false))
			{
				string message;
				if (!WorkspaceService.TryOpenContextWorkspace(elementId.ContextKind, elementId.ContextId, out newWorkspaceContextViewModel, out message))
				{
					if (!string.IsNullOrWhiteSpace(message))
						ErrorProvider.Instance.AddError(new Exception(message));

					return false;
				}
			}
			
			if (!ApplicationService.WorkspaceIsVisible)
			{
				// The workspace is only marked visible when connected to the server, but floating
				// panes are shown either way when a pane service exists.
				if (WpfViewService.PaneService != null)
					WpfViewService.PaneService.ShowFloatingPanes();

				if (ApplicationService.ConnectedToServer)
					ApplicationService.WorkspaceIsVisible = true;
			}
			
			return true;
		}
	}
}

/*
 * Defines the commands that the activity views expose. The goto-definition commands pass a target
 * entity id, a browser-service id and an operation name to GotoDefinitionService. One command
 * opens a diagram-selection dialog for a requirement. The reschedule commands run
 * scheduler-service operations, either directly or on a background task that sets IsWorking and
 * clears it when the task ends. The last command prepares a dialog for creating an activity next
 * to an existing one. Most commands refresh only the context view model, and the base classes or
 * helper services use the ids and lists these overrides supply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Generic goto-definition command for Activity and ActivityRevision entities. Unlike the port
	/// and requirement variants below, it takes its target from DevianceContextEntityId rather than
	/// from a property of the context view model.
	/// </summary>
	[CommandPosition(1500)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision")]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class ActivityCommandsGotoDefinitionCommand : GenericExecuteCmd
	{	

		/// <summary>
		/// Service id string passed, together with OperationId, to GotoDefinitionService; the
		/// service is resolved by name, so the string must match exactly.
		/// </summary>
		protected override string ModelServiceId
		{
			get {return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";}
		}
		protected override string OperationId
		{
			// This operation name differs from the "QueryBrowserForGotoDefinition" used by the
			// port and requirement commands.
			get {return "QueryBrowserForGotoActivityDefinition";}
		}

		/// <summary>
		/// Only the context view model is refreshed after the operation; a new list is built on
		/// each call.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			return new List<ViewModel>{contextViewModel};
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// Navigation overload: evaluates GetExecuteAsync itself, whereas the ViewModel-returning
		/// overload below takes the async flag from its caller.
		/// </summary>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			GotoDefinitionService.GotoDefinition(
				contextViewModel,
				this.DevianceContextEntityId,
				ModelServiceId,
				OperationId,
				GetViewModelsToRefresh(contextViewModel),
				GetExecuteAsync(contextViewModel)
				);
		}
		
		/// <summary>
		/// Iterator method, so GotoDefinitionService.GetInputViewModel runs only when the caller
		/// enumerates the sequence, and runs again on each enumeration.
		/// </summary>
		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			yield return GotoDefinitionService.GetInputViewModel(base.DevianceContextEntityId);
		}

		/// <summary>
		/// Returns the browser view model from QueryContextBrowser instead of navigating; it uses
		/// the same id, service, operation and refresh list as the void overload.
		/// </summary>
		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			return GotoDefinitionService.QueryContextBrowser(
				contextViewModel, 
				this.DevianceContextEntityId, 
				ModelServiceId, 
				OperationId,
				GetViewModelsToRefresh(contextViewModel),
				executeAsync);
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Port variant: the target id is contextViewModel.ElementId, read separately in each member.
	/// </summary>
	[CommandPosition(1500)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class ActivityDialogActivityPortViewGotoDefinitionCommand : ExecuteCmd<ActivityDialogActivityPortViewModel>
	{	

		protected override string ModelServiceId
		{
			get {return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";}
		}
		protected override string OperationId
		{
			get {return "QueryBrowserForGotoDefinition";}
		}

		protected override List<ViewModel> GetViewModelsToRefresh(ActivityDialogActivityPortViewModel contextViewModel)
		{
			return new List<ViewModel>{contextViewModel};
		}

		protected override bool GetExecuteAsync(ActivityDialogActivityPortViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ActivityDialogActivityPortViewModel contextViewModel, object contextView)
		{
			GotoDefinitionService.GotoDefinition(
				contextViewModel,
				contextViewModel.ElementId,
				ModelServiceId,
				OperationId,
				GetViewModelsToRefresh(contextViewModel),
				GetExecuteAsync(contextViewModel)
				);
		}
		
		protected override IEnumerable<ViewModel> GetInputViewModels(ActivityDialogActivityPortViewModel contextViewModel)
		{
			yield return GotoDefinitionService.GetInputViewModel(contextViewModel.ElementId);
		}

		public override ViewModel Execute(ActivityDialogActivityPortViewModel contextViewModel, bool executeAsync)
		{
			return GotoDefinitionService.QueryContextBrowser(
				contextViewModel, 
				contextViewModel.ElementId, 
				ModelServiceId, 
				OperationId,
				GetViewModelsToRefresh(contextViewModel),
				executeAsync);
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Requirement-relationship variant: every member dereferences contextViewModel.Requirement
	/// without a null check, so Requirement must be set before any of them runs.
	/// </summary>
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[IsSessionContextIndependent]
	public class ActivityRealizeReqRshipViewGotoDefinitionCommand : ExecuteCmd<ActivityRealizeReqRshipViewModel>
	{	

		protected override string ModelServiceId
		{
			get {return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";}
		}
		protected override string OperationId
		{
			get {return "QueryBrowserForGotoDefinition";}
		}

		protected override List<ViewModel> GetViewModelsToRefresh(ActivityRealizeReqRshipViewModel contextViewModel)
		{
			return new List<ViewModel>{contextViewModel};
		}

		protected override bool GetExecuteAsync(ActivityRealizeReqRshipViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ActivityRealizeReqRshipViewModel contextViewModel, object contextView)
		{
			GotoDefinitionService.GotoDefinition(
				contextViewModel,
				contextViewModel.Requirement.EntityId,
				ModelServiceId,
				OperationId,
				GetViewModelsToRefresh(contextViewModel),
				GetExecuteAsync(contextViewModel)
				);
		}
		
		protected override IEnumerable<ViewModel> GetInputViewModels(ActivityRealizeReqRshipViewModel contextViewModel)
		{
			yield return GotoDefinitionService.GetInputViewModel(contextViewModel.Requirement.EntityId);
		}

		public override ViewModel Execute(ActivityRealizeReqRshipViewModel contextViewModel, bool executeAsync)
		{
			return GotoDefinitionService.QueryContextBrowser(
				contextViewModel, 
				contextViewModel.Requirement.EntityId, 
				ModelServiceId, 
				OperationId,
				GetViewModelsToRefresh(contextViewModel),
				executeAsync);
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Requires Create access rather than Read. It opens a dialog for choosing diagrams related to
	/// the relationship's requirement instead of running a service operation.
	/// </summary>
	[CommandPosition(600)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class ActivityRealizeReqRshipViewGotoDiagramsCommand : ViewModelCommand<ActivityRealizeReqRshipViewModel>
	{	
		
		public override void Execute(ActivityRealizeReqRshipViewModel contextViewModel, object contextView)
		{
			// The dialog model is queried first and shown only afterwards, so a null result from
			// the query can stop the flow in ShowView.
			SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
			ShowView(contextViewModel, viewModelToShow);
		}

		public SelectDiagramsDialogModel QueryViewModelToProceed(ActivityRealizeReqRshipViewModel contextViewModel)
		{
			// Builds the dialog model from the requirement's entity id; it is public, so callers
			// can obtain the model without showing it.
			return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.Requirement.EntityId);
		}

		private void ShowView(ActivityRealizeReqRshipViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
		{
			// A null model shows nothing and leaves nothing to clean up.
			if (viewModelToShow == null)
			{
				return;
			}

			// No owner view is passed. The close callback captures the dialog model so it can be
			// released afterwards.
			ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
		}

		private void OnDialogClosed(ActivityRealizeReqRshipViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
		{
			// The dialog model is removed from the factory once the dialog closes, whatever the
			// dialog result.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Reschedules a single activity and requires Write access. Implementing IAsyncViewModelCommand
	/// adds BeginExecute, which runs the command on a background task.
	/// </summary>
	[CommandPosition(3900)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ActivityViewRescheduleActivityCommand : ExecuteCmd<ActivityViewModel>, IAsyncViewModelCommand
	{	

		protected override string ModelServiceId
		{
			get {return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";}
		}
		protected override string OperationId
		{
			get {return "RescheduleActivity";}
		}

		protected override List<ViewModel> GetViewModelsToRefresh(ActivityViewModel contextViewModel)
		{
			return new List<ViewModel>{contextViewModel};
		}

		protected override bool GetExecuteAsync(ActivityViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// Defers entirely to ExecuteCmd; unlike the project-plan commands, exceptions are not
		/// caught here.
		/// </summary>
		public override void Execute(ActivityViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// Sets IsWorking, runs Execute on a thread-pool task, and registers a continuation that
		/// runs whether the task succeeds or faults. The cast sits inside the lambda, so a context
		/// view model of another type makes the task fault instead of throwing to the caller.
		/// </summary>
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			var task = Task.Factory.StartNew(() => Execute((ActivityViewModel)contextViewModel, contextView));
			task.ContinueWith((t) =>
				{
					// task.Exception is an AggregateException; each inner exception is wrapped in
					// a GeneralError and reported separately.
					if (task.IsFaulted && task.Exception != null)
					{
						foreach (Exception ex in task.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(new GeneralError(ex));
						}
					}

					// IsWorking is cleared after any errors have been reported, so it returns to
					// false on success and on failure alike.
					IsWorking = false;
				});
		}
		
		/// <summary>
		/// No input view models: the operation receives an empty sequence.
		/// </summary>
		protected override IEnumerable<ViewModel> GetInputViewModels(ActivityViewModel contextViewModel)
		{
			return Enumerable.Empty<ViewModel>();
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Reschedules a project plan. Its inputs depend on which value stream is selected in the plan.
	/// </summary>
	[CommandPosition(1300)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProjectPlanViewRescheduleProjectCommand : ExecuteCmd<ProjectPlanViewModel>, IAsyncViewModelCommand
	{	

		protected override string ModelServiceId
		{
			get {return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";}
		}
		protected override string OperationId
		{
			get {return "RescheduleProject";}
		}

		protected override List<ViewModel> GetViewModelsToRefresh(ProjectPlanViewModel contextViewModel)
		{
			return new List<ViewModel>{contextViewModel};
		}

		protected override bool GetExecuteAsync(ProjectPlanViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// When a value stream is selected, a fresh EntityContextViewModel, initialised with nulls,
		/// is passed as the context and the stream is passed as input. Otherwise the plan view
		/// model itself is the context and the input sequence is empty. In both cases the plan view
		/// model is the one refreshed.
		/// </summary>
		public override ViewModel Execute(ProjectPlanViewModel contextViewModel, bool executeAsync)
		{
			// This is the lazy iterator from GetInputViewModels: Any() enumerates it once and
			// ExecuteOperation may enumerate it again, which repeats the FirstOrDefault search
			// over ValueStreams.
			IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
			List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

			if (inputViewModels != null && inputViewModels.Any())
			{
				// Init must run before the new context is handed to ExecuteOperation.
				var contextViewModelToPassIn = new EntityContextViewModel();
				contextViewModelToPassIn.Init(null, null);

				return ViewModelService.ExecuteOperation(
					ModelServiceId,
					OperationId,
					contextViewModelToPassIn,
					inputViewModels,
					viewModelsToRefresh,
					executeAsync);
			}

			return ViewModelService.ExecuteOperation(
				ModelServiceId,
				OperationId,
				contextViewModel,
				inputViewModels,
				viewModelsToRefresh,
				executeAsync);
		}

		/// <summary>
		/// Exceptions from base.Execute are reported here unwrapped. When called through
		/// BeginExecute, the task therefore completes normally for these, and the continuation's
		/// fault branch sees only exceptions raised outside this try, such as a failed cast.
		/// </summary>
		public override void Execute(ProjectPlanViewModel contextViewModel, object contextView)
		{
			try
			{
				base.Execute(contextViewModel, contextView);
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			var task = Task.Factory.StartNew(() => Execute((ProjectPlanViewModel)contextViewModel, contextView));
			task.ContinueWith((t) =>
				{
					if (task.IsFaulted && task.Exception != null)
					{
						foreach (Exception ex in task.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(new GeneralError(ex));
						}
					}

					IsWorking = false;
				});
		}
		
		/// <summary>
		/// Picks the first value stream that is selected itself or has a selected descendant
		/// (GetSelectedChildren(true)). Example: streams A (nothing selected), B (a child selected)
		/// and C (selected) yield only B. If none qualifies, nothing is yielded.
		/// </summary>
		protected override IEnumerable<ViewModel> GetInputViewModels(ProjectPlanViewModel contextViewModel)
		{
			var firstSelectedValueStreams = contextViewModel.ValueStreams.FirstOrDefault(project => project.IsSelected || project.GetSelectedChildren(true).Any());

			if (firstSelectedValueStreams == null)
			{
				yield break;
			}

			yield return firstSelectedValueStreams;
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Activity project-plan variant: it uses the "RescheduleActivity" operation and, with no
	/// GetInputViewModels override, takes its inputs from ExecuteCmd.
	/// </summary>
	[CommandPosition(1400)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ActivityProjectPlanViewRescheduleProjectCommand : ExecuteCmd<ActivityProjectPlanViewModel>, IAsyncViewModelCommand
	{	

		protected override string ModelServiceId
		{
			get {return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";}
		}
		protected override string OperationId
		{
			get {return "RescheduleActivity";}
		}

		protected override List<ViewModel> GetViewModelsToRefresh(ActivityProjectPlanViewModel contextViewModel)
		{
			return new List<ViewModel>{contextViewModel};
		}

		protected override bool GetExecuteAsync(ActivityProjectPlanViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// Catches and reports exceptions the same way as the project-plan command, so a background
		/// run faults only for errors outside this call.
		/// </summary>
		public override void Execute(ActivityProjectPlanViewModel contextViewModel, object contextView)
		{
			try
			{
				base.Execute(contextViewModel, contextView);
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			var task = Task.Factory.StartNew(() => Execute((ActivityProjectPlanViewModel)contextViewModel, contextView));
			task.ContinueWith((t) =>
				{
					if (task.IsFaulted && task.Exception != null)
					{
						foreach (Exception ex in task.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(new GeneralError(ex));
						}
					}

					IsWorking = false;
				});
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Workload-chart variant: it uses "RescheduleProject" but supplies no inputs and keeps the
	/// base Execute(…, bool). The selected-stream handling of
	/// ProjectPlanViewRescheduleProjectCommand does not apply here.
	/// </summary>
	[CommandPosition(1300)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ProjectPlanWithWorkloadChartViewRescheduleProjectCommand : ExecuteCmd<ProjectPlanWithWorkloadChartViewModel>, IAsyncViewModelCommand
	{	

		protected override string ModelServiceId
		{
			get {return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";}
		}
		protected override string OperationId
		{
			get {return "RescheduleProject";}
		}

		protected override List<ViewModel> GetViewModelsToRefresh(ProjectPlanWithWorkloadChartViewModel contextViewModel)
		{
			return new List<ViewModel>{contextViewModel};
		}

		protected override bool GetExecuteAsync(ProjectPlanWithWorkloadChartViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ProjectPlanWithWorkloadChartViewModel contextViewModel, object contextView)
		{
			try
			{
				base.Execute(contextViewModel, contextView);
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			var task = Task.Factory.StartNew(() => Execute((ProjectPlanWithWorkloadChartViewModel)contextViewModel, contextView));
			task.ContinueWith((t) =>
				{
					if (task.IsFaulted && task.Exception != null)
					{
						foreach (Exception ex in task.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(new GeneralError(ex));
						}
					}

					IsWorking = false;
				});
		}
		
		protected override IEnumerable<ViewModel> GetInputViewModels(ProjectPlanWithWorkloadChartViewModel contextViewModel)
		{
			return Enumerable.Empty<ViewModel>();
		}
	}
}
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Generic command for Activity entities that prepares the activity dialog for a new activity
	/// relative to the context activity.
	/// </summary>
	[CommandPosition(1600)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
	[IsSessionContextIndependent]
	[CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
	public class ActivityCommandsCreateActivityAboveCommand : GenericCreateViewWithDialogCmd<ActivityDialogModel>, IGenericConfigurableCommand
	{	
		protected override bool GetExecuteAsync(ViewModel contextViewModel, ActivityDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		/// <summary>
		/// The early null check returns false before base.CanExecute runs. All three remaining
		/// conditions must hold: base permission, create access on the context entity id, and
		/// workspace-menu permission for the Activity type or a sub-stereotype.
		/// </summary>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			if (contextViewModel == null)
			{
				return false;
			}

			return base.CanExecute(contextViewModel) &&
			contextViewModel != null &&
			contextViewModel.EntityId.HasCreateAccessKind() &&
			ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity");
		}

		/// <summary>
		/// Shows the dialog owned by contextView. No close callback is registered, so, unlike the
		/// diagrams command, nothing is removed from the factory here.
		/// </summary>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			var viewModelToShow = InitDialog(contextViewModel);
			ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView);		
		}

		public override ActivityDialogModel InitDialog(ViewModel contextViewModel)
		{
			// Looks up the info view model for DevianceContextEntityId; its OwnerEntityId and
			// Position seed the new dialog. A null result would fail on the next line.
			var serviceViewModel = ViewModelService.QueryViewModel<ActivityInfoViewModel>(this.DevianceContextEntityId, 0);

			var viewModelToShow = ActivityDialogQueryService.InitActivityDialogModel(contextViewModel, serviceViewModel.OwnerEntityId);
			// The dialog model receives the existing activity's Position with
			// IsCreateActivityAbove set to true, under the same owner as that activity.
			viewModelToShow.Position = serviceViewModel.Position;
			viewModelToShow.IsCreateActivityAbove = true;
			
			return viewModelToShow;
		}
	}
}

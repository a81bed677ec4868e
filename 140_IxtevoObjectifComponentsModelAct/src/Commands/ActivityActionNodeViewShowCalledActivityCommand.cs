/*
 * Opens the activity called by an activity action node in a browser, using the core browser
 * service's go-to-definition operation. The interactive Execute checks that a called activity id
 * exists, looks up the called ActivityViewModel, and hands it to GotoDefinitionService with the
 * node as the view model to refresh. The executeAsync overload runs the base command and then sets
 * up the browser context for the called activity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
	[CommandPositionAttribute(2000)]
	[CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class ActivityActionNodeViewShowCalledActivityCommand : ExecuteCmd<ActivityActionNodeViewModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		protected override string OperationId => "QueryBrowserForGotoDefinition";

		protected override List<ViewModel> GetViewModelsToRefresh(ActivityActionNodeViewModel contextViewModel)
		{
			return new List<ViewModel>{contextViewModel};
		}

		public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
		{
			if (contextViewModel == null || contextViewModel.ActivityElement == null || contextViewModel.ActivityElement.CalledModelActivityId == null)
			{
				return;
			}

			try
			{
				// The busy cursor is set before the lookup and reset in the finally block, so it
				// returns to normal even when the query or the navigation throws.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ActivityActionNodeViewModel));
				var inputViewModel = ViewModelService.QueryViewModel<ActivityViewModel>(contextViewModel.ActivityElement.CalledModelActivityId);
				// The called activity's own EntityId is the navigation target, and only the node
				// is refreshed afterwards.
				GotoDefinitionService.GotoDefinition(inputViewModel, inputViewModel.EntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(ActivityActionNodeViewModel contextViewModel)
		{
			// The input view model is built from the called activity id, not from the node itself.
			yield return GotoDefinitionService.GetInputViewModel(contextViewModel.ActivityElement.CalledModelActivityId);
		}

		public override ViewModel Execute(ActivityActionNodeViewModel contextViewModel, bool executeAsync)
		{
			// Without a called activity there is nothing to navigate to, so a localized message
			// naming the element is raised as an exception.
			if (contextViewModel.ActivityElement.CalledModelActivityId == null)
			{
				throw new Exception(LocalizationService.BuildMessage("ActivityActionNodeViewShowCalledActivityCommand_NoCalledActivity", contextViewModel.ActivityElement.Name));
			}

			var result = base.Execute(contextViewModel, executeAsync);
			// The browser context is set up from the base result only after the base execution has
			// returned it.
			GotoDefinitionService.SetupContextBrowser(result, contextViewModel.ActivityElement.CalledModelActivityId);

			return result;
		}

		public override bool IsVisible(ActivityActionNodeViewModel contextViewModel)
		{
			// Hides the command unless the element exists and references a called activity.
			return contextViewModel.ActivityElement?.CalledModelActivityId != null;
		}
	}
}

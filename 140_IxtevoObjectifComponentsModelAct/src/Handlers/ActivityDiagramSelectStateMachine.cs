/*
 * Extends selection handling in two ways. Double-clicking an activity diagram view model runs that
 * view model's open command. Left-clicking a simple activity diagram view model opens its window
 * model as a document. Both handlers report the event as handled whatever the clicked view model
 * is.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Handlers
{
	public class ActivityDiagramSelectStateMachine : SelectStateMachine
	{
		[SemanticEventHandlerAttribute(new SemanticEvents[]
		{
			SemanticEvents.PreviewMouseDoubleClick
		})]
		public override HandlerResponse PreviewDoubleClick(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
		{
			var namedParams = semanticEventParams as SelectStateMachine.PreviewDoubleClickEventParams;
			if (namedParams.ViewModel is ActivityDiagramViewModel)
			{
				// The command is matched by its runtime class name, so renaming that command class
				// makes this lookup return null and raises the exception below.
				var command = (namedParams.ViewModel as ActivityDiagramViewModel).GenericCommands.FirstOrDefault((IViewModelCommand cmd) => cmd.GetType().Name == "ActivityDiagramCommandsOpenCommand");
				if (command != null)
				{
					command.Execute(namedParams.ViewModel as ActivityDiagramViewModel, namedParams.ContainerViewModel);
				}
				else
				{
					throw new System.ApplicationException("Das ViewModel ActivityDiagramViewModel enthält kein Command ActivityDiagramCommandsOpenCommand.");
				}
			}

			return HandlerResponse.Handled;
		}

		[SemanticEventHandlerAttribute(new SemanticEvents[]
		{
			SemanticEvents.PreviewMouseLeftButtonDown
		})]
		public override HandlerResponse PreviewLeftButtonDown(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
		{
			var namedParams = semanticEventParams as SelectStateMachine.PreviewLeftButtonDownEventParams;
			if (namedParams.ViewModel is ActivityDiagramSimpleViewModel)
			{
				ActivityDiagramWindowModel diagramModel = ViewModelService.QueryViewModel<ActivityDiagramWindowModel>(namedParams.ViewModel, QueryBehaviour.PreferCache);

				// The pane is opened through an asynchronous dispatch, so it runs after this mouse
				// handler has returned rather than inside it.
				ViewModelService.ViewService.AsyncDispatch(new System.Action(() => {
					WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel);
				}));
			}

			return HandlerResponse.Handled;
		}
	}
}

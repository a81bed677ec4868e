namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
	using System;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaViewModel.Handler;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

	/// <summary>
	/// Die Zustandsmaschine für die Auswahl im Requirements Diagramm.
	/// </summary>
	public class RequirementsDiagramSelectStateMachine : SelectStateMachine
	{
		#region Methods (2) 

		/// <summary>
		/// Diese Methode reagiert auf das PreviewDoubleClick Event beim Select StateMachine.
		/// </summary>
		/// <param name="semanticEventParams">Die Event Parameter.</param>
		/// <returns>True, falls keine weitere Verarbeitung erfolgen soll.</returns>
		[SemanticEventHandler(SemanticEvents.PreviewMouseDoubleClick)]
		public override HandlerResponse PreviewDoubleClick(BaseSemanticEventParams semanticEventParams)
		{
			ViewModel selectedModel = semanticEventParams.ViewModel;

			// This cast is only dereferenced inside the diagram branch, where double-click events
			// are expected to carry PreviewDoubleClickEventParams.
			PreviewDoubleClickEventParams myMouseState = semanticEventParams as PreviewDoubleClickEventParams;

			if (selectedModel is RequirementsDiagramViewModel)
			{
				// The open command is found by its type name, so renaming the command class breaks
				// this lookup.
				var command = ((RequirementsDiagramViewModel)semanticEventParams.ViewModel).GenericCommands.FirstOrDefault(cmd => cmd.GetType().Name == "RequirementsDiagramCommandsOpenCommand");
				if (command != null)
				{
					command.Execute(semanticEventParams.ViewModel as RequirementsDiagramViewModel, myMouseState.ContainerViewModel);
				}
				else
				{
					// A diagram view model without the open command counts as a configuration
					// error and throws rather than ignoring the double-click.
					throw new ApplicationException("Das ViewModel RequirementsDiagramViewModel enthält kein Command RequirementsDiagramCommandsOpenCommand.");
				}
			}

			// Handled is returned for every view model, including those that are not diagrams, so
			// no further handler sees the double-click.
			return HandlerResponse.Handled;
		}

		/// <summary>
		/// Öffnet bei einem Klick auf ein einfaches Requirements Diagramm das zugehörige Diagramm im Dokumentbereich.
		/// </summary>
		/// <param name="semanticEventParams">Die Event Parameter.</param>
		/// <returns>Die Antwort des Handlers.</returns>
		[SemanticEventHandler(RiaFramework.RiaViewModel.Handler.SemanticEvents.PreviewMouseLeftButtonDown)]
		public override HandlerResponse PreviewLeftButtonDown(BaseSemanticEventParams semanticEventParams)
		{
			var mouseState = semanticEventParams as PreviewLeftButtonDownEventParams;
			if (mouseState.ViewModel is RequirementsDiagramSimpleViewModel)
			{
				// The window model is resolved now, while the event's view model is current, and
				// is only captured for the later call.
				var diagramModel = mouseState.ViewModel.QueryViewModel<RequirementsDiagramWindowModel>();
				// Opening the document is dispatched asynchronously so the pane change happens
				// after the mouse-down handling has finished.
				ViewModelService.ViewService.AsyncDispatch(new Action(() =>
				{
					WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel);
				}));
			}

			return HandlerResponse.Handled;
		}
		#endregion Methods 
	}
}

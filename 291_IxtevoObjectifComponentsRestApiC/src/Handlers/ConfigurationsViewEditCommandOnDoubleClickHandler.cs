/*
 * Handles a double click on a configuration row by running the matching edit command for a REST
 * API configuration or a Git configuration.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Handlers
{
	public class ConfigurationsViewEditCommandOnDoubleClickHandler : ExtendableSelectStateMachine
    {
        [SemanticEventHandler(SemanticEvents.MouseDoubleClick)]
        public override HandlerResponse DoubleClick(BaseSemanticEventParams semanticEventParams)
        {
			var args = semanticEventParams as PreviewDoubleClickEventParams;
			// Any other event parameter type is left unhandled for other handlers.
			if (args == null) return HandlerResponse.Unhandled;

			RestApiConfigurationViewModel configurationViewModel = args.SenderViewModel as RestApiConfigurationViewModel;

			// The sender is tried as a REST API configuration first and then as a Git
			// configuration; any other sender is unhandled.
			if (configurationViewModel == null)
            {
				GitConfigurationViewModel gitConfigurationViewModel = args.SenderViewModel as GitConfigurationViewModel;
				if (gitConfigurationViewModel == null)
				{
					return HandlerResponse.Unhandled;
				}

				GitSettingsViewEditCommand gitSettingsViewEditCommand = new GitSettingsViewEditCommand();
				// If the edit command cannot run, the click is reported as unhandled rather than
				// consumed.
				if (!gitSettingsViewEditCommand.CanExecute(gitConfigurationViewModel))
				{
					return HandlerResponse.Unhandled;
				}

				// Executed with no view, so the command receives only the view model.
				gitSettingsViewEditCommand.Execute(gitConfigurationViewModel, null);
				return HandlerResponse.Handled;
			}

			RestApiConfigurationViewEditCommand restApiConfigurationViewEditCommand = new RestApiConfigurationViewEditCommand();
			if (!restApiConfigurationViewEditCommand.CanExecute(configurationViewModel))
			{
				return HandlerResponse.Unhandled;
			}
			restApiConfigurationViewEditCommand.Execute(configurationViewModel, null);
			return HandlerResponse.Handled;
        }
    }
}

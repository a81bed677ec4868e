/*
 * Creates a new REST API configuration from the configurations pane. A fresh configuration dialog
 * model is initialised under the pane and shown.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
	[CommandPosition(200)]
	public class RestApiConfigurationsPaneCreateRestApiConfigurationCommand : CreateViewWithDialogCmd<RestApiConfigurationsPaneModel, RestApiConfigurationDialogModel, RestApiConfigurationViewModel>
	{
		/// <summary>
		/// Passes "RestApiConfigurations" to the base command.
		/// </summary>
		public RestApiConfigurationsPaneCreateRestApiConfigurationCommand()
            : base("RestApiConfigurations")
        {
        }

        protected override bool GetExecuteAsync(RestApiConfigurationsPaneModel contextViewModel, RestApiConfigurationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(RestApiConfigurationsPaneModel contextViewModel, object contextView)
	    {
	        // InitViewModel builds a new, unsaved dialog model with the pane as context, instead
	        // of querying an existing entity.
	        var dialogModel = ViewModelService.InitViewModel<RestApiConfigurationDialogModel>(contextViewModel, DialogModelQueryDepth, null);
            // This method does not handle the dialog result.
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
	    }
	}
}

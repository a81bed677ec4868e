/*
 * Opens a new Azure REST API configuration dialog from the configurations pane. The base class is
 * given "RestApiConfigurations" as the collection name. Execute only initialises the dialog model
 * under the pane, to DialogModelQueryDepth, and shows it. The insert into that collection is done
 * by the dialog's save command.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    
    [CommandPosition(300)]
    public class RestApiConfigurationsPaneCreateAzureRestApiConfigurationCommand : CreateViewWithDialogCmd<
        RestApiConfigurationsPaneModel, 
        AzureRestApiConfigurationDialogModel,
        RestApiConfigurationViewModel>
    {
        public RestApiConfigurationsPaneCreateAzureRestApiConfigurationCommand() : base("RestApiConfigurations")
        {
        }

        protected override bool GetExecuteAsync(RestApiConfigurationsPaneModel contextViewModel, AzureRestApiConfigurationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(RestApiConfigurationsPaneModel contextViewModel, object contextView)
        {
            AzureRestApiConfigurationDialogModel viewModel = ViewModelService.InitViewModel<AzureRestApiConfigurationDialogModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(viewModel, contextView);

        }
    }
}

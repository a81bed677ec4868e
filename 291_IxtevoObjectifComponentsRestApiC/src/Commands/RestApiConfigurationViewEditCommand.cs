/*
 * Opens the edit dialog for a REST API configuration. The kind of dialog depends on whether the
 * configuration's Application is Azure DevOps. In both cases the dialog is made read-only when the
 * model reports no write access.
 */
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
	[CommandPosition(1000)]
	public class RestApiConfigurationViewEditCommand : UpdateViewWithDialogCmd<RestApiConfigurationViewModel, RestApiConfigurationDialogModel>
	{
		protected override bool GetExecuteAsync(RestApiConfigurationViewModel contextViewModel, RestApiConfigurationDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

		public override void Execute(RestApiConfigurationViewModel contextViewModel, object contextView)
		{
			// Azure DevOps configurations get their own dialog model type, queried by the
			// configuration's entity id.
			if (RestApiApplicationConstants.IsAzureDevOpsConfiguration(contextViewModel.Application))
			{
				var model = QueryAzureRestApiConfigurationDialog(contextViewModel);
				if (!model.HasWriteAccessKind)
				{
					model.IsReadOnly = true;
				}
				// Only the Azure dialog model is removed from the view model factory when the
				// dialog returns.
				ViewModelService.ViewService.ShowDialog(model, contextView, null, result =>
				{
					ViewModelFactory.RemoveViewModelInstanceFromFactory(model);
				});
			}
			else
			{
			    // Non-Azure configurations use the base class's QueryDialog and get no removal
			    // callback.
			    var model = QueryDialog(contextViewModel);
				if (!model.HasWriteAccessKind)
				{
					model.IsReadOnly = true;
				}
				ViewModelService.ViewService.ShowDialog(model, contextView);
			}
		}

		private AzureRestApiConfigurationDialogModel QueryAzureRestApiConfigurationDialog(RestApiConfigurationViewModel contextViewModel)
		{
			// Uses the same input entity id, query depth and filters as the base dialog query, but
			// for the Azure model type.
			return ViewModelService.QueryViewModel<AzureRestApiConfigurationDialogModel>(GetInputEntityId(contextViewModel), DialogModelQueryDepth, GetFilters());
        }
	}
}

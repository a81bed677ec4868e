/*
 * Opens the synchronization dialog for a single REST API configuration. The configuration's
 * Application selects either the Azure DevOps service and operation or the Jira ones. CanExecute
 * checks that platform's export and import rights. IsVisible shows the command only under a
 * configurations pane that is not read-only.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
	[CommandPosition(1100)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class RestApiConfigurationViewSynchronizeRestApiConfigurationCommand : ProceedToNextViewCmd<RestApiConfigurationViewModel, RestApiSynchronizationDialogModel>
	{
		private const string ModelServiceId = @"Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraService";
		private const string OperationId = @"GetRestApiSynchronizationDialog";
		/// <summary>
		/// Service and operation used when the Application is an Azure DevOps configuration.
		/// </summary>
		private const string AzureDevOpsModelServiceId = @"Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOpsService";
		private const string AzureDevOpsOperationId = @"GetAzureDevOpsSynchronizationDialog";
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE_EXPORT_IMPORT = ExportImportRights.AzureExport | ExportImportRights.AzureImport;
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_EXPORT_IMPORT = ExportImportRights.JiraExport | ExportImportRights.JiraImport;

		public override void Execute(RestApiConfigurationViewModel contextViewModel, object contextView)
		{
			ViewModel viewModelToShow;
			if (RestApiApplicationConstants.IsAzureDevOpsConfiguration(contextViewModel.Application))
			{
				viewModelToShow = ViewModelService.ExecuteOperation(AzureDevOpsModelServiceId,
					AzureDevOpsOperationId,
					contextViewModel,
					new List<ViewModel>());
			}
			else
			{
				viewModelToShow = ViewModelService.ExecuteOperation(ModelServiceId,
					OperationId,
					contextViewModel,
					new List<ViewModel>());
			}

			// When the service returns no model, nothing is shown.
			if (viewModelToShow == null) { return; }

			// The model is always marked dirty before it is displayed.
			viewModelToShow.IsDirty = true;
			ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView, null, result =>
			{
				// The result callback removes the shown model from the view model factory, so the
				// instance does not outlive the dialog.
				ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
			});
		}

		public override bool IsVisible(RestApiConfigurationViewModel contextViewModel)
		{
		    // A parent of any other type, or no parent, hides the command.
		    if (!(contextViewModel.ParentViewModel is RestApiConfigurationsPaneModel parent))
		    {
		        return false;
		    }

		    return !parent.IsReadOnly;
		}

		public override bool CanExecute(RestApiConfigurationViewModel contextViewModel)
		{
			// A null context is rejected before its Application is read.
			if (contextViewModel == null) { return false; }
			if (RestApiApplicationConstants.IsAzureDevOpsConfiguration(contextViewModel.Application))
			{
				return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_AZURE_EXPORT_IMPORT);
			}
			else
			{
				return ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA_EXPORT_IMPORT);
			}
		}
	}
}

/*
 * Opens the REST API synchronization dialog from the project menu. QueryViewModelToProceed asks
 * the Jira service's "GetRestApiSynchronizationDialog" operation for the dialog model, and
 * ShowView displays it. The command is enabled only when there is a context view model and the
 * export/import rights check passes.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
	[CommandPosition(200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	[CommandContext(@"Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectMenuViewModel")]
	public class ProjectMenuCommandsOpenRestApiSynchronizationCommand : ProceedToNextViewCmd<ViewModel, AzureRestApiSynchronizationDialogModel>
	{
		private const string ModelServiceId = @"Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraService";
		private const string OperationId = @"GetRestApiSynchronizationDialog";
		/// <summary>
		/// Jira export and import flags OR-ed into one value, which is passed as a whole to the
		/// rights check in CanExecute.
		/// </summary>
		private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA = ExportImportRights.JiraExport | ExportImportRights.JiraImport;

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override AzureRestApiSynchronizationDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			// No input view models are passed. The "as" cast gives null if the operation returns a
			// model of any other type.
			return ViewModelService.ExecuteOperation(ModelServiceId,
				 OperationId,
				 contextViewModel,
				 new List<ViewModel>()) as AzureRestApiSynchronizationDialogModel;
		}

		protected override void ShowView(AzureRestApiSynchronizationDialogModel viewModelToShow)
		{
			// The result callback removes the dialog model from the view model factory, so the
			// instance is not kept once the dialog returns.
			ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
			{
				ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
			});
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// The null check comes first, so the rights service is never consulted for a missing
			// context.
			return contextViewModel != null && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_JIRA);
		}
	}
}

/*
 * Adds sources to an existing TestSetExecution artifact through a dialog. QueryDialog fetches the
 * dialog model from the test set execution service and runs SetupDialog on it; if setup throws,
 * the dialog is disposed and the exception rethrown. On confirmation, AddTestSetExecutionSources
 * receives the base inputs plus the dialog's sources view, and the context view model is
 * refreshed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact", "TestSetExecution")]
	[CommandRequiredAccessRight(AccessKind.Create)]
	[CommandPosition(100)]
	public class TestSetExecutionCommandsAddSourcesCommand : GenericExecuteWithDialogCmd<AddTestSetExecutionSourcesDialogModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestSetExecutionService";
		protected override string OperationId => "AddTestSetExecutionSources";
		string QueryDialogOperationId => "QueryTestSetExecutionSourcesDialog";

		protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, AddTestSetExecutionSourcesDialogModel inputViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}
		
		public override AddTestSetExecutionSourcesDialogModel QueryDialog(ViewModel contextViewModel)
		{
			// The as-cast yields null if the service returns another type, and SetupDialog then
			// receives null.
			var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, QueryDialogOperationId, contextViewModel, DevianceContextEntityId) as AddTestSetExecutionSourcesDialogModel;
			try
			{
				SetupDialog(contextViewModel, dialogModel);
				return dialogModel;
			}
			catch
			{
				OnDisposeDialog(dialogModel);
				throw;
			}
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel, AddTestSetExecutionSourcesDialogModel dialogModel)
		{
			// The sources view is appended after the base inputs, so it is always the last input.
			List<ViewModel> inputViewModels = new List<ViewModel>(base.GetInputViewModels(contextViewModel, dialogModel));
			inputViewModels.Add(dialogModel.SourcesView);
			return inputViewModels;
		}
	}
}

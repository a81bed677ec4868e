/*
 * Provides the FileProduct command that opens the PowerPoint generation settings dialog, and
 * offers it only when the context is a PowerPoint file. QueryDialog loads the dialog model by
 * running QueryPowerPointGenerationDialog on the documentation service for the context entity.
 * UpdateDialogModel sends the edited model back through SavePowerPointGenerationDialog.
 * CanExecute, IsVisible and Execute all apply the same PowerPoint-file check, so the command is
 * hidden for other files and still refuses with an error if it is invoked anyway.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
	[CommandPosition(300)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
	[CommandRequiredAccessRight(AccessKind.ChangeState)]
	public class FileProductCommandsConfigurePowerPointGenerationCommand
		: GenericUpdateViewWithDialogCmd<PowerPointGenerationDialogModel>
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel, PowerPointGenerationDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The check is repeated here so that a call bypassing CanExecute writes a localized
			// error to the output and returns before base.Execute, and no dialog is queried or
			// shown.
			if (!FileProductCommandService
				    .ContextIsPowerPointFile(contextViewModel))
			{
				var notSupported =
					LocalizationService.BuildMessage("Documentation_Exceptions_OnlySupportedForPowerPointFiles");
				OutputProvider.Instance.AddMessage(MessageType.Error, notSupported);
				return;
			}

			base.Execute(contextViewModel, contextView);
		}

		public override PowerPointGenerationDialogModel QueryDialog(ViewModel contextViewModel)
		{
			var serviceName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService";
			var operationName = "QueryPowerPointGenerationDialog";
			// The result is cast with as, so an operation result of any other type yields null
			// rather than an exception.
			return ViewModelService.ExecuteOperation(serviceName, operationName, contextViewModel,
			                                         DevianceContextEntityId,
			                                         Enumerable.Empty<ViewModel>(),
			                                         Enumerable.Empty<ViewModel>(), false) as
				PowerPointGenerationDialogModel;
		}

		public override void UpdateDialogModel(ViewModel contextViewModel, PowerPointGenerationDialogModel dialogModel,
		                                       bool executeAsync)
		{
			var serviceName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService";
			var operationName = "SavePowerPointGenerationDialog";
			// The operation's return value is ignored, and the edited dialog model is the only
			// input sent.
			ViewModelService.ExecuteOperation(serviceName, operationName, contextViewModel, dialogModel,
			                                  Enumerable.Empty<ViewModel>(), false);
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// A null context is rejected before either the base rights check or the PowerPoint
			// lookup sees it.
			if (contextViewModel == null)
			{
				return false;
			}

			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}

			return FileProductCommandService.ContextIsPowerPointFile(contextViewModel);
		}

		public override bool IsVisible(ViewModel contextViewModel)
		{
			// Visibility mirrors CanExecute, so the command is hidden rather than merely disabled
			// for non-PowerPoint files.
			return CanExecute(contextViewModel);
		}
	}
}

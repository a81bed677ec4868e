/*
 * Imports a region's holidays from the import dialog in the background. BeginExecute sets
 * IsWorking and runs Execute on a task; Execute closes the dialog, calls the import service
 * operation and turns the result into a completion message. Messages go to the output pane when
 * the workspace is visible and to a message box otherwise. IsWorking is cleared both by Execute's
 * finally block and by the task continuation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ImportRegionHolidaysDialogImportHolidaysCommand : ExecuteCmd<ImportRegionHolidaysDialogModel>, IAsyncViewModelCommand
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.ImportHolidaysService";
		protected override string OperationId => "ImportHolidays";

		protected override List<ViewModel> GetViewModelsToRefresh(ImportRegionHolidaysDialogModel contextViewModel)
		{
			return new List<ViewModel> {contextViewModel};
		}

		protected override bool GetExecuteAsync(ImportRegionHolidaysDialogModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ImportRegionHolidaysDialogModel contextViewModel, object contextView)
		{
			//Close dialog before the import is started.
			ViewModelService.ViewService.CloseView(contextView);
			try
			{
				// The selected region and the dialog model are passed to the operation. A result
				// that is not a ResultViewModel ends the command silently.
				var resultViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
					contextViewModel.SelectedGeographicalRegion, contextViewModel) as ResultViewModel;
				if(resultViewModel == null)
				{
					return;
				}

				OutputMessageCalculationIsCompleted(resultViewModel, contextView);
			}
			catch(MultiUserException)
			{
				// Only MultiUserException is handled here. Any other exception leaves Execute and
				// faults the task started in BeginExecute.
				var assignHolidayToUserHasBeenCancelled = LocalizationService.Localize("ImportRegionHolidaysDialog_ErrorMessage_MultiUserException");
				if(ApplicationService.WorkspaceIsVisible)
				{
					OutputProvider.Instance.AddMessage(MessageType.Error, assignHolidayToUserHasBeenCancelled);
				}
				else
				{
					ViewModelService.ViewService.ShowErrorMessageBox(assignHolidayToUserHasBeenCancelled, LocalizationService.Localize("ImportRegionHolidaysDialog_MultiUserException_ErrorCaption"),
						contextView);
				}
			}
			finally
			{
				IsWorking = false;
			}
		}

		private void OutputMessageCalculationIsCompleted(ResultViewModel resultViewModel, object contextView)
		{
			string usersInfo;
			string projectsInfo;
			// StringListResult must hold at least two entries. Index 0 goes with the user wording
			// and index 1 with the project wording, and each is compared with "1" to pick singular
			// or plural text.
			if(resultViewModel.StringListResult[0] == "1")
			{
				usersInfo = LocalizationService.Localize("ImportRegionHolidaysDialog_OneUser_Info");
			}
			else
			{
				usersInfo = LocalizationService.Localize("ImportRegionHolidaysDialog_Users_Info");
			}

			if(resultViewModel.StringListResult[1] == "1")
			{
				projectsInfo = LocalizationService.Localize("ImportRegionHolidaysDialog_OneProject_Info");
			}
			else
			{
				projectsInfo = LocalizationService.Localize("ImportRegionHolidaysDialog_Projects_Info");
			}

			// For example, a result of "1" and "4" formats "1", the one-user text, "4" and the
			// projects text into the end-of-calculation template.
			var endOfCalculationStr = string.Format(LocalizationService.Localize("ImportRegionHolidaysDialog_EndOfCalculation_Info"), resultViewModel.StringListResult[0], usersInfo, resultViewModel.StringListResult[1], projectsInfo);

			if(ApplicationService.WorkspaceIsVisible)
			{
				OutputProvider.Instance.AddMessage(MessageType.Info, endOfCalculationStr);
			}
			else
			{
				ViewModelService.ViewService.ShowMessageBox(endOfCalculationStr, LocalizationService.Localize("ImportRegionHolidaysDialog_EndOfCalculation_InfoCaption"), contextView);
			}
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			var task = Task.Factory.StartNew(() =>
			{
				Execute((ImportRegionHolidaysDialogModel) contextViewModel, contextView);
			});
			task.ContinueWith(a =>
			{
				// Each inner exception of a faulted task is reported separately before IsWorking
				// is cleared.
				if(task.IsFaulted && task.Exception != null)
				{
					foreach(var innerException in task.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(innerException);
					}
				}

				IsWorking = false;
			});
		}
	}
}

/*
 * Runs the BLUE product import as a server operation inside a read-write conversation and turns
 * its outcome into status flags and a localized message on the dialog model. BeginExecute starts
 * Execute on a background task; once that task ends, UpdateImportStatus builds ImportStatus from
 * the flags Execute left behind. Execute starts the operation and polls the conversation state
 * until it leaves EXECUTING. It then commits on CLOSED and rolls back otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewModels.Commands
{
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class BlueProductImportDialogImportBlueProductsCommand : ExecuteCmd<BlueProductImportDialogModel>, IAsyncViewModelCommand
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(BlueProductImportDialogImportBlueProductsCommand));

		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.BlueProductImportService"; }
		}

		protected override string OperationId
		{
			get { return "ImportBlueProduct"; }
		}

		protected override List<ViewModel> GetViewModelsToRefresh(BlueProductImportDialogModel contextViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}

		protected override bool GetExecuteAsync(BlueProductImportDialogModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(BlueProductImportDialogModel contextViewModel, object contextView)
		{
			ConversationData importConversation = null;
			try
			{
				// If no conversation can be opened, the failure is marked and rethrown before the
				// try/finally below runs, so the other status flags keep whatever values they had.
				importConversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
			}
			catch (Exception e)
			{
				_logger.Error(e.Message, e);
				contextViewModel.ImportFailed = true;
				throw;
			}

			bool stepImportFailed = false;
			bool stepImportHasWarning = false;
			try
			{
				contextViewModel.ResetImportStatus();
				contextViewModel.IsImportInProgress = true;
				_logger.Info("Start BeginExecuteOperation");
				ViewModelService.BeginExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, importConversation);
				Exception exception = null;
				RiaConversationState state = RiaConversationState.EXECUTING;
				while (state == RiaConversationState.EXECUTING)
				{
					// The state is polled once a minute, so even a quick import takes at least 60
					// seconds to be seen as finished; the exception out-parameter from the last
					// poll is used below.
					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(60));
					state = ViewModelService.GetState(importConversation, out exception);
				}

				_logger.InfoFormat("RiaConversationState was no longer EXECUTING. Current State is {0}", state);
				if (state == RiaConversationState.CLOSED)
				{
					try
					{
						_logger.InfoFormat("Reading in-Step BLUE import status.");
						// The import info is read inside the same conversation before it is
						// committed; any failure here only logs a warning and does not stop the
						// commit.
						ImportStatusViewModel inStepImportstatusViewModels = ViewModelService.ExecuteOperation(
							 ModelServiceId,
							 "GetImportInfo",
							 contextViewModel,
							 contextViewModel,
							 new List<ViewModel>(),
							 false,
							 importConversation) as ImportStatusViewModel;
						if (inStepImportstatusViewModels != null && inStepImportstatusViewModels.HasWarnings)
						{
							stepImportHasWarning = true;
						}

						_logger.InfoFormat("in-Step BLUE import status was read.");
					}
					catch (Exception exp)
					{
						_logger.Warn("Reading in-Step BLUE import status failed", exp);
					}

					_logger.InfoFormat("Commiting Conversation.");
					ViewModelService.CommitConversation(importConversation);
					_logger.InfoFormat("Conversation was commited.");
				}
				else
				{
					// A reported server exception is thrown into the outer catch, which rolls
					// back, marks failure and rethrows it; without one, a non-CLOSED end state is
					// rolled back here and counted as a failure without throwing.
					if (exception != null)
					{
						_logger.Error(exception.Message, exception);
						throw exception;
					}
					_logger.Warn("Try to Rollback Conversation");
					ViewModelService.Rollback(importConversation);
					stepImportFailed = true;
				}
			}
			catch (Exception e)
			{
				_logger.Warn("Try to Rollback Conversation", e);
				ViewModelService.RollbackConversation(importConversation);
				stepImportFailed = true;
				throw;
			}
			finally
			{
				contextViewModel.ImportFailed = stepImportFailed;
				// Success excludes warnings: a CLOSED import with warnings ends with ImportFailed
				// false, ImportSucceeded false and ImportHasWarnings true.
				contextViewModel.ImportSucceeded = !stepImportFailed && !stepImportHasWarning;
				contextViewModel.ImportHasWarnings = stepImportHasWarning;
				contextViewModel.IsImportInProgress = false;
				contextViewModel.SelectedProjectId = 0;
			}
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			// IsWorking stays true from here until the continuation clears it.
			Task beginExecute = Task.Factory.StartNew(() => Execute((BlueProductImportDialogModel)contextViewModel, contextView));
			// ContinueWith runs the continuation whether Execute finished normally or threw, so
			// the status text is built in both cases from the flags set in Execute.
			beginExecute.ContinueWith(x => UpdateImportStatus(contextViewModel, beginExecute));
		}

		private void UpdateImportStatus(ViewModel contextViewModel, Task beginExecute)
		{
			BlueProductImportDialogModel dialogModel = contextViewModel as BlueProductImportDialogModel;
			dialogModel.IsImportInProgress = false;
			// Flags are checked in the order failed, then warnings, otherwise success, so a failed
			// import shows only the failure text.
			if (dialogModel.ImportFailed)
			{
				dialogModel.ImportStatus = LocalizationService.Localize("BlueProductImportDialog_ImportFailed");
				dialogModel.ImportStatus += Environment.NewLine;
				dialogModel.ImportStatus += LocalizationService.Localize("BlueProductImportDialog_Import_LogInfo");
				dialogModel.ImportStatus += Environment.NewLine;
				dialogModel.ImportStatus += Environment.NewLine;
				dialogModel.ImportStatus += LocalizationService.Localize("BlueProductImportDialog_ImportFailedRestore");
			}
			else if (dialogModel.ImportHasWarnings)
			{
				dialogModel.ImportStatus = LocalizationService.Localize("BlueProductImportDialog_ImportFinished_Warning");
				dialogModel.ImportStatus += Environment.NewLine;
				dialogModel.ImportStatus += LocalizationService.Localize("BlueProductImportDialog_Import_LogInfo");
			}
			else
			{
				dialogModel.ImportStatus = LocalizationService.Localize("BlueProductImportDialog_ImportSucceeded");
			}

			IsWorking = false;
		}
	}
}

/*
 * Validates the Excel import settings on the dialog model, then runs the artefact import on a
 * BackgroundWorker inside a read-write conversation, and finally commits or rolls that
 * conversation back and writes a localized status onto the model. Execute rejects bad settings
 * with a message box, clears the previous error results, starts the conversation and hands
 * ExecuteDispatched to the worker. On the worker, ExecuteDispatched either starts the operation
 * and polls its state once per second, or calls it synchronously; either way it copies the error
 * information back onto the model. ExecuteDispatchedCompleted then chooses success, cancel or
 * fallback handling. The dialog model carries all shared state: its progress flags,
 * OperationStatus and error dialog.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Threading;

	[CommandPosition(1800)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ArtefactsFromExcelDialogImportArtefactsCommand : ExecuteCmd<ArtefactsFromExcelDialogModel>
	{
		protected override string ModelServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportService";
			}
		}

		protected override string OperationId
		{
			get
			{
				return "ImportArtefactsFromExcel";
			}
		}

		public override void Execute(ArtefactsFromExcelDialogModel contextViewModel, object contextView)
		{
			// A null model returns silently, with no message and no conversation opened.
			if (contextViewModel == null)
			{
				return;
			}

			// ---------- validate input ----------

			string errorMessage;
			// All validation problems are collected and shown together in one message box, and the
			// import is not started.
			if (!this.ValidateImportSettings(contextViewModel, out errorMessage))
			{
				ViewModelService.ViewService.ShowErrorMessageBox(
					errorMessage,
					Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager
						.Instance.Localize("ArtefactsFromExcelDialogModel_ValidationErrorCaption", true, false, false) as string, contextViewModel);
				return;
			}

			// ---------- import settings ok -> start excel import ----------

			contextViewModel.ArtefactsImportErrorDialog = null;
			contextViewModel.HasImportErrors = false;

			ConversationData conversation;
			// If StartConversation throws, no conversation was assigned, so null is passed to
			// HandleException and no rollback is attempted.
			try
			{
				// The conversation is opened read-write, so the worker takes the asynchronous
				// ReadWrite branch and the import can be committed afterwards.
				conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
				var bw = new BackgroundWorker { WorkerSupportsCancellation = true };
				// DoWork runs on a thread-pool thread, so ExecuteDispatched sets the model's flags
				// from that thread.
				bw.DoWork += (s, e) => this.ExecuteDispatched(contextViewModel, conversation, e);
				// RunWorkerCompleted is raised after DoWork ends, including when it throws, in
				// which case e.Error is set.
				bw.RunWorkerCompleted += (s, e) => ExecuteDispatchedCompleted(contextViewModel, conversation, e);
				bw.RunWorkerAsync();
			}
			catch (Exception ex)
			{
				HandleException(contextViewModel, null, ex);
			}
		}

		/// <summary>
		/// Returns true only when no messages were collected, because joining an empty list yields
		/// an empty string. For example, a missing owner plus a missing Name mapping gives a
		/// two-line message and false.
		/// </summary>
		private bool ValidateImportSettings(ArtefactsFromExcelDialogModel contextViewModel, out string errorMessage)
		{
			List<string> errorMessages = new List<string>();

			// check File id
			if (contextViewModel.SelectedOwnerId == null)
			{
				errorMessages.Add(Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager
					.Instance.Localize("ArtefactsFromExcelDialog_FileIdMissing", true, false, false) as string);
			}

			var mappingDialog = contextViewModel.MappingDialog;
			// The null check short-circuits, so HasPropertyMapping is never called without a
			// mapping dialog.
			var nameMappingExists = contextViewModel.MappingDialog != null
				&& this.HasPropertyMapping(mappingDialog.Master, "Name");
			if (!nameMappingExists)
			{
				errorMessages.Add(Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager
					.Instance.Localize("ArtefactsFromExcelDialogModel_ValidationError_MissingNamePropertyMapping", true, false, false) as string);
			}

			// An Identifier mapping is required only when both flags are true.
			if (contextViewModel.IdentifiedByIdentifier && contextViewModel.HasIdentifier)
			{
				var idMappingExists = contextViewModel.MappingDialog != null
					&& this.HasPropertyMapping(mappingDialog.Master, "Identifier");
				if (!idMappingExists)
				{
					errorMessages.Add(Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager
						.Instance.Localize("ArtefactsFromExcelDialogModel_ValidationError_MissingIdPropertyMapping", true, false, false) as string);
				}
			}

			errorMessage = string.Join(Environment.NewLine, errorMessages);

			return string.IsNullOrEmpty(errorMessage);
		}

		private bool HasPropertyMapping(ArtefactsExcelMappingViewModel mapping, string propertyName)
		{
			// Exact, case-sensitive match on the property name against every column view.
			return mapping.ArtefactPropertyToExcelColumnViews.Any(
				property => property.ArtefactPropertyName == propertyName);
		}

		private void ExecuteDispatched(
			ArtefactsFromExcelDialogModel excelDialogModel,
			ConversationData conversation,
			DoWorkEventArgs e)
		{
			try
			{
				// These flags are reset at the start of each run, so the outcome flags from a
				// previous run do not carry over.
				excelDialogModel.IsImportInProgress = true;
				excelDialogModel.OperationFailed = false;
				excelDialogModel.OperationSucceeded = false;
				excelDialogModel.OperationCanceled = false;
				// This repeats the CanExecute conditions. Setting OperationCanceled with no result
				// sends the completion handler to HandleCancel.
				if (excelDialogModel.MappingDialog == null || excelDialogModel.SelectedOwnerId == null)
				{
					excelDialogModel.OperationCanceled = true;
				}
				else
				{
					// The operation receives the dialog model itself plus a new settings model
					// carrying the artefact type name and the parent entity id.
					var inputViewModels = new List<ViewModel> { excelDialogModel };
					var excelImportSettings = new ArtefactImportSettingViewModel();
					excelImportSettings.InitNew(null);
					excelImportSettings.ArtefactName = excelDialogModel.ArtefactTypeFullName;
					excelImportSettings.ParentElementId = excelDialogModel.EntityId;
					inputViewModels.Add(excelImportSettings);

					if (conversation.ConversationMode == ConversationMode.ReadWrite)
					{
						// start excel import asynchronously (wait only if required)
						ViewModelService.BeginExecuteOperation(
							this.ModelServiceId, this.OperationId, excelDialogModel, inputViewModels, conversation);
						// The state starts as OPEN so the loop runs at least once. It sleeps a
						// second per round and stops on the first state other than OPEN, and the
						// exception returned through ex is not examined.
						var state = RiaConversationState.OPEN;
						while (state == RiaConversationState.OPEN)
						{
							Thread.Sleep(TimeSpan.FromSeconds(1d));
							Exception ex = null;
							state = ViewModelService.GetState(conversation, out ex);
						}
						// Import info is fetched only for CLOSED. Any other final state leaves
						// HasImportErrors false, as cleared in Execute.
						if (state == RiaConversationState.CLOSED)
						{
							// A second service operation returns a dialog model whose error flag
							// and error dialog are copied onto the caller's model.
							var model = ViewModelService.ExecuteOperation(
								"Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService",
								"GetImportInfo",
								excelDialogModel,
								Enumerable.Empty<ViewModel>(),
								Enumerable.Empty<ViewModel>(),
								false,
								conversation) as ArtefactsFromExcelDialogModel;
							if (model != null)
							{
								excelDialogModel.HasImportErrors = model.HasImportErrors;
								excelDialogModel.ArtefactsImportErrorDialog = model.ArtefactsImportErrorDialog;
							}
						}
					}
					else
					{
						// The synchronous path passes an empty filter list and uses the import
						// operation's own result for the error info.
						var model = ViewModelService.ExecuteOperation(
							this.ModelServiceId,
							this.OperationId,
							excelDialogModel,
							inputViewModels,
							Enumerable.Empty<RiaFramework.RiaFilter.Filter>(),
							Enumerable.Empty<ViewModel>(),
							false,
							conversation) as ArtefactsFromExcelDialogModel;
						if (model != null)
						{
							excelDialogModel.HasImportErrors = model.HasImportErrors;
							excelDialogModel.ArtefactsImportErrorDialog = model.ArtefactsImportErrorDialog;
						}
					}

				}
			}
			catch (Exception ex)
			{
				HandleException(excelDialogModel, conversation, ex);
				// Rethrowing sets e.Error, so ExecuteDispatchedCompleted skips its handling and
				// the conversation HandleException already rolled back is not touched again.
				throw;
			}
		}

		private static void ExecuteDispatchedCompleted(
			ArtefactsFromExcelDialogModel excelDialogModel,
			ConversationData conversation,
			RunWorkerCompletedEventArgs e)
		{
			// A cancelled or failed worker is ignored here, because failures were already reported
			// on the worker thread.
			if (!e.Cancelled && e.Error == null)
			{
				// analyse the request result
				try
				{
					// ExecuteDispatched never assigns e.Result, so only OperationCanceled decides
					// between success and cancel.
					if (e.Result == null && excelDialogModel.OperationCanceled != true)
					{
						// command succeeded
						HandleSucceeded(excelDialogModel, conversation);
					}
					else if (e.Result == null && excelDialogModel.OperationCanceled == true)
					{
						// command canceled, can occur when pre-execute fails or mapping is missing -> return without result and OperationCanceled = true
						HandleCancel(excelDialogModel, conversation);
					}
					else
					{
						// shoudn't happen, any operation cancel shouldn't return a result
						// command canceled
						excelDialogModel.OperationCanceled = true;
						// Fallback: marks the run canceled and rolls back, like HandleCancel but
						// without the reason lines.
						excelDialogModel.OperationStatus =
							LocalizationService.Localize("ArtefactsFromExcelDialog_OperationCanceled");
						excelDialogModel.IsImportInProgress = false;
						ViewModelService.RollbackConversation(conversation);
					}
				}
				catch (Exception ex)
				{
					HandleException(excelDialogModel, conversation, ex);
				}
			}
		}

		private static void HandleSucceeded(
			ArtefactsFromExcelDialogModel excelDialogModel,
			ConversationData conversation)
		{
			// The conversation is committed before the status is set. HasImportErrors comes from
			// the import info fetched on the worker and adds a second status line.
			ViewModelService.CommitConversation(conversation);
			excelDialogModel.OperationSucceeded = true;
			excelDialogModel.OperationStatus = LocalizationService.Localize("ArtefactsFromExcelDialog_OperationSucceeded");
			if (excelDialogModel.HasImportErrors)
			{
				excelDialogModel.OperationStatus = excelDialogModel.OperationStatus + Environment.NewLine
												 + LocalizationService.Localize("ArtefactsFromExcelDialog_ImportErrorsAvailable");
			}
			excelDialogModel.IsImportInProgress = false;
		}

		/// <summary>
		/// Status becomes the failed text, a newline, and then either the access-rights text or the
		/// localized exception message.
		/// </summary>
		private static void HandleException(
			ArtefactsFromExcelDialogModel excelDialogModel,
			ConversationData conversation,
			Exception ex)
		{
			// Null when the conversation was never started, as in Execute's catch.
			if (conversation != null)
			{
				ViewModelService.RollbackConversation(conversation);
			}
			excelDialogModel.OperationFailed = true;
			excelDialogModel.OperationStatus = LocalizationService.Localize("ArtefactsFromExcelDialog_OperationFailed");
			excelDialogModel.OperationStatus = excelDialogModel.OperationStatus + Environment.NewLine;
			if (ex is InsufficientAccessRightsException)
			{
				excelDialogModel.OperationStatus += LocalizationService.Localize("InsufficientAccessRightsException");
			}
			else
			{
				excelDialogModel.OperationStatus += Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
					.LocalizationManager.Instance.Localize(ex.Message, false, true, false);
			}
			excelDialogModel.IsImportInProgress = false;
		}

		/// <summary>
		/// Rolls back and appends one reason line for each missing precondition, so both reasons
		/// can appear together.
		/// </summary>
		private static void HandleCancel(
			ArtefactsFromExcelDialogModel excelDialogModel,
			ConversationData conversation)
		{
			ViewModelService.RollbackConversation(conversation);
			excelDialogModel.OperationFailed = false;
			excelDialogModel.OperationSucceeded = false;
			excelDialogModel.OperationCanceled = true;
			excelDialogModel.OperationStatus = LocalizationService.Localize("ArtefactsFromExcelDialog_OperationCanceled");
			if (excelDialogModel.MappingDialog == null)
			{
				excelDialogModel.OperationStatus += Environment.NewLine;
				excelDialogModel.OperationStatus += LocalizationService.Localize("ArtefactsFromExcelDialog_MappingMissing");
			}
			if (excelDialogModel.SelectedOwnerId == null)
			{
				excelDialogModel.OperationStatus += Environment.NewLine;
				excelDialogModel.OperationStatus += LocalizationService.Localize("ArtefactsFromExcelDialog_FileIdMissing");
			}
			excelDialogModel.IsImportInProgress = false;
		}

		// needed to deactivate command
		public override bool CanExecute(ArtefactsFromExcelDialogModel contextViewModel)
		{
			// Same two conditions as the worker's cancel check, so the command is enabled only
			// when the import would not be canceled for these reasons.
			return (contextViewModel.MappingDialog != null) && contextViewModel.SelectedOwnerId != null;
		}
	}
}

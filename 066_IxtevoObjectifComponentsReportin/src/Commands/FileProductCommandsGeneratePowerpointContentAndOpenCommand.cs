/*
 * Generates PowerPoint content for a FileProduct through the documentation service's
 * GeneratePowerpointContent operation and then opens the file. BeginExecute runs base.Execute on a
 * background task, keeps IsWorking true until that task ends, and moves any task exceptions into
 * ErrorProvider. The ViewModel-returning Execute checks that the context is a named PowerPoint
 * file, posts a generating message, runs the operation, and reports either completion or a
 * localized failure. Once those checks pass, opening the file is attempted whether or not
 * generation succeeded. Every path returns null, so outcomes reach the user only through
 * OutputProvider and ErrorProvider.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using AccessKind = Ixtevo.RiaFramework.RiaAccessScopes.AccessKind;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
	[CommandPosition(200)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
	[CommandRequiredAccessRight(AccessKind.ChangeState)]
	public class FileProductCommandsGeneratePowerpointContentAndOpenCommand
		: GenericExecuteCmd, IAsyncViewModelCommand
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			// IsWorking is set before the task starts and is cleared only in the continuation,
			// which runs whether the task succeeds or faults.
			this.IsWorking = true;
			// The lambda calls base.Execute, not this class's override, and runs on a separate
			// task.
			var executeTask = Task.Factory.StartNew(() => base.Execute(contextViewModel, contextView));
			executeTask.ContinueWith(a =>
			                         {
										 // Save exception to error list if we could not execute the command.
				                         if (executeTask.IsFaulted && executeTask.Exception != null)
				                         {
					                         // A fault arrives as an AggregateException, and each
					                         // inner exception is added as its own error.
					                         foreach (var occurredException in executeTask.Exception.InnerExceptions)
					                         {
						                         ErrorProvider.Instance.AddError(occurredException);
					                         }
				                         }

				                         this.IsWorking = false;
			                         });
		}

		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DocumentationService"; }
		}

		protected override string OperationId => "GeneratePowerpointContent";

		public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			// A non-PowerPoint context gets a localized error and returns before any generation or
			// opening.
			if (!FileProductCommandService
				    .ContextIsPowerPointFile(contextViewModel))
			{
				var notSupported =
					LocalizationService.BuildMessage("Documentation_Exceptions_OnlySupportedForPowerPointFiles");
				OutputProvider.Instance.AddMessage(MessageType.Error, notSupported);
				return null;
			}

			// A missing or blank name stops here with no message and without opening the file.
			var contextName = contextViewModel.TryGetName();
			if (string.IsNullOrWhiteSpace(contextName))
			{
				return null;
			}

			try
			{
				var preparedmessage =
					LocalizationService.BuildMessage("Documentation_Messages_GeneratingPresentation", contextName);
				OutputProvider.Instance.AddMessage(preparedmessage);
				// The base result is cast with as, so a result of another type reaches
				// ProcessOutputMessagesResult as null. When that call returns true, the generating
				// message is posted again, and the completion text below is appended to the last
				// message.
				if (OutputProviderService.ProcessOutputMessagesResult(base.Execute
					    (contextViewModel, executeAsync) as OutputMessagesViewModel))
				{
					OutputProvider.Instance.AddMessage(preparedmessage);
				}

				var successmessage =
					LocalizationService.BuildMessage(
						"Documentation_Messages_FinishedGenerateContent");
				OutputProvider.Instance.AddToLastMessage(successmessage);
			}
			catch (InsufficientAccessRightsException)
			{
				// Missing access rights get a localized reason as the detail, while any other
				// exception below uses its own message.
				var notPossible =
					LocalizationService.BuildMessage("Documentation_Exceptions_UnableToGeneratePresentation",
					                                 contextName);
				ErrorProvider.Instance.AddError(new GeneralError(notPossible,
				                                                 LocalizationManager.Instance
				                                                 .LocalizeString(
					                                                 "InsufficientAccessRightsException")));
			}
			catch (Exception ex)
			{
				var notPossible = LocalizationService
					.BuildMessage("Documentation_Exceptions_UnableToGeneratePresentation", contextName);
				ErrorProvider.Instance.AddError(new GeneralError(notPossible,
				                                                 ex.Message));
			}

			// A failure to open is reported with its own localized message, separate from the
			// generation errors above.
			try
			{
				// always open file, even if we could not generate content
				FileProductService.OpenFile(DevianceContextEntityId);
			}
			catch (Exception ex)
			{
				var cannotOpen = LocalizationService
					.BuildMessage("Documentation_Exceptions_UnableToOpenPresentation", contextName);
				ErrorProvider.Instance.AddError(new GeneralError(cannotOpen,
				                                                 ex.Message));
			}

			return null;
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			if (contextViewModel == null)
			{
				return false;
			}

			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}

			// Gating runs in order: null context, then the base rights check, then the
			// PowerPoint-file check. IsVisible reuses this result.
			return FileProductCommandService.ContextIsPowerPointFile(contextViewModel);
		}

		public override bool IsVisible(ViewModel contextViewModel)
		{
			return CanExecute(contextViewModel);
		}
	}
}

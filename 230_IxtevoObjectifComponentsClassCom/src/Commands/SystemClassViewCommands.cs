/*
 * Provides four commands for a system class shown in the PSM browser: reverse engineering, code
 * generation, synchronization and comparison. Each command names the same language-component
 * business service, and all four share an identical CanExecute check on the view-model parent
 * chain. Reverse engineering runs inside one read-write conversation. It regenerates code from the
 * repository, compares it with the file on disk, shows a diff and asks for confirmation. It then
 * parses the disk file and hands the tree back to the service, committing on success and rolling
 * back on every other path. Generate writes regenerated code to the source path, Compare diffs
 * regenerated code against it, and Synchronize's Execute does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using System.IO;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;




namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	/// <summary>
	/// Command SystemClassViewReverseEngineeringCommand.
	/// </summary>
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class SystemClassViewReverseEngineeringCommand : ExecuteCmd<SystemClassViewModel>
	{
		/// <summary>
		/// The business service the viewModel-command should call for execute/canExecute.
		/// </summary>
		protected override string ModelServiceId
		{
			// Service id passed to every ExecuteOperation call of this command; the other three
			// commands below return the same string.
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService"; }
		}

		/// <summary>
		/// The business operation the viewModel-command should call for execute from the modelservice.
		/// </summary>
		protected override string OperationId
		{
			// Used only for the final call that stores the rebuilt code file; the earlier calls
			// name their operations ("GetSourceFilePath", "GetFileMergeInfo") inline.
			get { return "SetCodeOrTextFileInfo"; }
		}

		#region Public Methods

		/// <summary>
		/// Executes the command on the business service.
		/// Ein Aufruf schließt immer die annotierte Geschäftslogikmethode dieses Kontext-Viewmodels ein.
		/// Sie kann ihrerseits detailliert bestimmen, unter welchen Voraussetzungen welche weiteren Modelladaptierungen erfolgen können.
		/// </summary>
		/// <param name="contextViewModel">The view model</param>
		/// <param name="contextView">UI-Element, von dem ausgehend die Form bestimmt wird, mit der benachrichtigende Dialoge erscheinen</param>
		public override void Execute(SystemClassViewModel contextViewModel, object contextView)
		{
			// Captured before anything else so the finally block can report the duration on every
			// path, including early returns and caught exceptions.
			DateTime startTimeStamp = DateTime.Now;
			// Stays true until the conversation has been committed or the catch block has rolled
			// it back, so an early return (user declines, files identical) makes the finally block
			// roll the conversation back.
			bool transactionNeedsRollback = true;
			// The same conversation is passed to all three service calls below, so they share one
			// read-write transaction.
			ConversationData transaction = ViewModelService.StartConversation(ConversationMode.ReadWrite);

            try
			{
				// Wait cursor is reset in the finally block regardless of outcome.
				ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

				bool executeAsync = GetExecuteAsync(contextViewModel);

				// The list is handed to the first two service calls and cleared before the final
				// one, which therefore receives it empty.
				List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

                // The direct cast throws InvalidCastException if the service returns another type;
                // like every exception in this try block, it ends in the catch below.
                SourceFileInfoViewModel sourceFileInfoModel = (SourceFileInfoViewModel)ViewModelService.ExecuteOperation(
					ModelServiceId,
					"GetSourceFilePath",
					contextViewModel,
					contextViewModel,
					viewModelsToRefresh,
					executeAsync,
					transaction);

                
				// This exception, like the others thrown here, is not rethrown: the catch logs a
				// rollback message and rolls back, so the caller sees only the output message.
				if (sourceFileInfoModel == null || string.IsNullOrEmpty(sourceFileInfoModel.Path))
				{
					throw new Exception(string.Format("No source file found for '{0}'.", contextViewModel.Name));
				}

				// The same language object is used both to generate code from the repository tree
				// and to parse the disk file later.
				ILanguage currentLanguage  = LC.GetLanguage( contextViewModel.AssignedLanguage);

                string sourceFilePath = sourceFileInfoModel.Path;

				if (!File.Exists(sourceFilePath))
				{
					throw new FileNotFoundException(string.Format("File '{0}' not found.", sourceFilePath));
				}
                // When the local file is reported unchanged, the user must confirm forcing the
                // reverse; declining returns, and the finally block rolls back and logs the
                // duration.
                if (CmdUtil.LocalFileHasChanged(sourceFilePath, true) == false)
                {
                    string confirmCaption = LocalizationService.Localize("SystemClassViewReverseEngineeringCommand_ConfirmCaption_ForceReverseEngineering");
                    string confirmQuestion = LocalizationService.Localize("SystemClassViewReverseEngineeringCommand_ConfirmQuestion_ForceReverseEngineering");
                    //
                    // Confirm whether to continue.
                    bool cont = ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, contextView);
                    if (cont == false)
                        return;
                }

                // Filled by GetFileMergeInfo; it is also the container whose management entries
                // are written when the generated and disk files match.
                FileInfoContainerViewModel CodeFileContainer = null;

				string codeText = null;

				// Stays -1 unless merge info supplies a code page for the temp file.
				int codePage = -1;

                // Describes the disk file to the service, with the repository timestamp read by
                // CmdUtil.IniReadRepositoryTimeStamp for that path.
                CodeFileInfoModel codeFile = new CodeFileInfoModel();
                codeFile.AbsolutePath = sourceFilePath;
                codeFile.RepositoryTimeStamp = CmdUtil.IniReadRepositoryTimeStamp(sourceFilePath);
                codeFile.InitNew(null);

				// The as-cast yields null for any other return type; codeText then stays null, and
				// the diff and confirmation step is skipped before re-parsing.
				CodeFileContainer = ViewModelService.ExecuteOperation(ModelServiceId, "GetFileMergeInfo", contextViewModel, codeFile, viewModelsToRefresh, executeAsync, transaction) as FileInfoContainerViewModel;

				 // Only the first entry of CodeFileInfos is used; an empty or missing list also
				 // leaves codeText null.
				 if ((CodeFileContainer != null) && (CodeFileContainer.CodeFileInfos != null) && (CodeFileContainer.CodeFileInfos.Count > 0))
				    {
                       CodeFileInfoModel mergeCodeFile = CodeFileContainer.CodeFileInfos[0];
                    
                       // Method bodies are scanned from the repository into the tree before the
                       // whole compilation unit is generated.
                       IList<object> syntaxTree = LCClient.ScanTreeFromRepositoryForBodies(mergeCodeFile.SyntaxTreeView.SyntaxTree, currentLanguage);

						if (!currentLanguage.Generate(
							LanguageElementType.COMPILATION_UNIT,
							syntaxTree,
							out codeText))
						{
							throw new Exception("Code could not be generated!");
						}

						// The temp file is written with the code page recorded for the merged
						// file.
						codePage = (int)mergeCodeFile.CodePage;
					}

				// Merge code
				// ----------

				// Check if the current code file content would be modified when it is reverse-engineered.

				if (codeText != null)
				{
					// Save code to file in temp folder
					// --------------------------------

					string tempFile = Path.GetTempFileName();

					// Remains false if writing or comparing throws, but an exception leaves
					// through the outer catch before cont is read.
					bool cont = false;

					try
					{
						bool localTempFileAlreadyExists = false;

						// Timestamp built from DateTime.MinValue ticks as UTC; together with the
						// false flag above, these values are passed for the temporary write.
						DateTime timeStamp = new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc);

						CmdUtil.WriteTextFileToFileSystem(tempFile, codeText, codePage, localTempFileAlreadyExists, timeStamp);

						// The generated text lives on only in the temp file from here.
						codeText = null;

						// Question whether to continue.
						// -----------------------------

						if (CmdUtil.CompareMD5Sum(sourceFilePath, tempFile))
						{
							// Sayonara
							// --------

							string message = LocalizationService.BuildMessage("ClassComponent_Messages_FilesMatchWontReverse", sourceFilePath);

							OutputProvider.Instance.AddMessage(message);

							// Identical files: only management entries are written, and returning
							// without a commit lets the outer finally roll the conversation back.
							CmdUtil.WriteManagementFileEntriesForReversedFiles(CodeFileContainer);

							return;
						}
						else
						{
							// Run diff tool to show changes.
							// ------------------------------

							CmdUtil.DiffFiles(sourceFilePath, tempFile, true);

							//
							// Confirm whether to continue.
							// ----------------------------

							string confirmCaption = LocalizationService.Localize("SystemClassViewReverseEngineeringCommand_ConfirmCaption_MergeSuccessfull");
							// Asked after the diff tool has shown the differences between the disk
							// file and the generated code.
							string confirmQuestion = LocalizationService.Localize("SystemClassViewReverseEngineeringCommand_ConfirmQuestion_MergeSuccessfull");
							cont = ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, contextView);
						}
					}
					finally
					{
						// Runs for a match, a confirmation, a decline or an exception, so the temp
						// file never outlives this block.
						if (File.Exists(tempFile))
						{
							File.Delete(tempFile);
						}
					}

					// Declining after the diff returns without commit, so the finally block rolls
					// back.
					if (!cont)
					{
						return;
					}
				}

				// Rebuild viewModels, #7746
				// -------------------------

				string targetFilePath = sourceFilePath;

				// targetFilePath equals sourceFilePath, so the text that is parsed is the file on
				// disk, not the generated text.
				string modifiedText = null;

				int modifiedCodePage = -1;

				// Also yields the disk file's code page, which is stored on the rebuilt code file.
				CmdUtil.ReadTextFileFromFileSystem(
					targetFilePath,
					out modifiedText,
					out modifiedCodePage);

				IList<object> syntaxTree2;

				// A parse failure throws into the catch, which rolls back.
				if (!currentLanguage.Parse(
					LanguageElementType.COMPILATION_UNIT,
					modifiedText,
					out syntaxTree2))
				{
					throw new Exception("Code could not be parsed.");
				}

				else
				{
					// Store the new code in file manager
                    FileInfoContainerViewModel codeFileInfoContainer;
                    string sourceFileName = Path.GetFileName(sourceFilePath);
                    CodeFileInfoModel modifiedCodeFile;


                    // Strips the extension by length: for "Order.cs" with Extension ".cs", 8 - 3 =
                    // 5 gives "Order". An extension longer than the file name makes Substring
                    // throw ArgumentOutOfRangeException, which is caught below.
                    string name = sourceFileName.Substring(0, sourceFileName.Length - sourceFileInfoModel.Extension.Length);
                    
                    // The compilation unit is named first, and then bodies are scanned from the
                    // disk text.
                    syntaxTree2 = LCClient.SetCompilationUnitName(syntaxTree2, currentLanguage,name);                    
                    syntaxTree2 = LCClient.ScanTreeFromDiskForBodies(syntaxTree2, currentLanguage);

                    
                    SyntaxTreeViewModel syntaxTreeViewModel = new SyntaxTreeViewModel();
                    syntaxTreeViewModel.InitNew(null);
                    // The cast requires the scanner to return a List<object>; any other IList
                    // throws InvalidCastException into the catch.
                    syntaxTreeViewModel.SyntaxTree = (List<object>)syntaxTree2;


                    viewModelsToRefresh.Clear();

                    

                    modifiedCodeFile = new CodeFileInfoModel();
                    modifiedCodeFile.InitNew(null);
                    modifiedCodeFile.SyntaxTreeView = syntaxTreeViewModel;
                    modifiedCodeFile.CodePage = modifiedCodePage;
                   
                    modifiedCodeFile.AbsolutePath = targetFilePath;

      
                    viewModelsToRefresh.Clear();

                    
                    // Final service call with OperationId, the rebuilt code file and an empty
                    // refresh list, in the same conversation.
                    codeFileInfoContainer = ViewModelService.ExecuteOperation(
                        ModelServiceId,
                        OperationId,
                        contextViewModel,
                        modifiedCodeFile,
                        viewModelsToRefresh,
                        executeAsync,
                        transaction) as FileInfoContainerViewModel;

                    // Commit happens before the management entries are written, and the flag is
                    // cleared only after both succeed; an exception from writing the entries still
                    // reaches the catch, which calls RollbackConversation.
                    ViewModelService.CommitConversation(transaction);

                    CmdUtil.WriteManagementFileEntriesForReversedFiles(codeFileInfoContainer);

                    transactionNeedsRollback = false;

					string message = LocalizationService.BuildMessage("ClassComponent_Messages_FilesReversed", sourceFilePath);

					OutputProvider.Instance.AddMessage(message);
				}

				return;
			}
			catch (Exception)
			{
				// Catches every exception from the try block without rethrowing, logs it, rolls
				// back, and clears the flag so the finally block does not roll back a second time.
				string message = LocalizationService.BuildMessage("ClassComponent_Messages_ExceptionOccuredTryingRollback");

				OutputProvider.Instance.AddMessage(message);

				ViewModelService.RollbackConversation(transaction);

				transactionNeedsRollback = false;
			}
			finally
			{
				if (transactionNeedsRollback)
				{
					ViewModelService.RollbackConversation(transaction);
				}

				// Reported for every outcome, measured from the timestamp taken at entry.
				TimeSpan duration = DateTime.Now - startTimeStamp;

				string message = LocalizationService.BuildMessage("ClassComponent_Messages_OperationDuration", duration.ToString());

				OutputProvider.Instance.AddMessage(message);

				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
       
		/// <summary>
		/// Enabled only if the base check passes, some ancestor's runtime type has the PSMViewModel
		/// full name, and the direct parent's runtime type is SystemPackageViewModel. The
		/// comparison uses exact FullName strings, so subclasses of those types do not match.
		/// </summary>
		public override bool CanExecute(SystemClassViewModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}
			bool found = false;
			// Starts at the direct parent; with a null parent the loop does not run, found stays
			// false, and && short-circuits before the parent is dereferenced.
			for (ViewModel con = contextViewModel.ParentViewModel; con != null; con = con.ParentViewModel)
			{
				if (con.GetType().FullName == "Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewModels.PSMViewModel")
				{
					found = true;
					break;
				}
			}
			// When found is true, at least one ancestor exists, so ParentViewModel is non-null
			// here.
			return found && contextViewModel.ParentViewModel.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";
		}

		#endregion
	}

    /// <summary>
	/// Command SystemClassViewGenerateCommand.
	/// </summary>
	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class SystemClassViewGenerateCommand : ExecuteCmd<SystemClassViewModel>
	{
		/// <summary>
		/// The business service the viewModel-command should call for execute/canExecute.
		/// </summary>
		protected override string ModelServiceId
		{
			// Same service as the reverse-engineering command.
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService"; }
		}

		/// <summary>
		/// The business operation the viewModel-command should call for execute from the modelservice.
		/// </summary>
		protected override string OperationId
		{
			// Fetches the code file info whose syntax tree is regenerated and written to disk.
			get { return "GetCodeOrTextFileInfo"; }
		}

		#region Public Methods

		/// <summary>
		/// Executes the command on the business service.
		/// Ein Aufruf schließt immer die annotierte Geschäftslogikmethode dieses Kontext-Viewmodels ein.
		/// Sie kann ihrerseits detailliert bestimmen, unter welchen Voraussetzungen welche weiteren Modelladaptierungen erfolgen können.
		/// </summary>
		/// <param name="contextViewModel">The view model</param>
		/// <param name="contextView">UI-Element, von dem ausgehend die Form bestimmt wird, mit der benachrichtigende Dialoge erscheinen</param>
		public override void Execute(SystemClassViewModel contextViewModel, object contextView)
		{
			bool executeAsync = GetExecuteAsync(contextViewModel);

			// Called with no refresh list and no conversation; a null or differently typed result
			// throws here or at the next line, and this method does not catch it.
			CodeFileInfoModel codeFile = (CodeFileInfoModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, null, executeAsync, null);

			IList<object> syntaxTree = codeFile.SyntaxTreeView.SyntaxTree;

			// The target path comes from the source file info attached to the syntax tree.
			string filePath = codeFile.SyntaxTreeView.SourceFileInfoView.Path;

			ILanguage currentLanguage = LC.GetLanguage(contextViewModel.AssignedLanguage);

			string codeText = null;

			syntaxTree = LCClient.ScanTreeFromRepositoryForBodies(syntaxTree, currentLanguage);

			if (!currentLanguage.Generate(
				LanguageElementType.COMPILATION_UNIT,
				syntaxTree,
				out codeText))
			{
				throw new Exception(string.Format("{0}: Code could not be generated!", contextViewModel.Name));
			}
			
			if(!File.Exists(filePath))
            {
                // Only the missing directory is created; the file itself is produced by the write
                // at the end.
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            
            }

			// Konfliktbehebung: lokale Datei 
			// wurde nach letztem Checkout modifiziert und Text hat sich geändert.

			if (CmdUtil.LocalFileHasChanged(filePath, false))
			{
				//
				// Question whether to continue.
				// -----------------------------

				string confirmCaption = LocalizationService.Localize("SystemClassViewGenerateCommand_ConfirmCaption_OverwriteLocalFile");
				string confirmQuestion = LocalizationService.Localize("SystemClassViewGenerateCommand_ConfirmQuestion_OverwriteLocalFile");
				// Asked with a null owner view rather than contextView; declining leaves the disk
				// file untouched.
				bool cont = ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, null);

				if (!cont)
				{
					// Sayonara
					// --------

					return;
				}
			}

			// Unlike the temporary writes, this passes true and the code file's repository
			// timestamp, and uses the code page from the service.
			CmdUtil.WriteTextFileToFileSystem(filePath, codeText,
				(int)codeFile.CodePage,
				true,
				codeFile.RepositoryTimeStamp
			);

		}

		/// <summary>
		/// Same enabling rule as the reverse-engineering command: a PSMViewModel ancestor and a
		/// SystemPackageViewModel direct parent.
		/// </summary>
		public override bool CanExecute(SystemClassViewModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}
			bool found = false;
			for (ViewModel con = contextViewModel.ParentViewModel; con != null; con = con.ParentViewModel)
			{
				if (con.GetType().FullName == "Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewModels.PSMViewModel")
				{
					found = true;
					break;
				}
			}
			return found && contextViewModel.ParentViewModel.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";
		}

		#endregion
	}

    /// <summary>
	/// Command SystemClassViewSynchronizeCommand.
	/// </summary>
	[CommandPosition(1100)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class SystemClassViewSynchronizeCommand : ExecuteCmd<SystemClassViewModel>
	{
		/// <summary>
		/// The business service the viewModel-command should call for execute/canExecute.
		/// </summary>
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService"; }
		}

		/// <summary>
		/// The business operation the viewModel-command should call for execute from the modelservice.
		/// </summary>
		protected override string OperationId
		{
			// Execute below is empty, so running this command changes nothing.
			get { return "SynchronizeSyntaxTree"; }
		}

		#region Public Methods

		/// <summary>
		/// Performs no action.
		/// </summary>
		/// <param name="contextViewModel">The view model</param>
		/// <param name="contextView">UI-Element, von dem ausgehend die Form bestimmt wird, mit der benachrichtigende Dialoge erscheinen</param>
		public override void Execute(SystemClassViewModel contextViewModel, object contextView)
		{
		}

		/// <summary>
		/// Same ancestor and parent-type check as the other commands in this group.
		/// </summary>
		public override bool CanExecute(SystemClassViewModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}
			bool found = false;
			for (ViewModel con = contextViewModel.ParentViewModel; con != null; con = con.ParentViewModel)
			{
				if (con.GetType().FullName == "Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewModels.PSMViewModel")
				{
					found = true;
					break;
				}
			}
			return found && contextViewModel.ParentViewModel.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";
		}

		#endregion
	}


    /// <summary>
	/// Command SystemClassViewCompareCommand.
	/// </summary>
	[CommandPosition(1200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class SystemClassViewCompareCommand : ExecuteCmd<SystemClassViewModel>
	{
		/// <summary>
		/// The business service the viewModel-command should call for execute/canExecute.
		/// </summary>
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService"; }
		}

		/// <summary>
		/// The business operation the viewModel-command should call for execute from the modelservice.
		/// </summary>
		protected override string OperationId
		{
			get { return "GetCodeOrTextFileInfo"; }
		}

		#region Public Methods

		/// <summary>
		/// Executes the command on the business service.
		/// Ein Aufruf schließt immer die annotierte Geschäftslogikmethode dieses Kontext-Viewmodels ein.
		/// Sie kann ihrerseits detailliert bestimmen, unter welchen Voraussetzungen welche weiteren Modelladaptierungen erfolgen können.
		/// </summary>
		/// <param name="contextViewModel">The view model</param>
		/// <param name="contextView">UI-Element, von dem ausgehend die Form bestimmt wird, mit der benachrichtigende Dialoge erscheinen</param>
		public override void Execute(SystemClassViewModel contextViewModel, object contextView)
		{
			bool executeAsync = GetExecuteAsync(contextViewModel);

			// Same retrieval as in the generate command: no conversation, and null or wrong-typed
			// results are not caught.
			CodeFileInfoModel codeFile = (CodeFileInfoModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, null, executeAsync, null);

			IList<object> syntaxTree = codeFile.SyntaxTreeView.SyntaxTree;

			string filePath = codeFile.SyntaxTreeView.SourceFileInfoView.Path;

			ILanguage currentLanguage = LC.GetLanguage(contextViewModel.AssignedLanguage);

			string codeText = null;

			// Bodies are scanned from the repository before generating, as in the generate
			// command.
			syntaxTree = LCClient.ScanTreeFromRepositoryForBodies(syntaxTree, currentLanguage);

			if (!currentLanguage.Generate(
				LanguageElementType.COMPILATION_UNIT,
				syntaxTree,
				out codeText))
			{
				throw new Exception(string.Format("{0}: Code could not be generated!", contextViewModel.Name));
			}

			// The temp file receives the generated text with the service's code page, the false
			// flag and the MinValue UTC timestamp.
			string tempFile = Path.GetTempFileName();
			CmdUtil.WriteTextFileToFileSystem(tempFile, codeText, (int)codeFile.CodePage, false, new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc));

			// The disk file is checked only after the temp file has been written; a missing file
			// throws FileNotFoundException to the caller.
			if (!File.Exists(filePath))
			{
				throw new FileNotFoundException(string.Format("File '{0}' not found", filePath));
			}

			// Shows the disk file against the generated code; the third argument is false here,
			// whereas reverse engineering passes true.
			CmdUtil.DiffFiles(filePath, tempFile, false);
		}

		/// <summary>
		/// Same enabling rule as the other three commands.
		/// </summary>
		public override bool CanExecute(SystemClassViewModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}
			bool found = false;
			for (ViewModel con = contextViewModel.ParentViewModel; con != null; con = con.ParentViewModel)
			{
				if (con.GetType().FullName == "Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewModels.PSMViewModel")
				{
					found = true;
					break;
				}
			}
			return found && contextViewModel.ParentViewModel.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";
		}

		#endregion
	}


}

/*
 * Moves source text between a model repository, reached through ViewModelService operations on one
 * language component service, and files on local disk. Generate and Compare both get the
 * repository text from GetFile, which takes stored content or regenerates code from a syntax tree.
 * Generate then writes that text to the file path the service reports, while Compare writes it to
 * a temp file and diffs it against that path. Reverse goes the other way inside a read-write
 * conversation: it offers a merge against the repository text, reads and parses the local file,
 * and stores it, committing only when every step succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Services {
    public static class SourceFileService {
        /// <summary>
        /// Target service for every ExecuteOperation call here, including the "GetSourceFilePath",
        /// "GetFileMergeInfo" and get/set file info operations.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService";
        private const string GetCodeOrTextFileInfoOperationId = "GetCodeOrTextFileInfo";
        private const string SetCodeOrTextFileInfoOperationId = "SetCodeOrTextFileInfo";

        /// <summary>
        /// Runs synchronously and overwrites the local file without asking, even if it was edited
        /// locally.
        /// </summary>
        public static void Generate(ViewModel contextViewModel, ILanguage language)
        {
            Generate(contextViewModel, language, false, false);
        }

        /// <summary>
        /// Exceptions from GetFile, the path lookup or the write are not caught here and reach the
        /// caller. The steps must run in this order: the text is fetched before the target path is
        /// resolved, and the user is asked before anything is written.
        /// </summary>
        public static void Generate(ViewModel contextViewModel, ILanguage language, bool executeAsync, bool confirmIfLocalFileHasChanged) {
            GetFile(contextViewModel, language, executeAsync, out var output, out var codepage, out var repositoryTimeStamp);

            var outputFile = ((SourceFileInfoViewModel) ViewModelService
                .ExecuteOperation(ModelServiceId, "GetSourceFilePath", contextViewModel, contextViewModel)).Path;
            
            // The parent folder is created only when both the file and its folder are missing, so
            // the write below has a folder to go into.
            if (!File.Exists(outputFile) && !Directory.Exists(Path.GetDirectoryName(outputFile))) {
                Directory.CreateDirectory(Path.GetDirectoryName(outputFile));
            }
            
            // The user is asked only when the caller requested confirmation and CmdUtil reports a
            // local change. Declining returns before the write, so the local file stays untouched.
            if (confirmIfLocalFileHasChanged && CmdUtil.LocalFileHasChanged(outputFile, false)) {
                var confirmCaption =
                    LocalizationService.Localize(
                        "SourceFileViewGenerateCommand_ConfirmCaption_OverwriteLocalFile");
                var confirmQuestion =
                    LocalizationService.Localize(
                        "SourceFileViewGenerateCommand_ConfirmQuestion_OverwriteLocalFile");
                if (!ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, null))
                    return;
            }

            // Writes the repository time stamp from GetFile together with the text, unlike the
            // temp-file writes in Compare and Reverse.
            CmdUtil.WriteTextFileToFileSystem(outputFile, output, codepage, true, repositoryTimeStamp);
        }

        public static void Compare(ViewModel contextViewModel, ILanguage language)
        {
            Compare(contextViewModel, language, false);
        }

        /// <summary>
        /// The repository text goes to a fresh temp file, which is then passed to CmdUtil.DiffFiles
        /// with the local file as the first argument. A missing local file throws
        /// FileNotFoundException to the caller.
        /// </summary>
        public static void Compare(ViewModel contextViewModel, ILanguage language, bool executeAsync) {
            GetFile(contextViewModel, language, executeAsync, out var output, out var codepage, out var repositoryTimeStamp);
            var tempfile = Path.GetTempFileName();

            // The temp copy gets the minimum date, marked as UTC, as its time stamp rather than a
            // repository one.
            CmdUtil.WriteTextFileToFileSystem(tempfile, output, codepage, false, new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc));

            var filepath = ((SourceFileInfoViewModel) ViewModelService
                .ExecuteOperation(ModelServiceId, "GetSourceFilePath", contextViewModel, contextViewModel)).Path;
            
            if(!File.Exists(filepath))
                throw new FileNotFoundException(string.Format("File '{0}' not found", filepath));

            CmdUtil.DiffFiles(filepath, tempfile);
        }

        /// <summary>
        /// Uses a one-element result list holding the context view model, runs synchronously and
        /// passes no owning view to the dialogs.
        /// </summary>
        public static void Reverse(ViewModel contextViewModel, ILanguage language)
        {
            Reverse(contextViewModel, language, new List<ViewModel>{contextViewModel}, false, null);
        }

        /// <summary>
        /// The conversation flag stays true until the conversation is either committed or rolled
        /// back in the catch. The finally block rolls back whenever it is still true, so every
        /// early return (user declines, or files already match) discards the conversation. Errors
        /// are reported through ErrorProvider and are not rethrown.
        /// </summary>
        public static void Reverse(ViewModel contextViewModel, ILanguage language, List<ViewModel> resultViewModels, bool executeAsync, object contextView) {
            var start = DateTime.Now;

            var commitConversation = true;
            
            var conversation =
                ViewModelService.StartConversation(ConversationMode.ReadWrite);
            conversation.ClearSessionAfterOperationCompleted = true;
            
            try {
                // The wait cursor stays in place until the finally block resets it on every exit
                // path.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, null);

                var sourceFileInfo = (SourceFileInfoViewModel) ViewModelService
                    .ExecuteOperation(ModelServiceId, "GetSourceFilePath", contextViewModel, contextViewModel, null,
                        false, conversation);

                var inputFile = sourceFileInfo.Path;

                if (!File.Exists(inputFile)) {
                    throw new FileNotFoundException(string.Format("File '{0}' not found.", inputFile));
                }

                // If CmdUtil finds no local change, the user must confirm a forced reverse.
                // Declining returns, and the conversation is rolled back.
                if (!CmdUtil.LocalFileHasChanged(inputFile, true)) {
                    var confirmCaption =
                        LocalizationService.Localize(
                            "SourceFileViewReverseEngineeringCommand_ConfirmCaption_ForceReverseEngineering");
                    var confirmQuestion =
                        LocalizationService.Localize(
                            "SourceFileViewReverseEngineeringCommand_ConfirmQuestion_ForceReverseEngineering");
                    if (!ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, contextView))
                        return;
                }
                
                // Until the merge lookup below finds a file, output stays null, codepage stays -1
                // and the time stamp stays at the minimum UTC date. A null output skips the whole
                // merge step.
                FileInfoContainerViewModel fileInfoContainerViewModelMerge = null; 

                var output = (string) null;
                var codepage = -1;
                                
                string absolutePath = null;
                string name = null;
                
                CmdUtil.ParseFilePathForFileInfo(inputFile, sourceFileInfo, out absolutePath, out name);
                var repositoryTimeStamp = new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc);
                
                // The Parse flag decides whether the file is handled as code (a syntax tree) or as
                // plain text. Both branches describe the local file by path, name, extension and
                // the time stamp read by IniReadRepositoryTimeStamp, then ask "GetFileMergeInfo"
                // for the matching repository file.
                if (sourceFileInfo.Parse) {
                    ViewModel codeFileInfoModel = new CodeFileInfoModel {
                        AbsolutePath = absolutePath,
                        Name = name,
                        Extension = sourceFileInfo.Extension,
                        RepositoryTimeStamp = CmdUtil.IniReadRepositoryTimeStamp(inputFile)
                    };
                    
                    codeFileInfoModel.InitNew(null);

                    fileInfoContainerViewModelMerge = ViewModelService.ExecuteOperation(ModelServiceId, "GetFileMergeInfo", contextViewModel, codeFileInfoModel, resultViewModels, executeAsync, conversation) as FileInfoContainerViewModel;

                    if (fileInfoContainerViewModelMerge != null && fileInfoContainerViewModelMerge.CodeFileInfos != null &&
                        fileInfoContainerViewModelMerge.CodeFileInfos.Count > 0) {
                        
                        // Only the first returned code file is used as the merge base.
                        var fileInfoModel = fileInfoContainerViewModelMerge.CodeFileInfos[0];

                        // Same rule as in GetFile: stored content is used when present. Otherwise
                        // the code is generated from the syntax tree after
                        // ScanTreeFromRepositoryForBodies, and a failed Generate throws.
                        if (fileInfoModel.Content == null) {
                            var unbrokenSyntaxTree = LCClient.ScanTreeFromRepositoryForBodies(fileInfoModel.SyntaxTreeView.SyntaxTree, language);
                            if(!language.Generate(LanguageElementType.COMPILATION_UNIT, unbrokenSyntaxTree, out output)) {
                                throw new Exception("Code could not be generated!");
                            }
                        } else {
                            output = fileInfoModel.Content;
                        }
                        
                        codepage = (int) fileInfoModel.CodePage;
                        repositoryTimeStamp = fileInfoModel.RepositoryTimeStamp;
                    }
                } else {

                    ViewModel textFileInfoModel = new TextFileInfoModel {
                        AbsolutePath = absolutePath,
                        Name = name,
                        Extension = sourceFileInfo.Extension,
                        RepositoryTimeStamp = CmdUtil.IniReadRepositoryTimeStamp(inputFile)
                    };
                    
                    textFileInfoModel.InitNew(null);

                    fileInfoContainerViewModelMerge = ViewModelService.ExecuteOperation(ModelServiceId, "GetFileMergeInfo", contextViewModel, textFileInfoModel, resultViewModels, executeAsync, conversation) as FileInfoContainerViewModel;

                    if (fileInfoContainerViewModelMerge != null && fileInfoContainerViewModelMerge.TextFileInfos != null &&
                        fileInfoContainerViewModelMerge.TextFileInfos.Count > 0) {
                        var fileInfoModel = fileInfoContainerViewModelMerge.TextFileInfos[0];
                        output = fileInfoModel.Content;
                        codepage = (int) fileInfoModel.CodePage;
                        repositoryTimeStamp = fileInfoModel.RepositoryTimeStamp;
                    }
                }
                
                // When the repository has text, it is written to a temp file and compared with the
                // local file by MD5. If they match, the method only reports this, writes the
                // management entries and returns, so nothing is stored. Otherwise a diff is
                // opened, and the reverse continues only if the user confirms. The temp file is
                // deleted in every case.
                if (output != null) {
                    var tempfile = Path.GetTempFileName();
                    var confirmMerge = false;
                    try
                    {
                        CmdUtil.WriteTextFileToFileSystem(tempfile, output, codepage, false, new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc));
                        
                        output = null;
                        
                        if (CmdUtil.CompareMD5Sum(inputFile, tempfile))
                        {
                            var messageText = LocalizationService.BuildMessage("PackageComponent_Messages_FilesMatchWontReverse", inputFile);
                            OutputProvider.Instance.AddMessage(messageText);
                            
                            CmdUtil.WriteManagementFileEntriesForReversedFiles(fileInfoContainerViewModelMerge);
                            return;
                        }

                        // Runs before the question, so the later read of inputFile sees the local
                        // file as it is after the diff step.
                        CmdUtil.DiffFiles(inputFile, tempfile, true);
                        
                        var confirmCaption =
                            LocalizationService.Localize(
                                "SourceFileViewReverseEngineeringCommand_ConfirmCaption_MergeSuccessfull");
                        var confirmQuestion =
                            LocalizationService.Localize(
                                "SourceFileViewReverseEngineeringCommand_ConfirmQuestion_MergeSuccessfull");
                        confirmMerge = ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, contextView);
                    }
                    finally
                    {
                        if (File.Exists(tempfile))
                        {
                            File.Delete(tempfile);
                        }
                    }
                    
                    if (!confirmMerge)
                    {
                        return;
                    }
                }

                string codeFile;
                int codeFilePage;
                
                // The local file is read again at this point, so any changes made during the diff
                // step are included, and its code page is taken along.
                CmdUtil.ReadTextFileFromFileSystem(inputFile, out codeFile, out codeFilePage);
                IList<object> syntaxTree = null;
                ViewModel fileInfoViewModel = null;

                if (sourceFileInfo.Parse) {
                    // The compilation unit is named after the file name with as many trailing
                    // characters removed as the extension has. For example, "Order.cs" with
                    // extension ".cs" is 8 characters minus 3, so Substring(0, 5) gives "Order".
                    if (language.Parse(LanguageElementType.COMPILATION_UNIT, codeFile, out syntaxTree)) {
                        var filename = Path.GetFileName(inputFile);
                        var cutoff = filename.Substring(0, filename.Length - sourceFileInfo.Extension.Length);
                        syntaxTree = LCClient.SetCompilationUnitName(syntaxTree, language, cutoff);
                        syntaxTree = LCClient.ScanTreeFromDiskForBodies(syntaxTree, language);
                        var syntaxTreeViewModel = new SyntaxTreeViewModel();
                        syntaxTreeViewModel.InitNew(null);
                        // Requires the tree returned by ScanTreeFromDiskForBodies to be a
                        // List<object>; any other IList type makes this cast throw.
                        syntaxTreeViewModel.SyntaxTree = (List<object>) syntaxTree;
                        var codefileInfoModel = new CodeFileInfoModel();
                        codefileInfoModel.InitNew(null);
                        codefileInfoModel.SyntaxTreeView = syntaxTreeViewModel;
                        codefileInfoModel.CodePage = codeFilePage;
                        codefileInfoModel.AbsolutePath = inputFile;
                        fileInfoViewModel = codefileInfoModel;
                    }
                    else {
                        // A parse failure throws. The catch below reports it and rolls the
                        // conversation back.
                        throw new Exception(string.Format("{0}: Code could not be parsed.", inputFile));
                    }
                } else {
                    var textFileInfoModel = new TextFileInfoModel();
                    textFileInfoModel.InitNew(null);
                    textFileInfoModel.Content = codeFile;
                    textFileInfoModel.CodePage = codeFilePage;
                    textFileInfoModel.AbsolutePath = inputFile;
                    fileInfoViewModel = textFileInfoModel;
                }

                // Empties the list, including anything "GetFileMergeInfo" may have added, so the
                // set operation starts from an empty list.
                resultViewModels.Clear();

                var fileInfoContainerViewModel = ViewModelService.ExecuteOperation(ModelServiceId, SetCodeOrTextFileInfoOperationId, contextViewModel,
                    fileInfoViewModel, resultViewModels, executeAsync, conversation) as FileInfoContainerViewModel;

                // The flag is cleared right after the commit so the finally block does not roll
                // back a conversation that is already committed.
                ViewModelService.CommitConversation(conversation);
                commitConversation = false;
                
                // Management entries are written even when the container is null. The "reversed"
                // message is shown only if the container lists at least one code or text file.
                CmdUtil.WriteManagementFileEntriesForReversedFiles(fileInfoContainerViewModel);

                if (fileInfoContainerViewModel != null) {
                    if ((fileInfoContainerViewModel.CodeFileInfos  != null && fileInfoContainerViewModel.CodeFileInfos.Count > 0) ||
                        (fileInfoContainerViewModel.TextFileInfos  != null && fileInfoContainerViewModel.TextFileInfos.Count > 0)) {
                        var messageText = LocalizationService.BuildMessage("PackageComponent_Messages_FileReversed", inputFile);
                        OutputProvider.Instance.AddMessage(messageText);
                    }
                }
            } catch (Exception ex) {
                // Any failure, including a missing file or a failed parse or generate, ends here.
                // The error is recorded, the conversation is rolled back, and the flag is cleared
                // so the finally block does not roll back a second time.
                ErrorProvider.Instance.AddError(ex);
                ViewModelService.RollbackConversation(conversation);
                commitConversation = false;
            } finally {
                // Still true only on the early returns.
                if(commitConversation)
                    ViewModelService.RollbackConversation(conversation);
                // The elapsed time since start is reported on every exit, whether the reverse
                // succeeded, failed or was cancelled.
                var end = DateTime.Now;
                var duration = end - start;
                var message = LocalizationService.BuildMessage("OutputProvider_Duration", duration.ToString());
                OutputProvider.Instance.AddMessage(message);
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
        
        /// <summary>
        /// Calls the get operation with the context view model as both context and argument. A code
        /// model without content and without a syntax tree, or a text model without content,
        /// throws. A response of neither type throws nothing and leaves output null, codepage -1
        /// and the time stamp at the minimum UTC date.
        /// </summary>
        private static void GetFile(ViewModel contextViewModel,
            ILanguage language, bool executeAsync, out string output, out int codepage, out DateTime repositoryTimeStamp) {
            
            var response = ViewModelService.ExecuteOperation(ModelServiceId, GetCodeOrTextFileInfoOperationId, contextViewModel,
                contextViewModel, null, executeAsync);

            var codeFileInfoModel = response as CodeFileInfoModel;
            var textFileInfoModel = response as TextFileInfoModel;

            if (((codeFileInfoModel != null)
                 && (codeFileInfoModel.Content == null)
                 && ((codeFileInfoModel.SyntaxTreeView == null) || (codeFileInfoModel.SyntaxTreeView.SyntaxTree == null)))
                || (textFileInfoModel != null) && (textFileInfoModel.Content == null)) {
                throw new Exception("Service did not return a result.");
            }

            output = null;
            codepage = -1;
            repositoryTimeStamp = new DateTime(DateTime.MinValue.Ticks, DateTimeKind.Utc);

            if (codeFileInfoModel != null) {
                // When the code model has no stored content, the code is rebuilt from its syntax
                // tree. ScanTreeFromRepositoryForBodies must run before Generate, and a failed
                // Generate throws.
                if (codeFileInfoModel.Content == null) {
                    var unbrokenSyntaxTree = LCClient.ScanTreeFromRepositoryForBodies(codeFileInfoModel.SyntaxTreeView.SyntaxTree, language);
                    if(!language.Generate(LanguageElementType.COMPILATION_UNIT, unbrokenSyntaxTree, out output)) {
                        throw new Exception("Code could not be generated!");
                    }
                } else {
                    output = codeFileInfoModel.Content;
                }
                
                codepage = (int) codeFileInfoModel.CodePage;
                repositoryTimeStamp = codeFileInfoModel.RepositoryTimeStamp;
            } else if (textFileInfoModel != null) {   
                output = textFileInfoModel.Content;
                codepage = (int) textFileInfoModel.CodePage;
                repositoryTimeStamp = textFileInfoModel.RepositoryTimeStamp;
            }
        }
    }
}

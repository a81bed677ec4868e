/*
 * Synchronizes a source file on disk with the model and writes the result back. Execute asks
 * LanguageComponentService for the file's path, reads the text with its code page, parses it as a
 * compilation unit, names that unit after the file and fills bodies from disk. It then sends the
 * tree, wrapped in a CodeFileInfoModel, to the SynchronizeSyntaxTree operation. The returned tree
 * gets bodies from the repository, is generated back to text and overwrites the same file. A
 * missing file, a parse failure or a generation failure throws, and each throw comes before the
 * write, so the file is left untouched.
 */
using System.Collections.Generic;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class SourceFileViewSynchronizeCommand : ExecuteCmd<SourceFileViewModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService"; }
		}

		protected override string OperationId
		{
			get { return "SynchronizeSyntaxTree"; }
		}

		protected override List<ViewModel> GetViewModelsToRefresh(SourceFileViewModel contextViewModel)
		{
			return new List<ViewModel>()
				{
					  contextViewModel
				};
		}

		protected override bool GetExecuteAsync(SourceFileViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(SourceFileViewModel contextViewModel, object contextView)
		{
			SourceFileInfoViewModel sourceFileInfoViewModel =
				(SourceFileInfoViewModel) ViewModelService.ExecuteOperation(
					"Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService",
					"GetSourceFilePath", contextViewModel, contextViewModel);

			ILanguage language = LC.GetLanguage(contextViewModel.AssignedLanguage);
			string path = sourceFileInfoViewModel.Path;
			// Fails early with the path in the message rather than letting the read fail.
			if (!File.Exists(path))
				throw (new FileNotFoundException(string.Format("File '{0}' not found.", path)));

			string sourceCode;
			int codePage;
			CmdUtil.ReadTextFileFromFileSystem(path, out sourceCode, out codePage);

			IList<object> syntaxTree = null;

			CodeFileInfoModel returnValue = null;
			if (language.Parse(Const.LanguageElementType.COMPILATION_UNIT, sourceCode, out syntaxTree))
			{
				string fileName = Path.GetFileName(path);
				// Strips the extension by its length, e.g. Order.cs with Extension ".cs" gives
				// Order; the extension must not be longer than the file name.
				string compilationUnitName = fileName.Substring(0, fileName.Length - sourceFileInfoViewModel.Extension.Length);
				syntaxTree = LCClient.SetCompilationUnitName(syntaxTree, language, compilationUnitName);

				syntaxTree = LCClient.ScanTreeFromDiskForBodies(syntaxTree, language);

				SyntaxTreeViewModel syntaxTreeViewModel = new SyntaxTreeViewModel();
				syntaxTreeViewModel.InitNew(null);
				// The cast requires the helper calls to return a List<object>; any other IList
				// implementation throws here.
				syntaxTreeViewModel.SyntaxTree = (List<object>)syntaxTree;

				CodeFileInfoModel codeFileInfoModel = new CodeFileInfoModel();
				codeFileInfoModel.InitNew(null);
				codeFileInfoModel.SyntaxTreeView = syntaxTreeViewModel;
				codeFileInfoModel.CodePage = codePage;

				bool execute_async = GetExecuteAsync(contextViewModel);
				List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

				// The sync operation runs with this command's async flag and refresh list, and its
				// returned model supplies the tree used below.
				returnValue = (CodeFileInfoModel) ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
					contextViewModel, codeFileInfoModel, viewModelsToRefresh, execute_async);
			}
			else
				throw (new System.Exception(string.Format("{0}: Code could not be parsed.", path)));

			string sourceText = null;
			IList<object> sourceTree = LCClient.ScanTreeFromRepositoryForBodies(returnValue.SyntaxTreeView.SyntaxTree, language);
			if (!language.Generate(Const.LanguageElementType.COMPILATION_UNIT, sourceTree, out sourceText))
				throw (new System.Exception(string.Format("{0}: Code could not be generated!", path)));

			// If the file is gone by write time, its folder is recreated so the write has a
			// target.
			if (!File.Exists(path))
				Directory.CreateDirectory(Path.GetDirectoryName(path));

			// Writes back with the code page read locally so the file keeps its encoding.
			CmdUtil.WriteTextFileToFileSystem(path, sourceText, codePage);
		}

		public override bool CanExecute(SourceFileViewModel contextViewModel)
		{
			if (base.CanExecute(contextViewModel) == false)
				return false;

			// Same eligibility rule as the other source file commands: a PSM view model somewhere
			// above, and a system package as direct parent.
			bool psmViewModelFound = false;

			ViewModel currentViewModel = contextViewModel.ParentViewModel;

			while (currentViewModel != null)
			{
				if (currentViewModel.GetType().FullName == "Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewModels.PSMViewModel")
				{
					psmViewModelFound = true;
					break;
				}

				currentViewModel = currentViewModel.ParentViewModel;
			}

			if (psmViewModelFound == false)
				return false;

			return contextViewModel.ParentViewModel is SystemPackageViewModel;
		}
	}
}

/*
 * Read-access command at position 700 that generates code for a source file through
 * SourceFileService.Generate, using the language named by the file's AssignedLanguage. The async
 * flag comes from the base class, and the last argument is fixed to true. CanExecute offers the
 * command only when the base check passes, some ancestor is the PSM view model and the immediate
 * parent is a system package.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class SourceFileViewGenerateCommand : ExecuteCmd<SourceFileViewModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService"; }
		}

		protected override string OperationId
		{
			get { return "GetCodeOrTextFileInfo"; }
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
			Services.SourceFileService.Generate(contextViewModel, LanguageComponent.LanguageCommon.LC.GetLanguage(contextViewModel.AssignedLanguage), GetExecuteAsync(contextViewModel), true);
		}

		public override bool CanExecute(SourceFileViewModel contextViewModel)
		{
			if (base.CanExecute(contextViewModel) == false)
				return false;

			bool psmViewModelFound = false;

			// The search starts at the parent and stops at the first match, so a PSM view model
			// anywhere above qualifies.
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

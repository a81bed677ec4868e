/*
 * Read-access command that compares a source file using the language assigned to it, available
 * only for files placed directly under a system package inside a PSM browser tree. Execute hands
 * the view model, the resolved language and the async flag to SourceFileService.Compare and does
 * not read ModelServiceId or OperationId itself.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class SourceFileViewCompareCommand : ExecuteCmd<SourceFileViewModel>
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
			bool execute_async = GetExecuteAsync(contextViewModel);

			Services.SourceFileService.Compare(contextViewModel, LanguageComponent.LanguageCommon.LC.GetLanguage(contextViewModel.AssignedLanguage), execute_async);
		}

		public override bool CanExecute(SourceFileViewModel contextViewModel)
		{
			if (base.CanExecute(contextViewModel) == false)
				return false;

			bool psmViewModelFound = false;

			// Walks up from the immediate parent, matching by full type name, until an ancestor is
			// the PSM view model or the chain ends.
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

			// Both conditions must hold: for file → system package → PSM the result is true, for
			// file → other package → PSM it is false.
			return contextViewModel.ParentViewModel is SystemPackageViewModel;
		}
	}
}

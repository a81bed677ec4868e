/*
 * Write-access command at position 800 that reverse-engineers a source file into the model.
 * Execute resolves the assigned language, collects the refresh list, which holds just the source
 * file view model, and passes both with the async flag and the view to SourceFileService.Reverse.
 * CanExecute offers the command only for a file whose immediate parent is a system package and
 * which sits somewhere under the PSM view model.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(800)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class SourceFileViewReverseEngineeringCommand : ExecuteCmd<SourceFileViewModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService"; }
		}

		protected override string OperationId
		{
			// Differs from GetCodeOrTextFileInfo, the operation named by the generate and compare
			// commands.
			get { return "SetCodeOrTextFileInfo"; }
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
			// The refresh list is fetched through the virtual method, so an override in a subclass
			// is honoured.
			List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

			Services.SourceFileService.Reverse(contextViewModel, LanguageComponent.LanguageCommon.LC.GetLanguage(contextViewModel.AssignedLanguage), viewModelsToRefresh, execute_async, contextView);
		}

		public override bool CanExecute(SourceFileViewModel contextViewModel)
		{
			if (base.CanExecute(contextViewModel) == false)
				return false;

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

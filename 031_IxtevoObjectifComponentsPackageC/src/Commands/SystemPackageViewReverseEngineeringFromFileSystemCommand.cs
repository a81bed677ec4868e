/*
 * Write-access command at position 3200 that reverse-engineers files from the file system into a
 * system package. Execute reads the async flag and refresh list from the ExecuteCmd base and
 * passes them, with the package and the view, to PackageService.Reverse; the ReverseFiles
 * operation id is exposed through the override.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(3200)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class SystemPackageViewReverseEngineeringFromFileSystemCommand : ExecuteCmd<SystemPackageViewModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LanguageComponentService"; }
		}

		protected override string OperationId
		{
			get { return "ReverseFiles"; }
		}

		public override void Execute(SystemPackageViewModel contextViewModel, object contextView)
		{
			bool execute_async = GetExecuteAsync(contextViewModel);
			List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

			PackageService.Reverse(contextViewModel, viewModelsToRefresh, execute_async, contextView);
		}
	}
}

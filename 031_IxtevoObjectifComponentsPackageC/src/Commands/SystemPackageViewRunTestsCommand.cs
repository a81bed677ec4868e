/*
 * Defines a write-access command on a system package view model, placed at position 3300, that
 * targets the programming service operation "GetPackageInfoForTest". Only the package's own view
 * model is refreshed afterwards.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition( 3300 )]
	[CommandRequiredAccessRight( AccessKind.Write )]
	public class SystemPackageViewRunTestsCommand: ExecuteCmd<SystemPackageViewModel>
	{
		protected override string ModelServiceId
		{
				get => "Ixtevo.Objectif.Components.ProgrammingComponent.ProgrammingServices.ProgrammingService";
		}

		protected override string OperationId
		{
				get => "GetPackageInfoForTest";
		}

		/// <summary>
		/// The refresh list holds just the context view model.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh( SystemPackageViewModel contextViewModel )
		{
			return new List<ViewModel>(){contextViewModel};
		}

		/// <summary>
		/// This override delegates to the base, so the asynchronous setting is unchanged.
		/// </summary>
		protected override bool GetExecuteAsync(SystemPackageViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}
	}
}

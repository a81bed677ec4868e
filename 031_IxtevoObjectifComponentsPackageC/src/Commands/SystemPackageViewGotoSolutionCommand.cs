/*
 * Read-access command on system package view models at command position 2900; Execute returns
 * without using its arguments.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(2900)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class SystemPackageViewGotoSolutionCommand : ViewModelCommand<SystemPackageViewModel>
	{
		public override void Execute(SystemPackageViewModel contextViewModel, object contextView)
		{
		}
	}
}

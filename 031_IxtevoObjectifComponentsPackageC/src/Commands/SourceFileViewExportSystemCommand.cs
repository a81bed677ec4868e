/*
 * Read-access command on source file view models at position 1400; Execute performs no action with
 * its view model or view.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(1400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class SourceFileViewExportSystemCommand : ViewModelCommand<SourceFileViewModel>
	{
		public override void Execute(SourceFileViewModel contextViewModel, object contextView)
		{
		}
	}
}

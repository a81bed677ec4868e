/*
 * Diagram command that re-routes the links of a package node; it binds ReRouteNodeLinksCommand to
 * PackageNodeViewModel and forwards both the async choice and Execute unchanged to the base class.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	public class PackageNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<PackageNodeViewModel>
	{
		protected override bool GetExecuteAsync(PackageNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(PackageNodeViewModel contextViewModel, object contextView)
		{
			 base.Execute(contextViewModel, contextView);
		}
	}
}

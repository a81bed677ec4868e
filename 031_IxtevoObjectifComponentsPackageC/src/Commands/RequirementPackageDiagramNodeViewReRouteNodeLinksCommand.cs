/*
 * Binds the generic link re-routing command to requirement package diagram nodes; GetExecuteAsync
 * and Execute pass their arguments straight to ReRouteNodeLinksCommand, so all routing behaviour
 * comes from that base class.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	public class RequirementPackageDiagramNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<RequirementPackageDiagramNodeViewModel>
	{
		protected override bool GetExecuteAsync(RequirementPackageDiagramNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(RequirementPackageDiagramNodeViewModel contextViewModel, object contextView)
		{
			 base.Execute(contextViewModel, contextView);
		}
	}
}

/*
 * Provides ReRouteNodeLinksCommand for requirement nodes in a class diagram. Both overrides only
 * forward to the base, so rerouting the links is entirely the generic command's work.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	public class RequirementClassDiagramNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<RequirementClassDiagramNodeViewModel>
	{
		protected override bool GetExecuteAsync(RequirementClassDiagramNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(RequirementClassDiagramNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}

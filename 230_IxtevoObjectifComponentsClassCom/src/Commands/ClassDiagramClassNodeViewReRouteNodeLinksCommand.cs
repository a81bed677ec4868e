/*
 * Provides ReRouteNodeLinksCommand for class nodes in a class diagram. Both overrides only forward
 * to the base, so all link rerouting comes from the generic command.
 */
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	public class ClassDiagramClassNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ClassDiagramClassNodeViewModel>
	{
		protected override bool GetExecuteAsync(ClassDiagramClassNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(ClassDiagramClassNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}

/*
 * Binds the base reroute-node-links command to test case nodes. Both overrides pass straight to
 * the base class, so the behaviour and the async choice come entirely from
 * ReRouteNodeLinksCommand.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	public class TestCaseNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<TestCaseNodeViewModel>
	{

		protected override bool GetExecuteAsync(TestCaseNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(TestCaseNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}

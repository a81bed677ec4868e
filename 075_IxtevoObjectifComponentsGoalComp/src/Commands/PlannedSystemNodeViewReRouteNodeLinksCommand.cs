/*
 * Applies the framework's re-route node links command to planned system nodes. Both overrides pass
 * straight to the base class, so the base decides both the execution and the async choice.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using AccessKind = Ixtevo.RiaFramework.RiaAccessScopes.AccessKind;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
	public class PlannedSystemNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<PlannedSystemNodeViewModel>
	{
		/// <summary>
		/// Returns the base decision unchanged.
		/// </summary>
		protected override bool GetExecuteAsync( PlannedSystemNodeViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

		public override void Execute( PlannedSystemNodeViewModel contextViewModel, object contextView )
		{
			base.Execute( contextViewModel, contextView );
		}

	}
}

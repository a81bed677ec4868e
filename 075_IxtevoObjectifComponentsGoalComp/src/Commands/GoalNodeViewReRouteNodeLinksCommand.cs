/*
 * Binds ReRouteNodeLinksCommand to GoalNodeViewModel; both overrides only call the base class, so
 * its behaviour is unchanged.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaDiagram.Commands;

    /// <summary>
    /// Re-routed die NodeLinks des GoalNodeViews neu.
    /// </summary>
    public class GoalNodeViewReRouteNodeLinksCommand : Ixtevo.RiaFramework.RiaDiagram.Commands.ReRouteNodeLinksCommand<GoalNodeViewModel>
    {
        protected override bool GetExecuteAsync(GoalNodeViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(GoalNodeViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }
    }
}

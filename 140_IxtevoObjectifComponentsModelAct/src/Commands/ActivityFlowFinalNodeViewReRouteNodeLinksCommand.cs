namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    /// <summary>
    /// ModelActivity : ActivityFlowFinalNodeViewReRouteNodeLinksCommand
    /// </summary>
    /// <remarks>
    /// This expression was generated do not modify its content.
    /// </remarks>
    public class ActivityFlowFinalNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<ActivityFlowFinalNodeViewModel>
    {
        #region protected function

        /// <summary>
        /// Defers entirely to the base class, so whether the re-route runs asynchronously is
        /// decided there for flow-final nodes.
        /// </summary>
        protected override bool GetExecuteAsync(ActivityFlowFinalNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Provides the implementation of the command based on its ContextViewModel
        /// </summary>
        /// <param name="contextViewModel">The ViewModel on which the command should be executed</param>
        public override void Execute(ActivityFlowFinalNodeViewModel contextViewModel, object contextView)
        {
            // Adds no step of its own; any flow-final specific behaviour must be placed before or
            // after this base call.
            base.Execute(contextViewModel, contextView);
        }

        #endregion
    }
}

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// This command has to be implemented only for possible diagram programs to enable the Layout Diagram functionality.
    /// </summary>
    [CommandPosition(2600)]
    public class UseCaseDiagramSatisfiesReqLinkViewRearrangeLinkCommand : UpdateViewCmd<UseCaseDiagramSatisfiesReqLinkViewModel>
    {
        /// <summary>
        /// Executes this command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
        {
            try
            {
                // The busy cursor is tied to this view model type and is always reset in finally,
                // even when rerouting throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(UseCaseDiagramSatisfiesReqLinkViewModel));

                // Execute always asks for an asynchronous update; UpdateViewModel can also be
                // called directly with a synchronous flag.
                UpdateViewModel(contextViewModel, true);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void UpdateViewModel(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, bool executeAsync)
        {
            // The route is recomputed before the update, so the update sends the new geometry.
            contextViewModel.ReRouteLink();

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, executeAsync);
        }
    }

    /// <summary>
    /// This command has to be implemented only for possible diagram programs to enable the Layout Diagram functionality.
    /// </summary>
    [CommandPosition(2500)]
    public class UseCaseDerivedReqLinkViewRearrangeLinkCommand : UpdateViewCmd<UseCaseDerivedReqLinkViewModel>
    {
        /// <summary>
        /// Executes this command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(UseCaseDerivedReqLinkViewModel contextViewModel, object contextView)
        {
            try
            {
                // Same cursor handling as the use case diagram variant: reset in finally so an
                // exception cannot leave the cursor busy.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(UseCaseDerivedReqLinkViewModel));

                UpdateViewModel(contextViewModel, true);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void UpdateViewModel(UseCaseDerivedReqLinkViewModel contextViewModel, bool executeAsync)
        {
            // Rerouting must happen before the update, or the view would refresh with the old
            // route.
            contextViewModel.ReRouteLink();

            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, executeAsync);
        }
    }
}

/*
 * Command offered on activity diagrams that creates a review through a dialog bound to
 * ReviewDialogModel. Its behaviour comes from the generic create-with-dialog base, and both
 * overrides only forward to it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    /// <summary>
    /// These attributes set list position 1200 and tie the command, by full type name strings, to
    /// the activity diagram entity and to the review type it creates; the compiler does not check
    /// these strings.
    /// </summary>
    [CommandPosition(1200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
    public class ActivityDiagramCommandsCreateReviewCommand: GenericCreateViewWithDialogCmd<ReviewDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ReviewDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}

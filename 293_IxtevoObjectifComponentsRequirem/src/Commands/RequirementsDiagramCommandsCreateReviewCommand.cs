/*
 * Creates a review from a requirements diagram through a ReviewDialogModel dialog. Both overrides
 * only delegate, so the async choice and the execution are those of
 * GenericCreateViewWithDialogCmd.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// The attributes bind the command to the RequirementsDiagram entity type, declare Review as
    /// the type it creates, and place it at position 1100.
    /// </summary>
    [CommandPositionAttribute(1100)]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
    [CommandCreatingTypesAttribute("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
    public class RequirementsDiagramCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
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

/*
 * Declares a command that creates a review through a ReviewDialogModel dialog for goal-diagram
 * entities. It is set up entirely by its attributes and base class, and both overrides pass their
 * calls to the base unchanged.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// The entity type and the created type are given as full type-name strings, so renaming either
    /// class means updating these literals by hand.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
    [CommandPosition(1000)]
    public class GoalDiagramCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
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

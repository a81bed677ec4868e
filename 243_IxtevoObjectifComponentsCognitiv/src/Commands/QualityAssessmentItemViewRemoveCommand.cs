/*
 * Delete command for a single quality assessment item. Execute looks up the owning output view
 * model, first through ParentViewModel and then through OutputViewModel. It removes the item from
 * that output's checked elements and then removes the item from ViewModelFactory. The caption,
 * question, CanExecute and GetExecuteAsync overrides only call their base versions.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    /// <summary>
    /// Remove checked element 
    /// </summary>
    [CommandPosition(1200)]
    public class QualityAssessmentItemViewRemoveCommand : DeleteViewCmd<QualityAssessmentItemViewModel>
    {
        protected override bool GetExecuteAsync(QualityAssessmentItemViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(QualityAssessmentItemViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(QualityAssessmentItemViewModel contextViewModel, object contextView)
        {
            return base.GetConfirmCaption(contextViewModel, contextView);
        }

        protected override string GetConfirmQuestion(QualityAssessmentItemViewModel contextViewModel, object contextView)
        {
            return base.GetConfirmQuestion(contextViewModel, contextView);
        }

        public override void Execute(QualityAssessmentItemViewModel contextViewModel, object contextView)
        {
            // The pattern variable is assigned on both paths. When the parent is an output it is
            // used directly; otherwise the item's OutputViewModel is used.
            if (contextViewModel.ParentViewModel is not QualityAssessmentOutputViewModel qualityAssessmentOutputViewModel)
            {
                qualityAssessmentOutputViewModel = contextViewModel.OutputViewModel;
                if (qualityAssessmentOutputViewModel is null)
                {
                    // If no output is found, the item is removed neither from an output list nor
                    // from the factory.
                    return;
                }
            }

            // The item leaves the output's list before it is removed from the factory.
            qualityAssessmentOutputViewModel.RemoveItemFromCheckedElements(contextViewModel);

            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
        }
    }
}

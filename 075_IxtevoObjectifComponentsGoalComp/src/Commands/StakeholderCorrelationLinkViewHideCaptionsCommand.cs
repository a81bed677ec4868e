/*
 * Hides the edge label of a stakeholder correlation link and needs write access. It is executable
 * only while the label is visible, and is the counterpart of the show-captions command. For a
 * non-null link, exactly one of the two commands can execute at a time.
 */
using System.ComponentModel.Composition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class StakeholderCorrelationLinkViewHideCaptionsCommand : ViewModelCommand<StakeholderCorrelationLinkViewModel>
    {
        public override bool CanExecute(StakeholderCorrelationLinkViewModel contextViewModel)
        {
            // The null test comes first, so IsEdgeLabelVisible is never read on a missing view
            // model.
            return contextViewModel != null
                && contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(StakeholderCorrelationLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            // The flag is cleared before the update call, so the update sees the value false. The
            // same view model is passed as both arguments.
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }
}
